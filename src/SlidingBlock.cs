/*
 * Each frame pushes the block's rigidbody on the horizontal plane. By default, device tilt x and
 * y, scaled by _accelerometerMultiplier, become force x and z. In the editor or the Windows
 * player, the mouse's offset from screen centre replaces the tilt.
 */
using UnityEngine;

public class SlidingBlock : MoveableObject {

	private Rigidbody _rigidBody;
	public float _accelerometerMultiplier = 300.0f;
	public float _mouseMultiplier = 50.0f;
	
	// Use this for initialization
	void Start () {
		_rigidBody = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
		float _ballForceX = Input.acceleration.x*_accelerometerMultiplier;
		float _ballForceZ = Input.acceleration.y*_accelerometerMultiplier;

		if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			float _halfWidth = Screen.width*.5f;
			float _halfHeight = Screen.height*.5f;
			// The offset is normalised to -1..1. For example, the mouse at the right edge gives
			// (width - width/2)/(width/2) = 1, times the default 50, for a force of 50.
			_ballForceX = (Input.mousePosition.x - _halfWidth)/_halfWidth;
			_ballForceZ = (Input.mousePosition.y - _halfHeight)/_halfHeight;

			_ballForceX *= _mouseMultiplier;
			_ballForceZ *= _mouseMultiplier;
		}
		
		Vector3 _ballForce = new Vector3(_ballForceX,
		                                 0,
		                                 _ballForceZ);

		_rigidBody.AddForce(_ballForce);
	}

}
