using System.Collections.Generic;
using System.Text;

namespace REPOFurry;

// the voice reads Latin letters only: spell Russian in them, and remember the way back for what is shown
internal static class Translit
{
    internal static readonly Dictionary<string, string> back = new Dictionary<string, string>();
    // а to я in order; ъ and ь are not spoken
    static readonly string[] Latin =
    {
        "a", "b", "v", "g", "d", "e", "zh", "z", "i", "y", "k", "l", "m", "n", "o", "p",
        "r", "s", "t", "u", "f", "kh", "ts", "ch", "sh", "shch", "", "y", "", "e", "yu", "ya",
    };

    public static string Text(string text)
    {
        var sb = new StringBuilder();
        foreach (char c in text)
        {
            char low = char.ToLowerInvariant(c);
            string lat = low == 'ё' ? "yo" : low >= 'а' && low <= 'я' ? Latin[low - 'а'] : null;
            if (lat == null) sb.Append(c);
            else if (low != c && lat.Length > 0) sb.Append(char.ToUpperInvariant(lat[0])).Append(lat, 1, lat.Length - 1);
            else sb.Append(lat);
        }
        string result = sb.ToString();
        // only letters change, so the words of both split alike
        string[] ru = text.Split(), la = result.Split();
        for (int i = 0; i < la.Length; i++) back[la[i]] = ru[i];
        back[result.Trim()] = text;
        return result;
    }
}
