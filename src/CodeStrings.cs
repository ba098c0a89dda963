using HarmonyLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

namespace REPOFurry;

// strings that live straight in code (not in tables, not in properties):
// per method, original -> translation; a transpiler swaps the constant at load
internal static class CodeStrings
{
    static Dictionary<string, Dictionary<string, string>> map = new Dictionary<string, Dictionary<string, string>>();
    static readonly Dictionary<MethodBase, Dictionary<string, string>> byMethod = new Dictionary<MethodBase, Dictionary<string, string>>();
    public static int Patched;

    public static void Load(string path) { if (File.Exists(path)) map = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)); }

    /// <summary>
    /// Keys have the form "Namespace.Type::Method". Every declared overload with that name gets the
    /// same map; a key without "::" is logged and skipped like an unknown type.
    /// </summary>
    public static void Patch(Harmony harmony)
    {
        var transpiler = new HarmonyMethod(AccessTools.Method(typeof(CodeStrings), nameof(Transpiler)));
        foreach (var kv in map)
        {
            if (kv.Key.StartsWith("_")) continue; // notes
            int at = kv.Key.LastIndexOf("::", StringComparison.Ordinal);
            var t = at < 0 ? null : AccessTools.TypeByName(kv.Key.Substring(0, at));
            string mname = kv.Key.Substring(at + 2);
            if (t == null) { Plugin.Log.LogWarning("нет типа: " + kv.Key); continue; }
            foreach (var m in AccessTools.GetDeclaredMethods(t))
            {
                if (m.Name != mname || m.IsAbstract) continue;
                // Stored before patching because Harmony calls the transpiler during Patch and
                // looks the map up by this method.
                byMethod[m] = kv.Value;
                try { harmony.Patch(m, transpiler: transpiler); Patched++; }
                catch (Exception e) { Plugin.Log.LogError($"код {kv.Key}: {e.Message}"); }
            }
        }
    }

    static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> code, MethodBase original)
    {
        byMethod.TryGetValue(original, out var strings);
        foreach (var ci in code)
        {
            // Only exact ldstr constants are swapped; strings joined or formatted at run time
            // never match.
            if (strings != null && ci.opcode == OpCodes.Ldstr && ci.operand is string s && strings.TryGetValue(s, out var tr))
                ci.operand = tr;
            yield return ci;
        }
    }
}
