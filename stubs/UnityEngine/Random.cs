// Stand-in for UnityEngine.Random: random numbers from one shared generator; setting seed makes a
// run repeatable.
using System;

namespace UnityEngine
{
    public static class Random
    {
        // value takes one of 2^24 + 1 evenly spaced steps from 0 to 1, both ends included; each
        // step is exact as a float.
        private const int ValueSteps = 1 << 24;

        private static int currentSeed = Environment.TickCount;
        private static System.Random generator = new System.Random(currentSeed);

        public static int seed
        {
            get { return currentSeed; }
            set
            {
                currentSeed = value;
                generator = new System.Random(value);
            }
        }

        // A float from 0 to 1, both included.
        public static float value
        {
            get { return generator.Next(0, ValueSteps + 1) / (float)ValueSteps; }
        }

        // An int from min up to but not including max; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return generator.Next(min, max);
        }

        // A float from min to max, both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
