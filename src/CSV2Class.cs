/*
 * Turns CSV text into a list of T, one per data row. Load strips carriage returns, splits the text
 * into lines and reads the header. ParseLine then maps each row's cells to their header names and
 * lets T fill itself through CSV2ClassBase.Load. The header fixes the column positions for every
 * later row, and All returns the list built by the last Load, or null before any Load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
public class CSV2Class<T> where T : CSV2ClassBase, new()
{
    /// <summary>
    /// Splits on commas followed by an even number of double quotes, so commas inside a quoted
    /// field stay in that field; the quote characters themselves remain in the cell text.
    /// </summary>
    private static string SPLIT_RE = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";
    protected List<T> masters;
    public CSV2Class()
    {
    }

    public List<T> All
    {
        get
        {
            return masters;
        }
    }

    public void Load(string strCSV)
    {
        // Trimming and dropping \r lets CRLF text parse like LF text; the added \n makes the last
        // split piece an empty string.
        string strIn = strCSV.Trim().Replace("\r", string.Empty) + "\n";
        List<string> strInList = strIn.Split('\n').ToList();

        // Load header and remove useless elements
        List<string> headerElements = Regex.Split(strInList[0], SPLIT_RE).ToList();
        strInList.RemoveAt(0);
        for (int i = 0; i < headerElements.Count; ++i)
        {
            // Blank columns and a column named "end" (any case) are skipped, and the other columns
            // keep their header position.
            if (string.IsNullOrEmpty(headerElements[i]) || string.Compare(headerElements[i].ToLower(), "end") == 0)
            {
                headerElements[i] = null;
            }
        }

        // Parse data
        masters = new List<T>();
        foreach (string strInLine in strInList)
        {
            ParseLine(strInLine, headerElements);
        }
    }

    private void ParseLine(string line, List<string> headerElements)
    {
        string[] elements = Regex.Split(line, SPLIT_RE);
        string[] strValueElements = new string[headerElements.Count];

        // A line with no unquoted comma, such as that empty last piece, yields one element and
        // adds no row.
        if (elements.Length == 1)
        {
            return;
        }

        // A line with fewer fields than its last named column throws here.
        for (int i = 0; i < headerElements.Count; ++i)
        {
            if (headerElements[i] != null)
                strValueElements[i] = elements[i];
        }

        // Two header columns with the same name make Add throw.
        Dictionary<string, string> param = new Dictionary<string, string>();
        for (int i = 0; i < headerElements.Count; ++i)
        {
            if (headerElements[i] != null)
                param.Add(headerElements[i], strValueElements[i]);
        }
        
        T master = new T();
        master.Load(param);

        if (master != null)
        {
            masters.Add(master);
        }
    }
}
