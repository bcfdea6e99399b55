// Stands in for UnityEngine.QualitySettings (the project's quality levels; Motor.CargoNivelesCalidad).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int nivel = 3;
        public static int GetQualityLevel() { return nivel; }
        public static void SetQualityLevel(int index) { nivel = index; }
    }
}
