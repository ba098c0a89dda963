/*
 * Replaces two messages the game builds in code with random picks from fixed lists: the
 * left-behind message, and the love potion sentence with the player's name put into {0}. Both
 * prefixes return false, so the game's own generator never runs.
 */
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace REPOFurry;

// "Left Behind" and love-potion phrases are built in code: replace them with our own
internal static class Phrases
{
    /// <summary>
    /// One instance serves both lists, so every pick advances the same sequence.
    /// </summary>
    static readonly System.Random rnd = new System.Random();
    static readonly string[] LeftBehind =
    {
        "Меня бросили...", "Они ушли без меня.", "Экипаж уехал, а я осталась лапками кверху.",
        "Никто не подождал пушистика...", "Меня забыли в темноте.", "Грузовичок уехал без меня.",
        "Я думал, мы одна команда.", "Почему они не подождали?", "Что я сделал не так?",
        "Теперь я совсем один.", "Они были моей последней надеждой.", "Так нечестно, фыр.",
        "Бросили маленького робота...", "Ушли и даже хвостиком не махнули.", "Я так и знал.",
    };
    static readonly string[] Love =
    {
        "{0} такой милашка, аж мурчу!", "Не могу перестать думать о {0}.", "{0}, ты лучше всех!",
        "Хочу обнимашек с {0}!", "Каждый раз, когда вижу {0}, виляю хвостиком.", "{0} — моё солнышко.",
        "С {0} даже бяки не страшны.", "Кажется, я влюбился в {0}...", "{0}, ты самый пушистый!",
        "Пойдём собирать блестяшки вместе, {0}?", "Сердечко пищит, когда рядом {0}.",
        "{0} — мой лучший друг навсегда!", "Хочу почесать {0} за ушком.", "Ня! {0} сегодня особенно мил.",
    };

    /// <summary>
    /// Next(a.Length) gives 0 to Length-1, e.g. 0 to 14 for the 15 left-behind lines.
    /// </summary>
    static string Pick(string[] a) { return a[rnd.Next(a.Length)]; }

    public static string GetLeftBehind() { return Pick(LeftBehind); }
    /// <summary>
    /// Every {0} in the chosen line is replaced by name.
    /// </summary>
    public static string GetLove(string name) { return string.Format(Pick(Love), name); }
}

[HarmonyPatch(typeof(SemiFunc), nameof(SemiFunc.MessageGeneratedGetLeftBehind))]
static class LeftBehindPatch { static bool Prefix(ref string __result) { __result = Phrases.GetLeftBehind(); return false; } }

[HarmonyPatch(typeof(ValuableLovePotion), "GenerateAffectionateSentence")]
static class LovePotionPatch
{
    static bool Prefix(ValuableLovePotion __instance, ref string __result)
    {
        // The private field is looked up by reflection on each call; if it is missing or not a
        // string, name is empty, so "{0}, ты лучше всех!" becomes ", ты лучше всех!".
        string name = AccessTools.Field(typeof(ValuableLovePotion), "playerName")?.GetValue(__instance) as string ?? "";
        __result = Phrases.GetLove(name);
        return false;
    }
}
