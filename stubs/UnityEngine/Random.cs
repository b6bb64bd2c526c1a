// Stand-in for Unity's engine: Random (seeded, deterministic)
namespace UnityEngine
{
    public class Random
    {
        /// <summary>
        /// Always starts from seed 0, so every run gives the same sequence; Unity seeds its
        /// generator differently at startup.
        /// </summary>
        static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        public static int seed { set { InitState(value); } }

        public static float value { get { return (float)s_Rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * (float)s_Rng.NextDouble(); }
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
