// Stand-in for UnityEngine.AnimationCurve: a value over time through keys sorted by time, cubic
// Hermite between them and held flat before the first and after the last.
namespace UnityEngine
{
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            Keyframe first = keys[0];
            Keyframe last = keys[keys.Length - 1];
            if (time <= first.time)
            {
                return first.value;
            }
            if (time >= last.time)
            {
                return last.value;
            }

            int i = 0;
            while (time >= keys[i + 1].time)
            {
                i++;
            }
            Keyframe left = keys[i];
            Keyframe right = keys[i + 1];

            // Tangents are slopes per unit of time, so they are scaled by the interval.
            float interval = right.time - left.time;
            float s = (time - left.time) / interval;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * left.value
                + h10 * interval * left.outTangent
                + h01 * right.value
                + h11 * interval * right.inTangent;
        }
    }
}
