/*
 * Builds a dynamic TextMeshPro font asset from OswaldTeko.ttf in the plugin folder and puts it at
 * the head of the fallback list of every loaded font asset whose name starts with "Teko". The Font
 * object is made from a name alone, so the LoadFace prefix below finds that name in files and
 * loads the face from the file path. Apply may run many times: the asset is built once, and the
 * Contains check keeps it from being inserted twice.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;

namespace REPOFurry;

// put Oswald first in the fallback list of every Teko font asset; the old chain stays behind it
internal static class Fonts
{
    internal const string Marker = "REPOFurry_";
    internal static readonly Dictionary<string, string> files = new Dictionary<string, string>();
    static TMP_FontAsset oswald;

    public static void Apply()
    {
        if (oswald == null)
        {
            string ttf = Path.Combine(Plugin.Dir, "fonts", "OswaldTeko.ttf");
            if (!File.Exists(ttf)) { Plugin.Log.LogWarning("нет шрифта: " + ttf); return; }
            // Registered before the asset is built, so the LoadFace prefix can map this font name
            // to the file whenever the engine loads its face.
            files[Marker + "Oswald"] = ttf;
            var font = new Font(Marker + "Oswald");
            Object.DontDestroyOnLoad(font);
            // Sampling size 90, padding 9, SDF antialiased, a 1024x1024 atlas, glyphs added on
            // demand, multi-atlas on.
            oswald = TMP_FontAsset.CreateFontAsset(font, 90, 9, GlyphRenderMode.SDFAA, 1024, 1024, AtlasPopulationMode.Dynamic, true);
            // On failure oswald stays null, so the next Apply tries again.
            if (oswald == null) { Plugin.Log.LogError("шрифт Oswald не создан"); return; }
            oswald.name = "REPOFurry Oswald";
            Object.DontDestroyOnLoad(oswald);
        }
        var done = new List<string>();
        foreach (var t in Resources.FindObjectsOfTypeAll<TMP_FontAsset>())
        {
            if (ReferenceEquals(t, oswald)) continue;
            if (t.name == null || !t.name.StartsWith("Teko")) continue;
            if (t.fallbackFontAssetTable == null) t.fallbackFontAssetTable = new List<TMP_FontAsset>();
            // Makes a second sweep over the same asset a no-op.
            if (t.fallbackFontAssetTable.Contains(oswald)) continue;
            t.fallbackFontAssetTable.Insert(0, oswald); // Oswald ahead of the old chain
            done.Add(t.name);
        }
        if (done.Count > 0) Plugin.Log.LogInfo("шрифты: Oswald -> " + string.Join(", ", done));
    }
}

// our font has no face of its own: load it from the file; other fonts pass through untouched
[HarmonyPatch(typeof(FontEngine), nameof(FontEngine.LoadFontFace), new[] { typeof(Font), typeof(int) })]
static class LoadFace
{
    static bool Prefix(Font font, int pointSize, ref FontEngineError __result)
    {
        // Returning true lets the original run for any font not registered in files.
        if (font == null || font.name == null || !Fonts.files.TryGetValue(font.name, out string path)) return true;
        __result = FontEngine.LoadFontFace(path, pointSize);
        return false;
    }
}
