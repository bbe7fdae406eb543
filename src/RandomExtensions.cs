/*
 * Extension methods that return a random element; integer Random.Range excludes its upper bound,
 * and empty input throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class RandomExtensions {

    public static T Rnd<T>(this T[] items) {
        return items[UnityEngine.Random.Range(0, items.Length)];
    }
    public static T Rnd<T>(this IEnumerable<T> items) {
        return items.ToList()[UnityEngine.Random.Range(0, items.Count())];
    }
}
