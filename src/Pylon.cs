/*
 * The pylon is a Switchable. Its first onSwitchOn freezes the ball, takes over the camera and runs
 * a five-state camera sequence in Update: pan to the pylon, raise it, pan to the temple, light it
 * and pan back to the ball. After that sequence has finished, later switch-ons turn everything on
 * at once. onSwitchOff stops both particle systems, and the model colour eases back to black.
 */
using UnityEngine;

public class Pylon : Switchable {

	/// <summary>
	/// States advance by _state++, so the order declared here is the order they play in.
	/// </summary>
	enum scriptState
	{
		PAN_TO_PYLON,
		PAN_UP_PYLON,
		PAN_TO_TEMPLE,
		LIGHT_TEMPLE,
		PAN_TO_BALL
	};

	public ParticleSystem _pylonParticle;
	
	public ParticleSystem _TempleParticle;

	public Transform _TempleTip;

	//BALL PREFAB
	public GameObject _ballPrefab;

	public Color _onColor;

	/// <summary>
	/// Static, so one value is shared by every pylon; when true, the temple shot lasts longer and
	/// the camera shakes.
	/// </summary>
	public static bool FINAL_PYLON = false;

	private bool _scriptedSequence;

	private float _scriptTime;

	public bool _on = false;

	/// <summary>
	/// Drives the model colour. _on is set only once the temple particles start.
	/// </summary>
	private bool _switchedOn = false;
	
	/// <summary>
	/// Stays true until the sequence completes. It gates Update's sequence and chooses between the
	/// scripted and direct paths in onSwitchOn.
	/// </summary>
	private bool _firstSwitch = true;
	
	/// <summary>
	/// Starts at the enum default, PAN_TO_PYLON.
	/// </summary>
	private scriptState _state;

	private Renderer _renderer;
	
	private Animation _animation;

	private RigidBall _ball;

	private BallCameraController _ballCamera;

	private Vector3 _originalCameraPosition;
	
	void Start () {
		_renderer = this.transform.FindChild ("model").GetComponentInChildren<Renderer>();
		_animation = this.transform.FindChild ("model").GetComponent<Animation>();
	}
	
