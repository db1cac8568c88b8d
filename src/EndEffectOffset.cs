/*
 * Scrolls a material's main texture offset by speed each frame. It moves diagonally when isDoY is
 * set; otherwise it moves along x only, with y held at 0.
 */
using UnityEngine;

public class EndEffectOffset : MonoBehaviour {
	
	public Material thisMaterial;
	public float speed = 0.01f;
	public bool isDoY = true;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// Only the y offset is checked, so the wrap back to zero happens in diagonal mode. At
		// speed 0.01 that is every 100 frames.
		if(thisMaterial.mainTextureOffset.y >= 1)
		{
			thisMaterial.mainTextureOffset = new Vector2(0,0);
		}
		else if(isDoY == true)
		{
			thisMaterial.mainTextureOffset = new Vector2(thisMaterial.mainTextureOffset.x + speed, thisMaterial.mainTextureOffset.y + speed);
		}
		else
		{
			thisMaterial.mainTextureOffset = new Vector2(thisMaterial.mainTextureOffset.x + speed, 0);
		}
	}
}
