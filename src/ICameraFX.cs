/// <summary>
/// A camera effect (GameWinFX): Initialize sets it up, Execute plays it, Destruct removes it.
/// </summary>
public interface ICameraFX {
	void Initialize();
	void Execute();
	void Destruct();
}
