// Stand-in for the community PlayerPrefsX script: string arrays kept in one PlayerPrefs string.
public static class PlayerPrefsX
{
    // Ends each element, so [] is "" and [""] is one separator. ASCII unit separator: not a
    // newline or tab, which the saved PlayerPrefs file uses between entries and fields.
    private const char Separator = '\u001F';

    // False, and nothing saved, if value is null or an element holds the separator.
    public static bool SetStringArray(string key, string[] value)
    {
        if (value == null)
            return false;
        var joined = new System.Text.StringBuilder();
        foreach (string element in value) {
            if (element != null && element.IndexOf(Separator) >= 0) {
                UnityEngine.Debug.LogError("PlayerPrefsX: an element of " + key + " holds the separator character");
                return false;
            }
            joined.Append(element).Append(Separator);
        }
        UnityEngine.PlayerPrefs.SetString(key, joined.ToString());
        return true;
    }

    // An absent key gives an empty array; null elements come back as "".
    public static string[] GetStringArray(string key)
    {
        string joined = UnityEngine.PlayerPrefs.GetString(key, "");
        if (joined.Length == 0)
            return new string[0];
        string[] parts = joined.Split(Separator);
        string[] value = new string[parts.Length - 1];
        System.Array.Copy(parts, value, value.Length);
        return value;
    }
}
