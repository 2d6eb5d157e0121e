/// <summary>
/// Two-level dictionary in which an outer key maps to an inner dictionary, so values are addressed
/// by a pair of keys.
/// </summary>
public class MultiKeyDictionary<T1, T2, T3> : System.Collections.Generic.Dictionary<T1, System.Collections.Generic.Dictionary<T2, T3>>
{
    /// <summary>
    /// Reading a missing outer key inserts an empty inner dictionary, so d[a][b] = v needs no
    /// setup.
    /// </summary>
    public System.Collections.Generic.Dictionary<T2, T3> this[T1 key]
    {
       get
       {
           if (!ContainsKey(key))
           {
               Add(key, new System.Collections.Generic.Dictionary<T2, T3>());
           }
           System.Collections.Generic.Dictionary<T2, T3> dic;
           TryGetValue(key, out dic);
           return dic;
       }
   }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        System.Collections.Generic.Dictionary<T2, T3> dic;
        TryGetValue(key1, out dic);
        if (dic == null)
            return false;
        return dic.ContainsKey(key2);

    }
}
