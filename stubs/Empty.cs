// Stands in for the namespaces that the code only names in a using line: each holds one internal marker so that it exists.
namespace Ookii.Dialogs { static class Marker { } }
namespace IngameDebugConsole { static class Marker { } }
namespace Memory { static class Marker { } }
namespace UnityStandardAssets.ImageEffects { static class Marker { } }
namespace UnityEngine.Networking { static class Marker { } }
namespace UnityEngine.Rendering { static class Marker { } }
namespace UnityEngine.Rendering.PostProcessing { static class Marker { } }
namespace UnityEngine.Rendering.VirtualTexturing { static class Marker { } }
