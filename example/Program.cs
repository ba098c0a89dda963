// Plays the loader's and the game's part over the stand-ins in stubs/: the lines of standard input
// are the game's text, the plugin is started as BepInEx starts it, then the game calls what the
// plugin patches and each result is printed.
using System.Reflection;
using BepInEx;
using HarmonyLib;
using TMPro;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;

var lines = new List<string>();
for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);

// the game, before the plugin starts: its screen texts, cosmetics, colours and a Teko font
var screens = lines.Select(l => new TMP_Text { text = l }).ToList();
var cosmetics = lines.Select(l => new CosmeticAsset { assetName = l }).ToList();
var colors = lines.Select(l => new SemiColor { colorName = l }).ToList();
var teko = new TMP_FontAsset { name = "Teko-Bold SDF" };

// the loader: each plugin class in the plugin's dll is created and its Awake called, as the engine does
foreach (var type in Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Plugin.dll")).GetTypes())
    if (type.IsSubclassOf(typeof(BaseUnityPlugin)) && type.IsDefined(typeof(BepInPlugin)))
        AccessTools.Method(type, "Awake").Invoke(Activator.CreateInstance(type), null);
SceneManager.LoadScene("Main");

for (int i = 0; i < lines.Count; i++)
{
    Console.WriteLine($"scene screen: {lines[i]} -> {screens[i].text}");
    Console.WriteLine($"scene cosmetic: {lines[i]} -> {cosmetics[i].assetName}");
    Console.WriteLine($"scene colour: {lines[i]} -> {colors[i].colorName}");
}
Console.WriteLine($"fallbacks of {teko.name}: {string.Join(", ", (teko.fallbackFontAssetTable ?? new()).Select(f => f.name))}");

// the game, with the plugin running
foreach (var line in lines)
{
    Console.WriteLine($"screen: {line} -> {new TMP_Text { text = line }.text}");
    var viaSetText = new TMP_Text();
    viaSetText.SetText(line);
    Console.WriteLine($"SetText: {line} -> {viaSetText.text}");
    var voice = new TTSVoice();
    voice.StartSpeakingWithHighlight(line);
    Console.WriteLine($"voice: {line} -> speaks {voice.spoken}, shows {string.Join(" ", voice.shown)}");
    var potion = new ValuableLovePotion();
    AccessTools.Field(typeof(ValuableLovePotion), "playerName").SetValue(potion, line);
    Console.WriteLine($"love potion: {line} -> {AccessTools.Method(typeof(ValuableLovePotion), "GenerateAffectionateSentence").Invoke(potion, null)}");
}
Console.WriteLine($"left behind: {SemiFunc.MessageGeneratedGetLeftBehind()}");
Console.WriteLine($"code constant: The cart is empty. -> {SemiFunc.EmptyCartMessage()}");

LocalizationManager.LoadLocalizationOverrides();
foreach (var line in lines)
    foreach (var name in new[] { "HUD", "Menu", "Game" })
        if (LocalizationSettings.StringDatabase.GetTable(name, LocalizationSettings.ProjectLocale).GetEntry(line) is { } entry)
            Console.WriteLine($"table {name}: {line} -> {entry.Value}");
