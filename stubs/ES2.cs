// Stand-in for Easy Save 2 (ES2): tagged values, addressed as "file?tag=name", kept in a real file
// under Application.persistentDataPath, one "tag=value" line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ES2
{
    static string split(string identifier, out string tag)
    {
        int index = identifier.IndexOf("?tag=", StringComparison.Ordinal);
        tag = index < 0 ? null : identifier.Substring(index + 5);
        return Path.Combine(Application.persistentDataPath, index < 0 ? identifier : identifier.Substring(0, index));
    }

    static Dictionary<string, string> read(string file)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        if (File.Exists(file))
            foreach (string line in File.ReadAllLines(file))
            {
                int separator = line.IndexOf('=');
                if (separator > 0) values[Uri.UnescapeDataString(line.Substring(0, separator))] = Uri.UnescapeDataString(line.Substring(separator + 1));
            }
        return values;
    }

    public static bool Exists(string identifier)
    {
        string tag;
        string file = split(identifier, out tag);
        return tag == null ? File.Exists(file) : read(file).ContainsKey(tag);
    }

    public static void Save<T>(T value, string identifier)
    {
        string tag;
        string file = split(identifier, out tag);
        Dictionary<string, string> values = read(file);
        // An identifier without ?tag= leaves tag null here, so saving throws, unlike Easy Save 2,
        // which can save a value to a file with no tag.
        values[tag] = Convert.ToString(value, CultureInfo.InvariantCulture);
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in values) lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
        File.WriteAllLines(file, lines);
    }

    public static T Load<T>(string identifier)
    {
        string tag;
        string file = split(identifier, out tag);
        return (T)Convert.ChangeType(read(file)[tag], typeof(T), CultureInfo.InvariantCulture);
    }
}
