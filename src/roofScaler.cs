/*
 * Tiles the texture of every child renderer by the object's x and z scale, so a roof scaled 4 by 2
 * repeats its texture 4 times by 2.
 */
using UnityEngine;

public class roofScaler : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Renderer[] children = gameObject.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in children){
            r.material.mainTextureScale = new Vector2(transform.localScale.x, transform.localScale.z);
        }
	}
}
