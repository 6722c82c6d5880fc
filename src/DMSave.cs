/*
 * Wraps Easy Save 2 so that each key becomes a tag inside the single file "data.sav". Loaders
 * return a caller-supplied default when a tag is missing. Integer sets are stored as one
 * comma-joined string and parsed back on load.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMSave : MonoBehaviour {
    public const string filename = "data.sav";

    /// <summary>
    /// Example: key "gold" becomes "data.sav?tag=gold", so every value shares one file.
    /// </summary>
    public static string taggedKey(string key) { return filename + "?tag=" + key; }

    public static bool HasKey(string key) { return ES2.Exists(taggedKey(key)); }

    public static void SaveBool(string key, bool value) { ES2.Save(value, taggedKey(key)); }

    public static void SaveInt(string key, int value) { ES2.Save(value, taggedKey(key)); }

    public static void SaveULong(string key, ulong value) { ES2.Save(value, taggedKey(key)); }

    public static void SaveFloat(string key, float value) { ES2.Save(value, taggedKey(key)); }

    public static void SaveString(string key, string value) { ES2.Save(value, taggedKey(key)); }

    public static void SaveIntSet(string key, HashSet<int> value)
    {
        string values = string.Empty;
        // Each value is followed by a comma, so {1, 4} is stored as "1,4,". HashSet gives no fixed
        // order, so the stored order can vary.
        foreach (int val in value)
        {
            values += val.ToString();
            values += ",";
        }
        ES2.Save(values, taggedKey(key));
    }

    public static bool LoadBool(string key, bool defaultValue = false)
    {
        // The existence check runs before Load, so a missing tag returns the default instead of
        // reaching ES2.Load.
        if (HasKey(key))
            return ES2.Load<bool>(taggedKey(key));
        else
            return defaultValue;
    }

    public static int LoadInt(string key, int defaultValue = 0)
    {
        if (HasKey(key))
            return ES2.Load<int>(taggedKey(key));
        else
            return defaultValue;
    }

    public static ulong LoadULong(string key, ulong defaultValue = 0)
    {
        if (HasKey(key))
            return ES2.Load<ulong>(taggedKey(key));
        else
            return defaultValue;
    }

    public static float LoadFloat(string key, float defaultValue = 0)
    {
        if (HasKey(key))
            return ES2.Load<float>(taggedKey(key));
        else
            return defaultValue;
    }

    public static string LoadString(string key, string defaultValue = "")
    {
        if (HasKey(key))
            return ES2.Load<string>(taggedKey(key));
        else
            return defaultValue;
    }

    public static HashSet<int> LoadIntSet(string key, int defaultValue = 0)
    {
        HashSet<int> set = new HashSet<int> ();
        // Without a saved string, the result holds only the default. With one, the set is rebuilt
        // from scratch, so the default is not added.
        set.Add (defaultValue);
        if (HasKey (key)) {

            set = new HashSet <int> ();
            string values = LoadString(key);
            string[] parts = values.Split (new char[] {","[0]});

            for (int i = 0; i < parts.Length; ++i) {
                // The trailing comma leaves an empty last part. Example: "1,4," splits into "1",
                // "4" and "", and the result is {1, 4}.
                if (string.IsNullOrEmpty (parts [i])) {
                    continue;
                }
                // int.Parse throws on any part that is not an integer.
                int value = int.Parse (parts [i]);
                set.Add (value);
            }
            return set;
        } 
        return set;
    }
}
