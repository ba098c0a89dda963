using HarmonyLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

namespace REPOFurry;

// exact (original, translation) pairs for text that reaches the screen
internal static class Texts
{
    static Dictionary<string, string> exact = new Dictionary<string, string>();
    public static int Count => exact.Count;

    public static void Load(string path) { if (File.Exists(path)) exact = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)); }

    /// <summary>
    /// Returns the very same instance when nothing matches; ApplyScene relies on that to skip
    /// needless writes.
    /// </summary>
    public static string Translate(string s)
    {
        if (string.IsNullOrEmpty(s) || exact.Count == 0) return s;
        if (exact.TryGetValue(s, out var t)) return t;
        var tr = s.Trim();
        // A padded match keeps its padding: "  Start\n" with "Start" mapped to "Старт" gives
        // "  Старт\n".
        if (tr.Length != s.Length && tr.Length > 0 && exact.TryGetValue(tr, out t))
            return s.Substring(0, s.IndexOf(tr, StringComparison.Ordinal)) + t + s.Substring(s.IndexOf(tr, StringComparison.Ordinal) + tr.Length);
        return s;
    }

    public static void ApplyScene()
    {
        // sweep EVERY text: every spot that fails to translate is a hole
        foreach (var txt in Resources.FindObjectsOfTypeAll<TMP_Text>())
        {
            string t = Translate(txt.text);
            // Writing only on change avoids rebuilding text meshes that stay the same; the write
            // also passes through the setter prefix, which returns the translation unchanged
            // unless it is itself a key.
            if (!ReferenceEquals(t, txt.text)) txt.text = t;
        }
        foreach (var c in Resources.FindObjectsOfTypeAll<CosmeticAsset>()) c.assetName = Translate(c.assetName);
        foreach (var sc in Resources.FindObjectsOfTypeAll<SemiColor>()) sc.colorName = Translate(sc.colorName);
    }
}

// most of the game's text passes through this setter
[HarmonyPatch(typeof(TMP_Text), nameof(TMP_Text.text), MethodType.Setter)]
static class TmpTextSetter { static void Prefix(ref string value) { value = Texts.Translate(value); } }

// text set through SetText bypasses the property: patch those writers too
[HarmonyPatch]
static class TmpSetText
{
    static IEnumerable<System.Reflection.MethodBase> TargetMethods()
    {
        // Only these two overloads are hooked; the others are left as they are.
        foreach (var args in new[] { new[] { typeof(string) }, new[] { typeof(string), typeof(bool) } })
        {
            var m = AccessTools.Method(typeof(TMP_Text), "SetText", args);
            if (m != null) yield return m;
        }
    }
    static void Prefix(ref string sourceText) { sourceText = Texts.Translate(sourceText); }
}
