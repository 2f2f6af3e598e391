// Stand-in for UnityEngine.Random (the engine's global random generator).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        // Float range: min and max both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // Int range: min included, max excluded (min back if max <= min).
        public static int Range(int min, int max)
        {
            // Unity gives min only when the bounds are equal. When max is below min, Unity draws a
            // value in (max, min], counting down from min.
            if (max <= min) return min;
            return s_Rng.Next(min, max);
        }

        // 0..1 inclusive.
        public static float value
        {
            get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Rng.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(s_Rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Rng.NextDouble() * 2.0 - 1.0;
                double angle = s_Rng.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                double radius = Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0);
                return onUnitSphere * (float)radius;
            }
        }

        public static Quaternion rotation
        {
            get
            {
                return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
            }
        }

        public static Color ColorHSV()
        {
            return Color.HSVToRGB(value, value, value);
        }
    }
}
