using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

/// <summary>
/// The board layouts that the gameplay scene gives SandLGenration.patternJsons. They ship as
/// Data/BoardPatterns.json beside the game: a JSON array of Pattern objects. Each one is handed
/// on as its own JSON string, the form SandLGenration parses.
/// </summary>
public static class BoardLayouts
{
    public const string FileName = "Data/BoardPatterns.json";

    /// <summary>
    /// Reads the layouts from the file beside the game's assembly.
    /// </summary>
    public static List<string> LoadPatternJsons()
    {
        return LoadPatternJsons(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName));
    }

    public static List<string> LoadPatternJsons(string path)
    {
        List<string> patternJsons = new List<string>();
        foreach (JToken pattern in JArray.Parse(File.ReadAllText(path)))
        {
            patternJsons.Add(pattern.ToString(Newtonsoft.Json.Formatting.None));
        }
        return patternJsons;
    }
}
