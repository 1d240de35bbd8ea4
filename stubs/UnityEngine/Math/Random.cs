// Stand-in of UnityEngine.Random (Unity engine): pseudo-random numbers over System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();
        private static int _seed;

        public static void InitState(int seed)
        {
            _seed = seed;
            // Seeding replays the same sequence on each run here, but not the sequence Unity gives
            // for that seed, since numbers come from System.Random.
            _random = new System.Random(seed);
        }

        public static int seed { get { return _seed; } set { InitState(value); } }

        // 0..1（含两端）
        public static float value { get { return (float)(_random.Next(0, 16777217) / 16777216.0); } }

        // [min, max]
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // [min, max)；min == max 时返回 min
        public static int Range(int min, int max)
        {
            if (min < max) return _random.Next(min, max);
            if (min > max) return _random.Next(max + 1, min + 1);
            return min;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
                return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }
    }
}
