/*
 * Two-level dictionary reached by an outer key and then an inner key. Reading the indexer with an
 * unknown outer key adds an empty inner dictionary. The two-key ContainsKey checks both levels
 * without adding anything.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> returnValue;

            TryGetValue(key, out returnValue);

            return returnValue;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> checkValue;

        TryGetValue(key1, out checkValue);

        // An absent outer key leaves checkValue null, so the result is false.
        if (checkValue == null)
        {
            return false;
        }

        return checkValue.ContainsKey(key2);
    }
}
