/// <summary>
/// A piece's character (PlayerMovements.characterType, set on each character prefab); picks its
/// walk, snake and ladder behaviours. Ordered as SnakeController and LadderController switch on it.
/// </summary>
public enum CharacterType {
	SkeletonKing,
	Fatman,
	Normal,
	SlimGirl,
	BoyCharacter,
	Monk,
	Ninja,
	WarriorGirl,
	Pirate,
	NinjaGirl
}
