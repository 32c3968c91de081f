using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each pick halves the chosen weight and multiplies every other weight by 5, so recent picks
/// become far less likely to repeat. The new weights are divided by the old total, so they stay
/// finite over many calls. Example: weights 1,1 go to 0.25,2.5 after one pick.
/// </summary>
public class ListWeightedRandom<T>
{
    Dictionary<T, float> values = new Dictionary<T, float>();
    T defaultValue;

    public ListWeightedRandom(params T[] objects)
    {
        // The first object is the fallback result. An empty argument list throws, and duplicates
        // count once.
        defaultValue = objects[0];

        foreach (T obj in objects)
        {
            if (values.ContainsKey(obj))
            {
                continue;
            }

            values.Add(obj, 1.0f);
        }
    }

    public T GetRandomValue()
    {
        float weights = 0;

        foreach (float weight in values.Values)
        {
            weights += weight;
        }

        float random = Random.Range(0.0f, weights);
        float total = weights;

        weights = 0;

        T chosen = defaultValue;
        bool foundOne = false;
        Dictionary<T, float> newWeights = new Dictionary<T, float>();

        foreach (KeyValuePair<T, float> pair in values)
        {
            weights += pair.Value;

            if (random <= weights && !foundOne)
            {
                chosen = pair.Key;
                foundOne = true;
                newWeights.Add(pair.Key, pair.Value / 2 / total);
            }
			else
            {
				newWeights.Add(pair.Key, pair.Value * 5 / total);
            }
        }

        values = newWeights;
        return chosen;
    }
}
