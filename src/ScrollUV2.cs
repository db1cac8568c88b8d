/*
 * Scrolls the renderer's main texture by setting its offset each frame to elapsed time multiplied
 * by uvSpeed.
 */
using UnityEngine;

public class ScrollUV2 : MonoBehaviour {
	public Vector2 uvSpeed;

	private Renderer thisRnd;

	void Start(){
		thisRnd = renderer;
	}


	void Update(){
		thisRnd.material.SetTextureOffset("_MainTex",new Vector2(Time.time*uvSpeed.x,
		                                                         Time.time*uvSpeed.y));
	}
}
