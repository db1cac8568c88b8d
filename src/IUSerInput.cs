using UnityEngine;

/// <summary>
/// The showcase camera's input: touch (MobileInputModule) or mouse (EditorInputModule).
/// </summary>
public interface IUSerInput {
	bool UserInteraction();
	bool IsPinching();
	Vector3 GetSlideDirection();
	float GetPinchFactor();
	Vector3 GetTargetZoomPosition();
}
