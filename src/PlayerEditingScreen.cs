using UnityEngine;

using System.Collections;

public class PlayerEditingScreen : MonoBehaviour,IScreenTransition
{

	/// <summary>
	/// Both transition methods are empty, so this screen opens and closes without animation.
	/// </summary>
	public void OpenThisScreen(float animationTime)
	{
		
	}
	public void CloseThisScreen(float animationTime)
	{
		
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	IEnumerator OpenPlayerEditingScreenAnimation(float animationTime)
	{
		yield return 0;
	}
}
