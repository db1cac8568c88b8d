/// <summary>
/// An entry of ChestManager's power probability table, set in the inspector. No file reads a
/// member of it.
/// </summary>
[System.Serializable]
public class PowerProbability {
}
