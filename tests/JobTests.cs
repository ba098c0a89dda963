/*
 * Starts the plugin once, before any test, by calling its private Awake through reflection, after
 * the console has been redirected into a buffer so that its log lines can be checked. The tests
 * then build engine objects in the stubs and check what the plugin's hooks did to them: screen
 * text, objects already present when a scene loads, a string constant in game code, localization
 * tables, font fallbacks, generated phrases and the voice. Expected values come from the data
 * files beside the test assembly, so changing those files changes these numbers and strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HarmonyLib;
using REPOFurry;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.SceneManagement;
using UnityEngine.TextCore.LowLevel;
using Xunit;

// Harmony's patches hold for the whole process: the plugin starts once, as the loader starts it,
// and every test runs on that start and on the data files shipped beside the plugin.
public class JobTests
{
    /// <summary>
    /// The stub logger writes to Console, so this buffer collects every log line from the plugin.
    /// </summary>
    static readonly StringWriter log = new StringWriter();
    // on screen before the plugin starts
    static readonly TMP_Text early = new TMP_Text { text = "Start" };

    static JobTests()
    {
        // Must come before Awake, or the startup summary goes to the real console and
        // StartLogsWhatItLoaded fails.
        Console.SetOut(log);
        AccessTools.Method(typeof(Plugin), "Awake").Invoke(new Plugin(), null);
    }

    /// <summary>
    /// The stub database creates a table on first request and returns that same one later, so all
    /// tests share each named table.
    /// </summary>
    static StringTable Table(string name) => LocalizationSettings.StringDatabase.GetTable(name, LocalizationSettings.ProjectLocale);

    [Fact]
    public void StartLogsWhatItLoaded() => Assert.Contains("готово: строк 4, в коде 1 методов", log.ToString());

    [Fact]
    public void ScreenTextShowsExactAndPaddedTranslations()
    {
        var set = new TMP_Text { text = "Start" };
        var padded = new TMP_Text { text = "  Quit\n" };
        var other = new TMP_Text { text = "Start game" };
        var viaSetText = new TMP_Text();
        viaSetText.SetText("Settings");
        var viaSync = new TMP_Text();
        viaSync.SetText("Loading...", true);
        // Only a whole-string match is replaced: "  Quit\n" keeps its spaces and newline around
        // the translated word, "Start game" stays as is, and both SetText overloads are covered.
        Assert.Equal(new[] { "Старт", "  Выход\n", "Start game", "Настройки", "Загрузка..." },
            new[] { set, padded, other, viaSetText, viaSync }.Select(t => t.text));
    }

    [Fact]
    public void SceneLoadTranslatesWhatIsThere()
    {
        var cosmetic = new CosmeticAsset { assetName = "Settings" };
        var color = new SemiColor { colorName = "Quit" };
        // The stub fires sceneLoaded synchronously, so the plugin's handler has already run when
        // the next line reads the fields.
        SceneManager.LoadScene("Level");
        Assert.Equal(new[] { "Старт", "Настройки", "Выход" }, new[] { early.text, cosmetic.assetName, color.colorName });
    }

    [Fact]
    public void CodeConstantIsTranslated()
    {
        Assert.Equal("Тележка пуста.", SemiFunc.EmptyCartMessage());
        // a key without "::" is skipped, and the entries after it are still patched
        var code = AccessTools.TypeByName("REPOFurry.CodeStrings");
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "{ \"SemiFunc.EmptyCartMessage\": {}, \"SemiFunc::EmptyCartMessage\": { \"The cart is empty.\": \"Тележка пуста.\" } }");
        // The counter is static and already counts Awake's patches, so the test checks only the
        // difference.
        int before = (int)AccessTools.Field(code, "Patched").GetValue(null);
        AccessTools.Method(code, "Load").Invoke(null, new object[] { path });
        AccessTools.Method(code, "Patch").Invoke(null, new object[] { new Harmony("tests") });
        // Exactly one more: the key without "::" added nothing.
        Assert.Equal(before + 1, (int)AccessTools.Field(code, "Patched").GetValue(null));
    }

    [Fact]
    public void TablesGetTheirEntriesAfterTheGameOverrides()
    {
        LocalizationManager.LoadLocalizationOverrides();
        Assert.Equal("Здоровье", Table("HUD").GetEntry("Health").Value);
        Assert.Equal("Начать\nигру", Table("Menu").GetEntry("Play").Value);
        Assert.Equal("Грузовик", Table("Game").GetEntry("Truck").Value);
        // Total over all tables, read from the shared log.
        Assert.Contains("таблицы: строк 6", log.ToString());
    }

    [Fact]
    public void TableLinesNeedOneTabAndReplaceOrAdd()
    {
        Table("HUD").AddEntry("Old", "English");
        string path = Path.Combine(AppContext.BaseDirectory, "HUD.tsv"), shipped = File.ReadAllText(path);
        // "No tab" has no tab and "Two\ttabs\there" has two, so neither gives an entry; "Old"
        // replaces the English value and "New" is added.
        File.WriteAllText(path, "No tab\nTwo\ttabs\there\nOld\tСтарое\nNew\tНовое\n");
        try { LocalizationManager.LoadLocalizationOverrides(); }
        finally { File.WriteAllText(path, shipped); }
        Assert.Null(Table("HUD").GetEntry("No tab"));
        Assert.Null(Table("HUD").GetEntry("Two"));
        Assert.Equal("Старое", Table("HUD").GetEntry("Old").Value);
        Assert.Equal("Новое", Table("HUD").GetEntry("New").Value);
    }

    [Fact]
    public void TekoFontsGetOswaldFirstAndOnce()
    {
        var old = new TMP_FontAsset { name = "Old fallback" };
        var teko = new TMP_FontAsset { name = "Teko-Bold SDF", fallbackFontAssetTable = new List<TMP_FontAsset> { old } };
        var other = new TMP_FontAsset { name = "Arial SDF" };
        SceneManager.LoadScene("Level");
        // Loaded twice to check the Oswald fallback is not inserted again on a later scene.
        SceneManager.LoadScene("Level");
        // Oswald goes in at index 0, ahead of the fallback that was already there.
        Assert.Equal(new[] { "REPOFurry Oswald", "Old fallback" }, teko.fallbackFontAssetTable.Select(f => f.name));
        Assert.Null(other.fallbackFontAssetTable);
        // a font that the plugin did not make is not redirected to a file
        Assert.Equal(FontEngineError.NoFace, FontEngine.LoadFontFace(new Font("Arial"), 90));
    }

    [Fact]
    public void PhrasesAreRussian()
    {
        // The pattern needs at least one lowercase Cyrillic letter.
        Assert.Matches("[а-я]", SemiFunc.MessageGeneratedGetLeftBehind());
        var potion = new ValuableLovePotion();
        var sentence = AccessTools.Method(typeof(ValuableLovePotion), "GenerateAffectionateSentence");
        Assert.Matches("[а-я]", (string)sentence.Invoke(potion, null));
        // With a name set, the sentence must still be Russian and must contain the name.
        AccessTools.Field(typeof(ValuableLovePotion), "playerName").SetValue(potion, "Bob");
        string named = (string)sentence.Invoke(potion, null);
        Assert.Contains("Bob", named);
        Assert.Matches("[а-я]", named);
    }

    [Fact]
    public void VoiceSpeaksLatinAndShowsRussian()
    {
        var voice = new TTSVoice();
        voice.StartSpeakingWithHighlight("Щука, ёж и Подъезд!");
        // Щ becomes "Shch", ё becomes "yo" and the hard sign is dropped, so "Подъезд" speaks as
        // "Podezd".
        Assert.Equal("Shchuka, yozh i Podezd!", voice.spoken);
        // Highlighting splits on spaces and keeps punctuation attached to its word.
        Assert.Equal(new[] { "Щука,", "ёж", "и", "Подъезд!" }, voice.shown);
    }
}
