/// <summary>
/// The game's own seeded random numbers: SetSeed restarts the sequence, so the same seed gives
/// the same chest places and draws on every run and on every peer. Range works as Unity's
/// integer Random.Range: the upper bound is excluded, equal bounds give min, and when min is above
/// max the result lies in (max, min].
/// </summary>
public static class SNLRandom {

	static System.Random random = new System.Random();

	public static void SetSeed(int seed) {
		random = new System.Random(seed);
	}

	public static int Range(int min, int max) {
		if (min == max) {
			return min;
		}
		if (min < max) {
			return random.Next(min, max);
		}
		return min - random.Next(0, min - max);
	}
}
