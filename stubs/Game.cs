// Stand-in for the game's own classes: only the members that the plugin patches or the example calls.
using System.Collections.Generic;
using UnityEngine;

public static class SemiFunc
{
    public static string MessageGeneratedGetLeftBehind() => "They left me behind.";
    // a plain string constant in code, for code.json to name
    public static string EmptyCartMessage() => "The cart is empty.";
}

public class ValuableLovePotion
{
    string playerName;
    string GenerateAffectionateSentence() => "I can't stop thinking about " + playerName + ".";
}

public class TTSVoice
{
    public string spoken;
    public readonly List<string> shown = new List<string>();

    // speaks the text, showing each word as the speech engine reaches it
    public void StartSpeakingWithHighlight(string text)
    {
        spoken = text;
        foreach (var word in text.Split(' ')) VoiceText(word);
    }
    public void VoiceText(string text) => shown.Add(text);
}

public class CosmeticAsset : Object { public string assetName; }
public class SemiColor : Object { public string colorName; }

public static class LocalizationManager
{
    // the game applies its own overrides here; the stand-in has none
    public static void LoadLocalizationOverrides() { }
}
