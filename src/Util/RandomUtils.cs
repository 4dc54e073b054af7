/*
 * Picks random points and list items with UnityEngine.Random. RandomInsideBounds scales a point
 * from the unit cube by a box's extents. GetRandomItem chooses evenly, either among all items or
 * only among items that match a predicate. The weighted helpers compare one scaled random value
 * against running weights, and the three short GetRandomItemFromWeightedList overloads pass null
 * to the four-argument one for whichever filters they leave out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branevia.Util
{
    public static class RandomUtils
    {
        /// <summary>
        /// Returns random vector in the area covered by <see cref="Bounds"/>.
        /// </summary>
        public static Vector3 RandomInsideBounds(Bounds bounds)
        {
            // Each axis is drawn from [-1, 1], and extents are half the box size, so after scaling
            // the point can land anywhere in the box.
            var randomPoint = new Vector3(
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f));
            return bounds.center + Vector3.Scale(randomPoint, bounds.extents);
        }

        public static T GetRandomItem<T>(
            this IList<T> list,
            System.Predicate<T> condition = null)
        {
            //Standard checks
            if(list == null || list.Count == 0)
            {
                return default(T);
            }

            //Return random element if there's no condition given
            if(condition == null)
            {
                // Integer Random.Range excludes its maximum, so every index from 0 to Count-1 is
                // equally likely.
                return list[Random.Range(0, list.Count)];
            }

            //Compute random threshold.
            var globalThreshold = Random.value;

            //Compute local threshold, shared by the items that meet the condition.
            var localArea = 1f/list.Count(item => condition(item));
            
            //Create local variables;
            var currentThreshold = localArea;
            // If no item matches, this stays default and is what gets returned.
            var lastMatch = default(T);

            for(var i = 0; i < list.Count; i++)
            {
                if(condition(list[i]))
                {
                    // Each match owns a slice of width localArea. For example, with 4 matches and
                    // globalThreshold 0.6 the slices end at 0.25, 0.5 and 0.75, so the third match
                    // is returned.
                    if(currentThreshold >= globalThreshold)
                    {
                        return list[i];
                    }

                    // This is kept because rounding can leave the summed slices just below
                    // globalThreshold, and the last match is returned then.
                    lastMatch = list[i];
                    currentThreshold += localArea;
                }
            }

            //Return last one that meets the condition;
            return lastMatch;
        }

        /// <summary>
        /// Returns index i with probability weights[i]/sum. An empty list, or one whose weights are
        /// all zero, gives 0.
        /// </summary>
        public static int GetRandomIndexFromWeights(IList<float> weights)
        {
            var weightCount = 0f;
            for(var i = 0; i < weights.Count; i++)
            {
                weightCount += weights[i];
            }

            var returnValue = 0;
            var rand = weightCount * Random.value;
            for(int i = 0; i < weights.Count; i++)
            {
                var val = weights[i];
                // Example: weights {1, 0, 3} sum to 4. With rand 2.5, index 0 is skipped (rand
                // becomes 1.5), the zero weight is skipped, and 1.5 < 3 returns 2.
                if(rand < val)
                {
                    return i;
                }
                else
                {
                    rand -= val;
                    // Only positive weights are recorded, so if rand reaches the exact total
                    // (Random.value can be 1), the result is the last index with a positive weight
                    // and never a zero-weight one.
                    if(val > 0) returnValue = i;
                }
            }
            return returnValue;
        }

        public static T GetRandomItemFromWeightedList<T>(IList<T> list, IList<float> weights)
        {
            return GetRandomItemFromWeightedList(list, weights, null, null);
        }

        public static T GetRandomItemFromWeightedList<T>(IList<T> list, IList<float> weights, System.Predicate<T> condition)
        {
            return GetRandomItemFromWeightedList(list, weights, null, condition);
        }

        public static T GetRandomItemFromWeightedList<T>(IList<T> list, IList<float> weights, IList<bool> itemIsActive)
        {
            return GetRandomItemFromWeightedList(list, weights, itemIsActive, null);
        }

        public static T GetRandomItemFromWeightedList<T>(IList<T> list, IList<float> weights, IList<bool> itemIsActive, System.Predicate<T> condition)
        {
            // Only the first min(weights.Count, list.Count) items are considered. When
            // itemIsActive is given, it is indexed the same way and must be at least that long.
            var itemCount = Mathf.Min(weights.Count, list.Count);

            float weightCount = 0;
            for(int i = 0; i < itemCount; i++)
            {
                // An item is skipped if itemIsActive marks it false or condition rejects it. The
                // second loop repeats this exact test so that its subtraction runs over the same
                // weights summed here.
                if((itemIsActive != null && !itemIsActive[i])
                   || (condition != null && !condition(list[i])))
                {
                    continue;
                }
                weightCount += weights[i];
            }

            // rand lies between 0 and the total eligible weight.
            float rand = weightCount * Random.value;
            for(int i = 0; i < itemCount; i++)
            {
                if((itemIsActive != null && !itemIsActive[i])
                   || (condition != null && !condition(list[i])))
                {
                    continue;
                }
                float val = weights[i];
                if(rand < val)
                {
                    return list[i];
                }
                rand -= val;
            }

            // Returned when no item is eligible or the eligible weights sum to zero.
            return default(T);
        }
    }
}
