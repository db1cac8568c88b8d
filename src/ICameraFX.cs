/// <summary>
/// A camera effect (GameWinFX).
/// </summary>
public interface ICameraFX {
}
