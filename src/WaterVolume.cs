using UnityEngine;
using System.Collections.Generic;

public class WaterVolume : MonoBehaviour {

	private List<MoveableObject> _affectedObjects; 
	public float _volumeHeight;
	public Vector3 _flowVector;
	public float _bounceDampening;

    //Draws a line with the waters exact height.
	void OnDrawGizmos(){
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, transform.position + (Vector3.up * _volumeHeight));
		
		Gizmos.color = Color.green;
		Gizmos.DrawLine(transform.position, transform.position + _flowVector);		
	}
	void Start () {
        //Create a list to store the affected objects
		_affectedObjects = new List<MoveableObject>();
        //Adjust the water textures
        Renderer[] children = gameObject.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in children){
            // Texture tiling follows the object's scale, so a 4×2 volume repeats its texture 4×2
            // times instead of stretching it.
            r.material.mainTextureScale = new Vector2(transform.localScale.x, transform.localScale.z);
        }
	}
	
	// Update is called once per frame
	void FixedUpdate () {

        //Iterate through all of the moveable objects in the water
        //and modify their velocities based on their distance from the top.
		foreach(MoveableObject curObject in _affectedObjects){
			float waterSurface = transform.position.y + _volumeHeight;
			// Depth below the surface as a fraction of the volume's own height.
			float distOffWater = (waterSurface - curObject.transform.position.y) / _volumeHeight;	

			if(distOffWater > 0){
				// Upward speed reduces the lift through _bounceDampening, which damps bobbing at
				// the surface.
				curObject.rigidbody.AddForce(-Physics.gravity * (distOffWater - curObject.rigidbody.velocity.y * _bounceDampening) * curObject._bouyancy);
			}

			 // Current acts on everything in the volume, whether or not it is below the surface.
			 curObject.rigidbody.AddForce(_flowVector);
		}
	}

    void OnTriggerEnter(Collider collidee) {
        //Play the splash sound if the object hits the water
        if(collidee.rigidbody.velocity.y <= -1){
            audio.volume = Mathf.Abs(collidee.rigidbody.velocity.y) / 80;
            audio.Play();
        }
        MoveableObject movee = collidee.GetComponent<MoveableObject>();
        if(movee){
            // An object that enters twice without leaving is listed twice and then gets double the
            // force.
            _affectedObjects.Add(movee);
        }
    }

    void OnTriggerExit(Collider collidee){
        MoveableObject movee = collidee.GetComponent<MoveableObject>();
        if(movee){
            if(_affectedObjects.Contains(movee)){
                _affectedObjects.Remove(movee);
            }
        }
    }
}
