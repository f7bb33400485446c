/*
 * Returns a dictionary's keys ordered by their values, ascending, for either string or int values.
 * The pairs are copied into a list, sorted by value, and their keys collected. List.Sort is not
 * stable, so keys with equal values may come back in any order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SortDictionary : MonoBehaviour
{
    private static int CompareKeyValuePair(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
    {
        // string CompareTo uses the current culture's ordering.
        return x.Value.CompareTo(y.Value);
    }

    public static List<string> SortDictStr(Dictionary<string, string> dict)
    {
        List<KeyValuePair<string, string>> kv = new List<KeyValuePair<string, string>>(dict);
        kv.Sort(CompareKeyValuePair);

        List<string> Keylist = new List<string>();

        foreach (KeyValuePair<string, string> kvpair in kv)
        {
            Keylist.Add(kvpair.Key);
            Debug.LogFormat("{0} : {1}", kvpair.Key, kvpair.Value);
        }

        return Keylist;
    }
    
    private static int CompareValueint(KeyValuePair<string, int> x, KeyValuePair<string, int> y)
    {
        return x.Value.CompareTo(y.Value);
    }

    /// <summary>
    /// For example, {"a": 3, "b": 1} gives ["b", "a"].
    /// </summary>
    public static List<string> SortDictInt(Dictionary<string, int> dict)
    {
        List<KeyValuePair<string, int>> kv = new List<KeyValuePair<string, int>>(dict);
        kv.Sort(CompareValueint);

        List<string> Keylist = new List<string>();

        foreach (KeyValuePair<string, int> kvpair in kv)
        {
            Keylist.Add(kvpair.Key);
        }

        return Keylist;
    }
}
