/*
 * When the player's ball enters, its movement is switched off and the goal then pulls it in each
 * frame. If the ball gets 23 units or more away, deTrigger hands control back. Within
 * _fallThreshold the fall starts: the ball shrinks, the camera moves above the goal, and the
 * camera fades out and later back in while LevelManager records the level as beaten.
 */
using UnityEngine;

public class LevelGoal : MonoBehaviour {

	private bool _triggered = false;
	
	private Rigidbody _player;
	
	private BallCameraController _ballCamera;

	public float _fallThreshold;

	public float _cameraTargetHeight;

	private float _fallTime;

	private bool _fading = false;

	private bool _falling = false;



	public void OnTriggerEnter(Collider collidee)
	{
		if(collidee.tag.Equals("Player"))
		{
			Debug.Log ("GOAL");
			collidee.gameObject.GetComponent<RigidBall>()._canMove = false;
			_triggered = true;
			_player = collidee.rigidbody;
			_ballCamera = GameObject.Find("Main Camera(Clone)").GetComponent<BallCameraController>();
			LevelManager.GetInstance().hidePause();
			
		}
	}

	/// <summary>
	/// Undoes what OnTriggerEnter set, so the goal can be triggered again.
	/// </summary>
	private void deTrigger() 
	{
		_player.gameObject.GetComponent<RigidBall>()._canMove = true;
		_triggered = false;
		LevelManager.GetInstance().showPause();
	}

	void Update () {
		if(_triggered)
		{
			Vector3 _slideDirection = this.transform.position-_player.transform.position;
			// The force is the offset to the goal minus the current velocity, so it steers while
			// damping. With the goal 6 units ahead and the ball already moving 6 units per second
			// toward it, the force is zero.
			_player.AddForce(_slideDirection - _player.velocity);

			if(_slideDirection.magnitude >= 23)
			{
				deTrigger();
			}


			if(_slideDirection.magnitude <= _fallThreshold)
			{
				_falling = true;
				_ballCamera._outsideControl = true;
				_player.velocity = Vector3.zero;
			}

			if(_falling)
			{
				// _fallTime grows by 0.1 per second, so the fade at 0.05 comes after 0.5 s and the
				// finish at 0.15 after 1.5 s.
				_fallTime += Time.deltaTime*.1f;
				// The lerp factor keeps growing and is applied to the current value, so the shrink
				// and the camera move both speed up over the fall.
				_player.transform.localScale = Vector3.Lerp(_player.transform.localScale,Vector3.zero,_fallTime);
				_ballCamera.transform.position = Vector3.Lerp(_ballCamera.transform.position,this.transform.position + Vector3.up*_cameraTargetHeight,_fallTime);
			}

			if(_fallTime >= .05 && !_fading)
			{
				_ballCamera.FadeOut();
				_fading = true;
			}

			if(_fallTime >= .15)
			{
				// The scale is restored because the same ball object is reused in the next level.
				_player.transform.localScale = new Vector3(1,1,1);
				_ballCamera.FadeIn();
				_ballCamera._levelTransition = true;
				_triggered = false;
				LevelManager.GetInstance().beatLevel();
			}
		}
	}
}
