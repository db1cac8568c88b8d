/// <summary>
/// A menu screen that animates itself open and closed over the given time in seconds.
/// </summary>
public interface IScreenTransition {
	void OpenThisScreen(float animationTime);
	void CloseThisScreen(float animationTime);
}
