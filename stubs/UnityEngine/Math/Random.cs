// Stand-in for UnityEngine.Random: one seeded generator (Engine.Reset reseeds it through InitState).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }
        // In [0, 1], both ends included.
        public static float value => rng.Next(16777217) / 16777216f;
        // max excluded; with min > max the result lies in (max, min].
        public static int Range(int min, int max) =>
            min < max ? rng.Next(min, max) : min > max ? max + 1 + rng.Next(min - max) : min;
        // max included.
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
