using UnityEngine;

public class Initializer : MonoBehaviour {

	public GameObject UIRoot;
	// Use this for initialization
	void Start () 
	{
		// Find matches by name, so only one interface root is created even when several scenes
		// contain an Initializer.
		if(!GameObject.Find("UIRoot"))
		{
			GameObject g = Instantiate(this.UIRoot) as GameObject;
			// Renaming drops the "(Clone)" suffix Unity adds, which lets the Find above match this
			// object next time.
			g.name = "UIRoot";
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
