/// <summary>
/// A power handed out by a magical chest: ChestManager adds the behaviour as a component, calls
/// Execute, and Dispose before the next power replaces it.
/// </summary>
public interface IPower {
	void Execute();
	void Dispose();
}
