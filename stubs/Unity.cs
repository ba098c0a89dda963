// Stand-in for the Unity engine with TextMeshPro and Localization: only what the plugin and the example use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.SceneManagement;
using UnityEngine.TextCore.LowLevel;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Every object ever constructed stays in this list, since nothing removes it, so
        /// FindObjectsOfTypeAll also returns objects from earlier tests.
        /// </summary>
        internal static readonly List<Object> live = new List<Object>();
        public string name;
        public Object() { live.Add(this); }
        /// <summary>
        /// Empty here; Unity keeps the object alive across scene loads, while this stub never
        /// destroys anything.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().ToArray();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// Raises sceneLoaded at once and synchronously, whereas Unity finishes loading a scene in
        /// a later frame.
        /// </summary>
        public static void LoadScene(string sceneName) => sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    public enum FontEngineError { Success, NoFace }
    public enum GlyphRenderMode { SDFAA }

    public static class FontEngine
    {
        // a font made from a name alone has no face to load
        public static FontEngineError LoadFontFace(Font font, int pointSize) => FontEngineError.NoFace;
        public static FontEngineError LoadFontFace(string filePath, int pointSize) => File.Exists(filePath) ? FontEngineError.Success : FontEngineError.NoFace;
    }
}

namespace TMPro
{
    public enum AtlasPopulationMode { Dynamic }

    public class TMP_Text : Object
    {
        string shown;
        public string text { get => shown; set => shown = value; }
        // these write the text directly, not through the property
        public void SetText(string sourceText) => shown = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => shown = sourceText;
    }

    public class TMP_FontAsset : Object
    {
        public List<TMP_FontAsset> fallbackFontAssetTable;

        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode, int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode, bool enableMultiAtlasSupport)
            => FontEngine.LoadFontFace(font, samplingPointSize) == FontEngineError.Success ? new TMP_FontAsset() : null;
    }
}

namespace UnityEngine.Localization
{
    public class Locale { }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
        public static Locale ProjectLocale { get; } = new Locale();
    }

    // one locale, one table per name
    public class LocalizedStringDatabase
    {
        readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();
        public StringTable GetTable(string tableReference, Locale locale)
            => tables.TryGetValue(tableReference, out var table) ? table : tables[tableReference] = new StringTable();
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry { public string Value { get; set; } }

    public class StringTable
    {
        readonly Dictionary<string, StringTableEntry> entries = new Dictionary<string, StringTableEntry>();
        public StringTableEntry GetEntry(string key) => entries.TryGetValue(key, out var entry) ? entry : null;
        public StringTableEntry AddEntry(string key, string localized) => entries[key] = new StringTableEntry { Value = localized };
    }
}
