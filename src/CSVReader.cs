using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVReader
{
    /// <summary>
    /// Reads a CSV text asset from Resources: the first line names the columns, and every further
    /// non-empty line is one row keyed by column name, its values the strings as read. Values hold
    /// no commas.
    /// </summary>
    public static List<Dictionary<string, object>> Read(string file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(file);
        string[] lines = data.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        string[] header = lines[0].Split(',');

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Length == 0)
            {
                continue;
            }

            string[] values = lines[i].Split(',');
            Dictionary<string, object> entry = new Dictionary<string, object>();

            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                entry[header[j]] = values[j];
            }

            list.Add(entry);
        }

        return list;
    }
}