	void Update () {
		if(!_switchedOn)
		{
			_renderer.material.SetColor("_AlphaColor",Color.Lerp (_renderer.material.GetColor("_AlphaColor"),Color.black,Time.deltaTime));
		}
		else
		{
			_renderer.material.SetColor("_AlphaColor",Color.Lerp (_renderer.material.GetColor("_AlphaColor"),_onColor,Time.deltaTime));
		}

		if(_scriptedSequence && _firstSwitch)
		{
			_scriptTime += Time.deltaTime;
			switch(_state)
			{
			case scriptState.PAN_TO_PYLON:

				// The factor _scriptTime*.5 reaches 1 at 2 s, the same moment this state ends, so
				// both lerps arrive exactly.
				_ballCamera.transform.LookAt(Vector3.Lerp(_ball.transform.position,this.transform.position ,_scriptTime*.5f),Vector3.forward);

				_ballCamera.transform.position = Vector3.Lerp(_originalCameraPosition,this.transform.position + Vector3.up*100 + Vector3.back*50,_scriptTime*.5f);

				// Each transition resets _scriptTime, so every state times itself from zero.
				if(_scriptTime >= 2f)
				{
					_state++;
					_scriptTime = 0;
					_switchedOn = true;
					_animation["PylonRise"].speed = 1;
					_animation.Play();
				}
			break;
			
			case scriptState.PAN_UP_PYLON:

				// The lerp factor is (_scriptTime - .1)*.25, which stays clamped at the start for
				// 0.1 s and reaches the end at 4.1 s, as the state moves on.
				_ballCamera.transform.position = Vector3.Lerp(this.transform.position + Vector3.up*100 + Vector3.back*50,this.transform.position + Vector3.up*150 + Vector3.back*50,(_scriptTime - .1f)*.25f);
				
				if(_scriptTime >= 4.1f)
				{
					_state++;
					_scriptTime = 0;
					_pylonParticle.Play();
				}
				
			break;
			
			case scriptState.PAN_TO_TEMPLE:
				
				// The factor _scriptTime reaches 1 at 1 s, matching the switch below.
				_ballCamera.transform.position = Vector3.Lerp(this.transform.position + Vector3.up*150 + Vector3.back*50,_TempleTip.position + Vector3.up*200 + Vector3.back*100,_scriptTime);
				
				if(_scriptTime >= 1)
				{
					_state++;
					_scriptTime = 0;
					_on = true;
					_TempleParticle.Play();
				}
				
			break;

			case scriptState.LIGHT_TEMPLE:
				if(FINAL_PYLON)
				{
					// Adds a random 0–1 offset on x and z to the look target each frame, shaking
					// the view for 4 s. A normal pylon just holds for 2 s.
					_ballCamera.transform.LookAt(_TempleTip.position + new Vector3(Random.Range (0.0f,1.0f),0,Random.Range(0.0f,1.0f)),Vector3.forward);
					
					if(_scriptTime >= 4)
					{
						_state++;
						_scriptTime = 0;
					}
				}
				else
				{
					if(_scriptTime >= 2)
					{
						_state++;
						_scriptTime = 0;
					}
				}
			break;
				
				case scriptState.PAN_TO_BALL:

				
				// The end point follows the ball's current position and the camera's normal
				// height, so control can pass back without a jump.
				_ballCamera.transform.position = Vector3.Lerp(_TempleTip.position + Vector3.up*200 + Vector3.back*100,_ball.transform.position + Vector3.up*_ballCamera._cameraHeight,_scriptTime);
				
				_ballCamera.transform.LookAt(Vector3.Lerp(_TempleTip.position,_ball.transform.position,_scriptTime),Vector3.forward);


				if(_scriptTime >= 1)
				{
					endScriptedSequence();
					// Setting this false stops the sequence from rerunning and sends later
					// switch-ons down the direct path.
					_firstSwitch = false;
				}
			break;
			}


		}
	}

	public override void onSwitchOn()
	{
		// The ball is found by prefab name plus "(Clone)", the name Unity gives an instantiated
		// copy, as SpawnPoint creates it.
		GameObject _ballObject = GameObject.Find(_ballPrefab.name + "(Clone)");
		_ball = _ballObject.GetComponent<RigidBall>();

		Camera _camera = Camera.main;
		_ballCamera = _camera.GetComponent<BallCameraController>();
		// This becomes the start point of the first pan.
		_originalCameraPosition = _ballCamera.transform.position;

		_scriptedSequence = true;

		if(!_firstSwitch)
		{
			_on = true;
			_switchedOn = true;
			_animation["PylonRise"].speed = 1;
			_animation.Play();
			_pylonParticle.Play();
			_TempleParticle.Play();
		}
		else
		{
			initScriptedSequence();
		}
	}
	
	public override void onSwitchOff()
	{
		_pylonParticle.Stop();
		_TempleParticle.Stop();
		_on = false;
		_switchedOn = false;
	}

	/// <summary>
	/// Freezes the ball and flags the camera as under outside control while this script moves it.
	/// </summary>
	private void initScriptedSequence()
	{
		_ball._canMove = false;
		_ball.rigidbody.velocity = Vector3.zero;
		_ball.rigidbody.angularVelocity = Vector3.zero;
		_ballCamera._outsideControl = true;
	}

	/// <summary>
	/// Zeroing the velocities again means the ball resumes from rest.
	/// </summary>
	private void endScriptedSequence()
	{
		_ball._canMove = true;
		_ball.rigidbody.velocity = Vector3.zero;
		_ball.rigidbody.angularVelocity = Vector3.zero;
		_ballCamera._outsideControl = false;
	}
}
