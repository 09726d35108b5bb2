/*
 * Keeps several values per key: Add makes a key's list on first use and appends to it, so
 * duplicates and adding order stay; RemoveKey drops the whole list.
 */
using System.Collections.Generic;

/// <summary>
/// A dictionary that keeps several values under one key.
/// </summary>
public class MultiDictionary<TKey, TValue>
{
    private readonly Dictionary<TKey, List<TValue>> dic = new Dictionary<TKey, List<TValue>>();

    /// <summary>
    /// Hands back the stored list itself; an unknown key throws KeyNotFoundException, where
    /// GetValuesCount gives 0.
    /// </summary>
    public List<TValue> this[TKey _key] { get { return dic[_key]; } }

    public void Add(TKey _key, TValue _value)
    {
        List<TValue> m_list;
        if (!dic.TryGetValue(_key, out m_list)) { m_list = new List<TValue>(); dic[_key] = m_list; }
        m_list.Add(_value);
    }

    public void AddRange(TKey _key, IEnumerable<TValue> _values)
    {
        foreach (TValue m_value in _values) { Add(_key, m_value); }
    }

    public int GetValuesCount(TKey _key)
    {
        List<TValue> m_list;
        return dic.TryGetValue(_key, out m_list) ? m_list.Count : 0;
    }

    public void RemoveKey(TKey _key) { dic.Remove(_key); }

    public void Clear() { dic.Clear(); }
}
