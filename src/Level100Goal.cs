/*
 * When the player's ball enters this trigger, its movement is switched off and LevelManager is
 * asked to hide pause. Update then plays a timed ending. The camera height eases toward
 * _cameraTargetHeight. At two seconds of accumulated time the camera fades out and the ball is
 * stopped. At four seconds the music stops, the level is marked beaten and the credits movie plays
 * full screen.
 */
using UnityEngine;

public class Level100Goal : MonoBehaviour {

	private bool _triggered = false;

	private Rigidbody _player;

	private BallCameraController _ballCamera;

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
			_falling = true;
			LevelManager.GetInstance().hidePause();

		}
	}

	// Update is called once per frame
	void Update () {
		if(_triggered)
		{
			if(_falling)
			{
				_fallTime += Time.deltaTime;
				// Using Time.deltaTime as the lerp factor closes a frame-scaled fraction of the
				// remaining gap each frame, so the height approaches the target with no fixed
				// arrival time.
				_ballCamera._cameraHeight = Mathf.Lerp(_ballCamera._cameraHeight,_cameraTargetHeight,Time.deltaTime);
			}

			if(_fallTime >= 2 && !_fading)
			{
				_ballCamera.FadeOut();
				_fading = true;
				_player.velocity = Vector3.zero;
				_player.angularVelocity = Vector3.zero;
			}
			
			if(_fallTime >= 4)
			{
				_ballCamera._outsideControl = true;
				_ballCamera.stopMusic();
				// Clearing _triggered stops the four-second branch from firing again on later
				// frames.
				_triggered = false;
				LevelManager.GetInstance().beatLevel();
				Handheld.PlayFullScreenMovie("CoreCredits.mp4",Color.black,FullScreenMovieControlMode.Hidden);
			}
		}
	}
}
