/// <summary>
/// A menu screen that animates itself open over the given time in seconds.
/// </summary>
public interface IScreenTransition {
	void OpenThisScreen(float animationTime);
}
