/// <summary>
/// A snake behaviour: SnakeController adds it as a component, initialises it with its template (or
/// null), then GrabPlayer plays the snake for the current player; Destroy tears it down.
/// </summary>
public interface ISnake {
	void InitializeSnake(object param);
	void GrabPlayer();
	void Destroy();
}
