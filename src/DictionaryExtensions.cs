/*
 * Stores value under key: it adds the key when absent and overwrites the value when present, so no
 * duplicate-key exception is thrown.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static void AddIfNotExists<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key, TValue value)
    {
        TValue current;
        if (!self.TryGetValue(key, out current))
        {
            self.Add(key, value);
        }
        else
        {
            self[key] = value;
        }
    }
}
