/*
 * StartSpawnSequence reuses the ball and camera clones if they exist, otherwise it instantiates
 * them. It puts the ball above this point and takes control from both ball and camera. Update then
 * spirals the camera in over four seconds, after which it releases control and calls
 * LevelManager.startLevel. In the editor, Start begins the sequence itself.
 */
using UnityEngine;



public class SpawnPoint : MonoBehaviour {

	public GameObject _ballPrefab;
	
	public GameObject _cameraPrefab;

	public float _spawnHeight;

	public float _spiralRadius;

	private RigidBall _gameBall;

	private BallCameraController _ballCamera;

	private bool _initilized = false;

	private float _scriptTime;

	private float _angleOffset;
	
	private float _initialAngleOffset;

	private bool _loaded = false;

	public void StartSpawnSequence()
	{
		bool _new = false;
		GameObject _ball = GameObject.Find(_ballPrefab.name + "(Clone)");
		if(_ball == null)
		{
			_ball = (GameObject)Instantiate(_ballPrefab,transform.position + Vector3.up*_spawnHeight,Quaternion.identity);
			_new = true;
		}

		GameObject _camera = GameObject.Find(_cameraPrefab.name + "(Clone)");
		if(_camera == null)
		{
			_camera = (GameObject)Instantiate(_cameraPrefab,transform.position + Vector3.up*_spawnHeight,Quaternion.identity);
			_new = true;
		}
		
		_gameBall = _ball.GetComponent<RigidBall>();
		
		_ballCamera = _camera.GetComponent<BallCameraController>();

		if(_new)
		{
			// The camera is linked to the ball only when either one is newly created; reused
			// objects keep their existing link.
			_ballCamera._ballTransform = _ball.transform;
		}

		_ball.transform.position = this.transform.position + Vector3.up*_spawnHeight;
		_ball.GetComponent<Rigidbody>().velocity = Vector3.zero;

		setCameraPos(0);
		
		_ballCamera._outsideControl = true;
		_ballCamera._levelTransition = false;
		_gameBall._canMove = false;

		// The spiral's starting angle is _transitionTime*0.2π; a transition time of 5 gives π,
		// half a turn. Update lerps it to zero over the four seconds.
		_angleOffset = _ballCamera._transitionTime*.1f*2*Mathf.PI;
		_initialAngleOffset = _angleOffset;
		
		if(_ballCamera.isFaded())
		{
			_ballCamera.FadeIn();
		}

		_ballCamera.setSkybox(LevelManager.GetInstance().getCurrentLevel());

		_loaded = true;

	}

	void Start () {
		if(Application.isEditor)
		{
			StartSpawnSequence();
		}
	}
	
	void Update () {
		if(!_initilized && _loaded)
		{
			_scriptTime += Time.deltaTime;
			_angleOffset = Mathf.Lerp(_initialAngleOffset,0,_scriptTime*.25f);
			
			setCameraPos(_scriptTime);

			if(_scriptTime >= 4)
			{
				// Setting this flag stops Update from rerunning the sequence.
				_initilized = true;
				_ballCamera._outsideControl = false;
				_gameBall._canMove = true;
				LevelManager.GetInstance().startLevel();
			}
		}
	}

	private void setCameraPos(float time)
	{
		// _cosVal eases from 0 at time 0 to 1 at time 4, so the angle sweeps 2.5π, one and a
		// quarter turns, plus the offset. At time 2 the value is 0.5.
		float _cosVal = -.5f*Mathf.Cos(time*(.25f)*(Mathf.PI)) + .5f;
		float _ang = _cosVal*2.5f*Mathf.PI + _angleOffset;
		
		// The radius shrinks linearly to zero at time 4 while the height rises to _cameraHeight.
		// At time 2 both are half.
		float x = _spiralRadius - time*.25f*_spiralRadius;
		float _desiredX = _gameBall.transform.position.x + x*Mathf.Cos (_ang);
		float _desiredZ = _gameBall.transform.position.z - x*Mathf.Sin(_ang);
		float _desiredY = _gameBall.transform.position.y + _ballCamera._cameraHeight*(time*.25f);
		
		_ballCamera.transform.position = new Vector3(_desiredX,_desiredY,_desiredZ);

		// Near the end the camera sits almost straight above the ball, where Vector3.up would lie
		// along the view direction, so Vector3.forward is used as the up hint instead.
		if(time < 3.9f)
		{
			_ballCamera.transform.LookAt(_gameBall.transform,Vector3.up);
		}
		else
		{
			_ballCamera.transform.LookAt(_gameBall.transform,Vector3.forward);
		}
	}
}
