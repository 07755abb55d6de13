/*
 * Keeps game-wide play state in one lazily created object that survives scene loads. A level is
 * loaded additively by build index. Ending a level (beat or lose) clears powerups, destroys the
 * "LevelPieces" object, remembers the light for destruction on the next load, and spawns the
 * EndLevelUI prefab. Only beating saves progress. Pause and unpause stash the ball's velocities
 * and restore them. Progress lives in PlayerPrefs keys "Level{n}Stars", "Level{n}Done" and
 * "LastLevelBeat", which canPlayLevel and the menus read back.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour
{
	//singleton stuff
	public static LevelManager _instance;
	private PauseMenu _pauseUI;
	
	//Gameplay state vars
	private bool _isRunning;
	/// <summary>
	/// The level number doubles as the scene build index that loadLevel loads.
	/// </summary>
	private int _currentLevel;
	/// <summary>
	/// The light of the level just ended, destroyed on the next initilizeLevel.
	/// </summary>
	private GameObject _oldLight;

	//ball variables
	private GameObject _ball;
	private Vector3 _ballVel;
	private Vector3 _ballAngVel;

	//end of level variables
	private int _foundStar;
	private float _targetTime;
	/// <summary>
	/// Best star count for the current level, loaded from PlayerPrefs and raised on a beat.
	/// </summary>
	private int _starsEarned;
	private bool _completed;

	/// <summary>
	/// Creates the manager on first call and marks it DontDestroyOnLoad, so the same instance
	/// persists across scene loads.
	/// </summary>
	public static LevelManager GetInstance(){
		if(_instance==null){
			GameObject obj = new GameObject("LevelManager");
			_instance = (LevelManager)obj.AddComponent(typeof(LevelManager));
			DontDestroyOnLoad(obj);
		}
		return _instance;
	}

	public void initilizeLevel(int level){
		_currentLevel = level;
		StartCoroutine("loadLevel");
		if(_oldLight!=null)
			Destroy(_oldLight);
		_foundStar = 0;
		// Reads the saved best for this level, or 0 if none has been saved.
		_starsEarned = PlayerPrefs.GetInt ("Level"+_currentLevel+"Stars");

		// The pause UI is instantiated only once, and reused on later levels.
		if(_pauseUI==null){
			GameObject p =(GameObject)Instantiate(Resources.Load("Prefabs/PauseUI"));
			_pauseUI = p.GetComponentInChildren<PauseMenu>();
		}
	}

	public void findStar(){
		_foundStar++;
		// The ball is looked up by its clone name once and cached.
		if(_ball==null)
			_ball = GameObject.Find("Ball(Clone)");
		_ball.GetComponent<RigidBall>().collectStar();
	}
	
	public int starsEarnedThisRound(){
		return _foundStar;
	}

	//Used by spawn pad at the end of countdown
	public void startLevel(){
		_isRunning = true;
		_pauseUI.canPause(true);
	}

	public void hidePause(){
		_pauseUI.canPause(false);
	}

	public void showPause(){
		_pauseUI.canPause(true);
	}

	public void beatLevel(){ //call to end level after goal
		_isRunning = false;
		_pauseUI.canPause(false);
		if(_ball==null)
			_ball = GameObject.Find("Ball(Clone)");
		_ball.GetComponent<RigidBall>().clearPowerups();
		// Keeps the best result. For example, a saved best of 2 and a run with 1 star still saves
		// 2.
		if(_foundStar>_starsEarned){
			_starsEarned = _foundStar;
		}
		saveLevelData();
		Destroy(GameObject.Find("LevelPieces"));
		_oldLight = GameObject.Find("Directional light");

		Instantiate(Resources.Load("Prefabs/EndLevelUI"));
	}

	public void loseLevel(){ //call to end level after death
		_isRunning = false;
		_pauseUI.canPause(false);
		if(_ball==null)
			_ball = GameObject.Find("Ball(Clone)");
		_ball.GetComponent<RigidBall>().clearPowerups();
		// Losing also fades the ball camera, and saves nothing.
		BallCameraController ballCam = (BallCameraController)GameObject.Find("Main Camera(Clone)").GetComponent(typeof(BallCameraController));
		ballCam.FadeOut();
		Destroy(GameObject.Find("LevelPieces"));
		_oldLight = GameObject.Find("Directional light");
		
		Instantiate(Resources.Load("Prefabs/EndLevelUI"));
	}

	public void restartMidLevel(){
		if(_ball==null)
			_ball = GameObject.Find("Ball(Clone)");
		_ball.GetComponent<RigidBall>().clearPowerups();
		Destroy(GameObject.Find("LevelPieces"));
		_oldLight = GameObject.Find("Directional light");
		initilizeLevel(_currentLevel);
	}
	
	public void nextLevel(){
		// Scene indices run from 0 to levelCount-1. With 10 scenes, level 9 is the last, so
		// nextLevel from 9 only logs the error.
		if(Application.levelCount>_currentLevel+1){
			initilizeLevel(_currentLevel+1);
		}else{
			Debug.LogError("LEVEL NOT IN BUILD SETTINGS");
		}
	}

	public void restartLevel(){
		initilizeLevel(_currentLevel);
	}

	public void pause(){
		if(_ball==null)
			_ball = GameObject.Find("Ball(Clone)");
		// Velocities are stashed and zeroed, so unPause can restore them.
		_ballVel = _ball.rigidbody.velocity;
		_ball.rigidbody.velocity = Vector3.zero;
		_ballAngVel = _ball.rigidbody.angularVelocity;
		_ball.rigidbody.angularVelocity = Vector3.zero;
		_ball.GetComponent<RigidBall>()._canMove = false;
		_isRunning = false;
	}
	
	public void unPause(){
		// Uses the ball cached by pause, so pause must come first.
		_ball.rigidbody.velocity = _ballVel;
		_ball.rigidbody.angularVelocity = _ballAngVel;
		_ball.GetComponent<RigidBall>()._canMove = true;
		_isRunning = true;
	}

	//Calculations

	public bool canPlayLevel(int level){
		// On the Windows player any built level is playable.
		if(Application.platform == RuntimePlatform.WindowsPlayer){
			return Application.levelCount>level ? true:false;
		}else{
			// Elsewhere, level 1 is always open. Level 5, for example, needs "Level4Done" above 0
			// and at least 6 built scenes.
			if((Application.levelCount>level &&
			   PlayerPrefs.GetInt("Level"+((level-1)).ToString()+"Done", 0)>0)
			   ||level==1)
				return true;
			return false;
		}
	}

	public int getCurrentLevel(){
		return _currentLevel;
	}

	public bool isPaused(){
		// True whenever not running, including before the spawn countdown ends and after a level
		// ends.
		return !_isRunning;
	}

	void Update(){
		// Escape during play returns to scene 0.
		if(_isRunning && Input.GetKeyDown(KeyCode.Escape) ){
			_isRunning = false;
			Application.LoadLevel(0);
		}
	}

	private void saveLevelData(){
		//save star
		PlayerPrefs.SetInt("Level" + _currentLevel + "Stars", _starsEarned);
		//save that level is done
		PlayerPrefs.SetInt("Level" + _currentLevel + "Done", 1);
		//save last level beat - for continue button
		PlayerPrefs.SetInt("LastLevelBeat",_currentLevel);
	}
	
	//Utility
	IEnumerator loadLevel(){
		// Additive, so this manager and any objects still alive stay loaded alongside the level.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(_currentLevel);
		yield return async;
		Debug.Log("Loading complete");

		if(!Application.isEditor){ //don't do spawn animation in editor
			SpawnPoint spawnPad = GameObject.Find("LevelPieces").transform.FindChild("SpawnPoint").GetComponent<SpawnPoint>();
			spawnPad.StartSpawnSequence();
		}
	}
}
