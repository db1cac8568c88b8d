/// <summary>
/// A die's shape; the value order matches DiceSelection.dicePrefabs (0 regular, 1 octagonal,
/// 2 triangular).
/// </summary>
public enum DiceType {
	regularDice,
	Octagonal,
	TriangularDice
}
