using UnityEngine;

/// <summary>
/// Base of the ladder behaviours: the same setup-prefab loading and skip handling as BaseSnake.
/// </summary>
public abstract class BaseLadder : BaseSnake {
}
