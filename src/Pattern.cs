using System.Collections.Generic;

/// <summary>
/// A board layout, read with JsonFx from one of SandLGenration.patternJsons. Both maps are keyed
/// "0", "1", ... so that SandLGenration can append switched pieces after the last key.
/// snakData values are { mouth, tail } and laderData values are { foot, top }, as 1-based board
/// squares; 0 is never a square.
/// </summary>
public class Pattern
{
    public Dictionary<string, int[]> snakData;
    public Dictionary<string, int[]> laderData;
}
