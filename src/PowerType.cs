/// <summary>
/// Every power of the game, in the order ChestManager lists its power behaviours; the powers that
/// its table does not hold come last.
/// </summary>
public enum PowerType {
	DirectJump,
	Zzzzz,
	DiceMultiplier,
	Shield,
	SwapPosition,
	AllLadders,
	AllSnakes,
	DiceAddition,
	DiceSubtractor,
	JumpForward,
	JumpBackward,
	LadderMagnet,
	ClimbNextLadder,
	Helicopter,
	WingsPower,
	Crazy6,
	RowPlus,
	RowMinus,
	TwoDice,
	TwoTurn,
	ReversePlay,
	ReverseSnake,
	PlaySix,
	AvoidNextLadder,
	AvoidNextChest,
	TileReverse
}
