/// <summary>
/// A ladder behaviour: LadderController adds it as a component, initialises it with its template
/// (or null), then ClimbLadder plays the climb for the current player; Destroy tears it down.
/// </summary>
public interface ILadder {
	void InitializeLadder(object param);
	void ClimbLadder();
	void Destroy();
}
