/// <summary>
/// The special snake behaviours of SnakeController.SetSpecificSnakeBehaviour, in its switch order.
/// </summary>
public enum SnakeEffects {
	Teleportal,
	Destruct,
	DarkSpell,
	MeteorShower
}
