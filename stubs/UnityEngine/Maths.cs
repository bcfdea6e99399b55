// Stands in for UnityEngine.Mathf (with real Perlin noise), Random, Color and ColorUtility.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }

        // Ken Perlin's improved gradient noise in 2D, scaled to 0..1.
        static readonly int[] perm = Permutacion();
        static int[] Permutacion()
        {
            int[] p = { 151,160,137,91,90,15,131,13,201,95,96,53,194,233,7,225,140,36,103,30,69,142,8,99,37,240,21,10,23,
                190,6,148,247,120,234,75,0,26,197,62,94,252,219,203,117,35,11,32,57,177,33,88,237,149,56,87,174,20,125,136,171,168,
                68,175,74,165,71,134,139,48,27,166,77,146,158,231,83,111,229,122,60,211,133,230,220,105,92,41,55,46,245,40,244,102,143,
                54,65,25,63,161,1,216,80,73,209,76,132,187,208,89,18,169,200,196,135,130,116,188,159,86,164,100,109,198,173,186,3,64,
                52,217,226,250,124,123,5,202,38,147,118,126,255,82,85,212,207,206,59,227,47,16,58,17,182,189,28,42,223,183,170,213,119,
                248,152,2,44,154,163,70,221,153,101,155,167,43,172,9,129,22,39,253,19,98,108,110,79,113,224,232,178,185,112,104,218,246,
                97,228,251,34,242,193,238,210,144,12,191,179,162,241,81,51,145,235,249,14,239,107,49,192,214,31,181,199,106,157,184,84,
                204,176,115,121,50,45,127,4,150,254,138,236,205,93,222,114,67,29,24,72,243,141,128,195,78,66,215,61,156,180 };
            var r = new int[512];
            for (int i = 0; i < 512; i++) r[i] = p[i & 255];
            return r;
        }
        static double Fade(double t) { return t * t * t * (t * (t * 6 - 15) + 10); }
        static double Grad(int h, double x, double y)
        {
            switch (h & 7)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor(x), fy = Math.Floor(y);
            int X = (int)((long)fx & 255), Y = (int)((long)fy & 255);
            double dx = x - fx, dy = y - fy, u = Fade(dx), v = Fade(dy);
            int a = perm[X] + Y, b = perm[X + 1] + Y;
            double n0 = Grad(perm[a], dx, dy), n1 = Grad(perm[b], dx - 1, dy);
            double n2 = Grad(perm[a + 1], dx, dy - 1), n3 = Grad(perm[b + 1], dx - 1, dy - 1);
            double l0 = n0 + u * (n1 - n0), l1 = n2 + u * (n3 - n2);
            double n = l0 + v * (l1 - l0);
            // Unity's own PerlinNoise can return values slightly below 0 or above 1, but this stub
            // clamps every result into 0..1.
            return Clamp01((float)(n * 0.5 + 0.5));
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        internal static void Reset() { rng = new System.Random(); }
        /// <summary>
        /// The seed goes to System.Random, so a given seed gives a different sequence here than the
        /// same seed gives in Unity, whose generator is a different algorithm.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public bool Equals(Color o) { return r == o.r && g == o.g && b == o.b && a == o.a; }
        public override bool Equals(object o) { return o is Color c && Equals(c); }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> nombres = new Dictionary<string, string>
        {
            ["red"] = "#FF0000FF", ["cyan"] = "#00FFFFFF", ["blue"] = "#0000FFFF", ["darkblue"] = "#0000A0FF",
            ["lightblue"] = "#ADD8E6FF", ["purple"] = "#800080FF", ["yellow"] = "#FFFF00FF", ["lime"] = "#00FF00FF",
            ["fuchsia"] = "#FF00FFFF", ["white"] = "#FFFFFFFF", ["silver"] = "#C0C0C0FF", ["grey"] = "#808080FF",
            ["black"] = "#000000FF", ["orange"] = "#FFA500FF", ["brown"] = "#A52A2AFF", ["maroon"] = "#800000FF",
            ["green"] = "#008000FF", ["olive"] = "#808000FF", ["navy"] = "#000080FF", ["teal"] = "#008080FF",
            ["aqua"] = "#00FFFFFF", ["magenta"] = "#FF00FFFF",
        };

        // Reads #RGB, #RGBA, #RRGGBB, #RRGGBBAA or a colour name.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString;
            if (s[0] != '#') { if (!nombres.TryGetValue(s.ToLowerInvariant(), out s)) return false; }
            s = s.Substring(1);
            if (s.Length == 3 || s.Length == 4)
            {
                var d = "";
                foreach (var ch in s) d += new string(ch, 2);
                s = d;
            }
            if (s.Length != 6 && s.Length != 8) return false;
            var v = new float[4] { 0, 0, 0, 1 };
            for (int i = 0; i < s.Length / 2; i++)
            {
                if (!int.TryParse(s.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int n)) return false;
                v[i] = n / 255f;
            }
            color = new Color(v[0], v[1], v[2], v[3]);
            return true;
        }
    }
}
