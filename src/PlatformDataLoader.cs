using System.Collections.Generic;
using UnityEngine;
using tangent.tomrun.data;

/// <summary>
/// Track patterns from the in-game PLATFORM_DATA table: rows of three lane codes (left, centre,
/// right). Rows with the same Pattern and ID form one pattern, in table order; several patterns
/// may share a name.
/// </summary>
public class PlatformDataLoader : DataLoader
{
    public static PlatformDataLoader Instance;

    public class Row
    {
        public string path0;
        public string path1;
        public string path2;
    }

    class RowCSV : CSV2ClassBase
    {
        public string Pattern { get; private set; }
        public int ID { get; private set; }
        public string path0 { get; private set; }
        public string path1 { get; private set; }
        public string path2 { get; private set; }
    }

    Dictionary<string, List<List<Row>>> m_patterns = new Dictionary<string, List<List<Row>>>();

    public PlatformDataLoader()
    {
        Instance = this;
    }

    public void DataClear()
    {
        m_patterns.Clear();
    }

    public void SetData(string strCSV)
    {
        CSV2Class<RowCSV> csv = new CSV2Class<RowCSV>();
        csv.Load(strCSV);

        string lastKey = null;
        foreach (RowCSV r in csv.All)
        {
            List<List<Row>> patterns;
            if (!m_patterns.TryGetValue(r.Pattern, out patterns))
            {
                patterns = m_patterns[r.Pattern] = new List<List<Row>>();
            }
            string key = r.Pattern + "#" + r.ID;
            if (key != lastKey)
            {
                patterns.Add(new List<Row>());
                lastKey = key;
            }
            patterns[patterns.Count - 1].Add(new Row() { path0 = r.path0, path1 = r.path1, path2 = r.path2 });
        }
    }

    /// <summary>
    /// A random pattern of that name as a fresh copy (the builder writes into it), or null if
    /// the name is unknown.
    /// </summary>
    public Row[] GetPattern(string name)
    {
        List<List<Row>> patterns;
        if (!m_patterns.TryGetValue(name, out patterns))
        {
            return null;
        }
        return patterns[Random.Range(0, patterns.Count)].ConvertAll(r => new Row() { path0 = r.path0, path1 = r.path1, path2 = r.path2 }).ToArray();
    }

    public Row[] GetRandomNormalPattern()
    {
        return GetPattern(DynamicPlatform.PatternType.Normal.ToString());
    }
}
