using UnityEngine;

namespace Misc.Operations
{
    public static class Maths
    {
        /// <summary>
        /// Weighted random pick: each entry's x is a coin amount and its y that amount's weight.
        /// With (1, 3) and (10, 1), 1 comes three times as often as 10.
        /// </summary>
        public static float Choose(Vector2[] probs)
        {
            float total = 0;
            foreach (var prob in probs)
            {
                total += prob.y;
            }

            float point = Random.Range(0f, total);
            foreach (var prob in probs)
            {
                if (point < prob.y)
                {
                    return prob.x;
                }
                point -= prob.y;
            }

            // Only reached when the point lands exactly on the total.
            return probs[probs.Length - 1].x;
        }
    }
}
