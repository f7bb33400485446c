using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static void AddIfNotExists<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key, TValue value)
    {
        TValue hoge;
        if (!self.TryGetValue(key, out hoge))
        {
            self.Add(key, value);
        }
        else
        {
            self[key] = value;
        }
    }
}
