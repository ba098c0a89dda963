/*
 * Before the voice speaks, Translit.back is cleared and the text is run through Translit.Text;
 * when text is shown, its trimmed form is looked up in Translit.back and replaced if found.
 */
using HarmonyLib;
using System;
using UnityEngine;

namespace REPOFurry;

[HarmonyPatch(typeof(TTSVoice), nameof(TTSVoice.StartSpeakingWithHighlight))]
static class TtsSpeak { static void Prefix(ref string text) { Translit.back.Clear(); text = Translit.Text(text); } }
[HarmonyPatch(typeof(TTSVoice), nameof(TTSVoice.VoiceText))]
static class TtsShow { static void Prefix(ref string text) { if (text != null && Translit.back.TryGetValue(text.Trim(), out var ru)) text = ru; } }
