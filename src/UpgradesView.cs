/*
 * Closes the panel by scaling it flat on y or x at random, then deactivating it.
 */
using UnityEngine;

public class UpgradesView : MonoBehaviour {

	public void OnBack()
    {
        UIManager2.instance.ScaleAnObject(this.transform, (UnityEngine.Random.Range(0,2)==0) ? new Vector3(1,0,1) : new Vector3(0,1,1), true, 0.5f);
    }
}
