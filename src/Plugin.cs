/*
 * Awake loads texts.json and code.json, applies each HarmonyPatch class on its own, then patches
 * the code strings and hooks Sweep to every scene load. The Tables postfix runs after the game
 * loads its localization overrides. It overwrites or adds entries in the HUD, Menu and Game string
 * tables from matching .tsv files, then applies the fonts.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.SceneManagement;
using UnityEngine.TextCore.LowLevel;

namespace REPOFurry;

[BepInPlugin(Guid, "REPOFurryRU", "1.0.0")]
public class Plugin : BaseUnityPlugin
{
    public const string Guid = "soltefen.repofurry";
    internal static ManualLogSource Log;
    internal static string Dir;

    private void Awake()
    {
        Log = Logger;
        Dir = Path.GetDirectoryName(Info.Location);
        Texts.Load(Path.Combine(Dir, "texts.json"));
        // Must precede CodeStrings.Patch, which only walks the map loaded here.
        CodeStrings.Load(Path.Combine(Dir, "code.json"));
        var harmony = new Harmony(Guid);
        // one patch class at a time: a bad one must not drag the others down
        foreach (var t in AccessTools.GetTypesFromAssembly(Assembly.GetExecutingAssembly()))
            if (t.GetCustomAttributes(typeof(HarmonyPatch), false).Length > 0)
                try { harmony.CreateClassProcessor(t).Patch(); }
                catch (Exception e) { Log.LogError("перехват " + t.Name + ": " + (e.InnerException?.Message ?? e.Message)); }
        CodeStrings.Patch(harmony);
        // keep sweeping the scene on every load as a fallback
        SceneManager.sceneLoaded += (scene, m) => Sweep();
        Log.LogInfo($"готово: строк {Texts.Count}, в коде {CodeStrings.Patched} методов");
    }

    internal static void Sweep()
    {
        // Fonts go first so the fallback is in place before scene text is rewritten.
        Safe("шрифты", Fonts.Apply);
        Safe("текст сцены", Texts.ApplyScene);
    }

    internal static void Safe(string what, Action a)
    {
        try { a(); }
        // one shaky sweep must not kill the next
        catch (Exception e) { Log.LogError($"{what}: {e}"); }
    }
}

[HarmonyPatch(typeof(LocalizationManager), nameof(LocalizationManager.LoadLocalizationOverrides))]
static class Tables
{
    static void Postfix()
    {
        int n = 0;
        foreach (var name in new[] { "HUD", "Menu", "Game" })
        {
            string path = Path.Combine(Plugin.Dir, name + ".tsv");
            if (!File.Exists(path)) continue;
            try
            {
                // Any failure here or below drops only the rest of this file; rows already applied
                // still count in n.
                StringTable table = LocalizationSettings.StringDatabase.GetTable(name, LocalizationSettings.ProjectLocale);
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var t = line.Split('\t');
                    // Only lines with exactly one tab are used: "key\tvalue" splits in two, while
                    // a line with no tab or two tabs is skipped.
                    if (t.Length != 2) continue;
                    string val = t[1].Replace("\\n", "\n"); // literal backslash-n -> new line
                    var entry = table.GetEntry(t[0]);
                    // An existing key is overwritten; a new key is added to the table.
                    if (entry != null) entry.Value = val; else table.AddEntry(t[0], val);
                    n++;
                }
            }
            catch (Exception e) { Plugin.Log.LogError($"таблица {name}: {e.Message}"); }
        }
        Plugin.Log.LogInfo($"таблицы: строк {n}");
        // Runs the fonts after the tables are filled, through Safe so a font error is only logged.
        Plugin.Safe("шрифты", Fonts.Apply);
    }
}
