/*
 * When the player's ball enters, it is frozen in place and pause is hidden. Update then runs a
 * four-second ending. The camera height and the goal material's "_AlphaColor" both ease toward
 * their targets. The camera fades out at two seconds, and at four seconds the camera is handed to
 * outside control and LevelManager records the level as beaten.
 */
using UnityEngine;

public class Level50Goal : MonoBehaviour {

	private bool _triggered = false;
	
	private Rigidbody _player;
	
	private BallCameraController _ballCamera;
	
	public float _cameraTargetHeight;
	
	private float _fallTime;
	
	private bool _fading = false;
	
	private bool _falling = false;

	public Renderer _goalRenderer;

	public Color _glowColor;
	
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
			_player.velocity = Vector3.zero;
			_player.angularVelocity = Vector3.zero;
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
				_ballCamera._cameraHeight = Mathf.Lerp(_ballCamera._cameraHeight,_cameraTargetHeight,Time.deltaTime);
				// The colour is read back from the material each frame, so the lerp closes part of
				// the remaining gap rather than following a fixed curve.
				_goalRenderer.material.SetColor("_AlphaColor",Color.Lerp (_goalRenderer.material.GetColor("_AlphaColor"),_glowColor,Time.deltaTime));
			}
			
			if(_fallTime >= 2 && !_fading)
			{
				_ballCamera.FadeOut();
				_fading = true;
			}
			
			// _triggered is cleared in this branch, so beatLevel is called once.
			if(_fallTime >= 4)
			{
				_ballCamera._outsideControl = true;
				_triggered = false;
				LevelManager.GetInstance().beatLevel();
			}
		}
	}
}
