// Stand-in for Unity's Random: computed for real.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Random = new System.Random(s_Seed);

        public static int seed
        {
            get => s_Seed;
            set => InitState(value);
        }

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Random = new System.Random(seed);
        }

        // In [0, 1].
        public static float value => (float)(s_Random.Next(0, 16777217) / 16777216.0);

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_Random.Next(minInclusive, maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = (float)(s_Random.NextDouble() * 2.0 * Math.PI);
                float radius = (float)Math.Sqrt(s_Random.NextDouble());
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = (float)(s_Random.NextDouble() * 2.0 - 1.0);
                float angle = (float)(s_Random.NextDouble() * 2.0 * Math.PI);
                float r = MathF.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(MathF.Cos(angle) * r, MathF.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(s_Random.NextDouble());

        // Uniformly distributed unit quaternion.
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Random.NextDouble();
                double u2 = s_Random.NextDouble() * 2.0 * Math.PI;
                double u3 = s_Random.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
