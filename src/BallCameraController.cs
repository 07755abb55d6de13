/*
 * Drives a top-down camera that chases a ball, plus the screen fade, skybox and background music
 * tied to levels. Each frame Update runs the music crossfade, then the fade-out or fade-in of
 * _blackFader, then the orbiting outro shot, and then, unless _outsideControl is set, the chase
 * and pinch zoom. FadeOut and FadeIn share _fadeTime, which isFaded reads, and FadeIn also resets
 * the orbit clock. setSkybox picks a skybox from the level number and then starts a crossfade to a
 * track chosen for that level.
 */
using UnityEngine;

public class BallCameraController : MonoBehaviour {

    public Transform _ballTransform;
    public Transform _blackFader;
    public float _cameraHeight;
    public float _chaseSpeed;
    public float _zoomMultiplier;
    public bool _outsideControl;
    public bool _levelTransition;

    // Skyboxes
    public Material _skySkybox;
    public Material _underSkybox;
    public Material _coreSkybox;

    // Music
    public AudioClip _track1;
    public AudioClip _track2;
    public AudioClip _track3;
    public AudioClip _track50;
    public AudioClip _track100;
    
    private float _musicTransition;
    private bool _changingMusic;
    private AudioClip _nextTrack;

    public float _transitionTime;
    private float _lastDistance;

    private bool _fadeIn;
    private bool _fadeOut;
    private float _fadeTime;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if(_changingMusic){
            _musicTransition += Time.deltaTime;
            // Mathf.Lerp clamps its factor, so volume falls linearly from 1 to 0 over one second
            // of _musicTransition before the new clip starts at full volume.
            audio.volume = Mathf.Lerp(1,0, _musicTransition);
            if(_musicTransition >= 1){
                audio.Stop();
                audio.clip = _nextTrack;
                audio.volume = 1;
                audio.Play();
                _changingMusic = false;
            }
            
        }

        if(_fadeOut){
            _fadeTime += Time.deltaTime;
            // _fadeTime doubles as the fader's alpha; it climbs from 0 and stops being driven once
            // it reaches 1.
            _blackFader.renderer.material.color = new Color(1,1,1,_fadeTime);
            if(_fadeTime >= 1){
                _fadeOut = false;
            }
        }

        if(_fadeIn){
            _fadeTime -= Time.deltaTime;
            _blackFader.renderer.material.color = new Color(1,1,1,_fadeTime);

            if(_fadeTime <= 0){
                _fadeIn = false;
            }
        }
        // The orbit clock wraps at 10 seconds, one full turn of setOutroCameraPos; this runs
        // before the _outsideControl check, so the orbit only holds when _outsideControl is also
        // set, otherwise the chase below moves the camera again in the same frame.
        if(_levelTransition){
            _transitionTime += Time.deltaTime;
            if(_transitionTime >= 10){
                _transitionTime = 0;
            }
            setOutroCameraPos(_transitionTime);
        }
        if(_outsideControl){
            return;
        }
        Vector3 wantedPos = _ballTransform.position + (Vector3.up * _cameraHeight );
        // Covers deltaTime × _chaseSpeed of the remaining gap each frame, e.g. with _chaseSpeed 5
        // at 60 fps about 8% per frame, which gives an eased follow.
        this.transform.position = Vector3.Lerp(transform.position,  wantedPos , Time.deltaTime * _chaseSpeed);
        // The camera looks straight down, so world forward serves as the up hint instead of
        // Vector3.up.
        transform.LookAt(_ballTransform.position, Vector3.forward);
        
        //For zooming in and out on the iPhone
        if(Input.touchCount == 2){
            // Positive when the fingers move together: last 200 px and now 180 px gives +20, which
            // raises the camera; spreading the fingers lowers it.
            float deltaDistance = _lastDistance - (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
            // _lastDistance is 0 on the first two-finger frame, so that frame only records the
            // spacing and the height does not jump.
            if(_lastDistance != 0){
                _cameraHeight += deltaDistance * _zoomMultiplier;

                // While pinching, the height may range over 90..310; once the fingers lift, the
                // else branch pulls it back into 100..300, and the chase lerp smooths the
                // resulting move.
                if(_cameraHeight > 310){
                    _cameraHeight = 310;
                }
                else if( _cameraHeight < 90){
                    _cameraHeight = 90;
                }
            }
            _lastDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
        }
        else{
            _lastDistance = 0;
            if(_cameraHeight > 300){
                _cameraHeight = 300;
            }
            else if(_cameraHeight < 100){
                _cameraHeight = 100;
            }
        }
 	}

    public void FadeOut(){
        _fadeOut = true;
        _fadeTime = 0;
    }

    public void FadeIn(){
        _fadeIn = true;
        _fadeTime = 1;
        _transitionTime = 0;
    }

    public void setSkybox(int levelNum){
        // Levels up to 50 get the sky skybox, 51 to 79 the under one, and 80 and above the core
        // one.
        if(levelNum <= 50)
            GetComponent<Skybox>().material = _skySkybox;
        else if(levelNum < 80)
            GetComponent<Skybox>().material = _underSkybox;
        else
            GetComponent<Skybox>().material = _coreSkybox;

        changeTrack(levelNum);
    }

    public bool isFaded(){
        // True whenever any alpha remains, including part way through either fade, not only when
        // the screen is fully black.
        if(_fadeTime > 0){
            return true;
        }
        return false;
    }

    public void stopMusic(){
        audio.Stop();
    }

    private void changeTrack(int levelNum){
        // Levels 50 and 100 get fixed tracks; every other level picks one of three at random,
        // since the integer Random.Range excludes its upper bound 3.
        if(levelNum == 50)
            _nextTrack = _track50;
        else if(levelNum == 100)
            _nextTrack = _track100;
        else{
            int track = Random.Range(0,3);
            switch (track) { 
                case 0: 
                    _nextTrack = _track1;
                    break; 
                case 1: 
                    _nextTrack = _track2;
                    break; 
                case 2: 
                    _nextTrack = _track3;
                    break;
                default: 
                    _nextTrack = _track2;  
                    break; 
            }
        }   

        // Resetting _musicTransition means a call made mid-crossfade restarts the fade from full
        // volume with the newer track.
        _musicTransition = 0;
        _changingMusic = true;
    }

    private void setOutroCameraPos(float time){
        // The camera turns 0.1 of a circle per second; at time 2.5 the angle is π/2, which puts
        // the camera 200 units toward -z of the ball, at the ball's own height.
        float directionInRadians = time * .1f * 2 * Mathf.PI; // full rotation every 10 seconds
        float radius = 200;
        float x = _ballTransform.position.x + radius * Mathf.Cos(directionInRadians);
        float z = _ballTransform.position.z - radius * Mathf.Sin(directionInRadians);
        float y = _ballTransform.position.y;

        transform.position = new Vector3(x, y, z);
        transform.LookAt(_ballTransform, Vector3.up);

    }

}
