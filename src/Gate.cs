/*
 * Moves an object between an up (original) position and a down position offset by the three
 * _amountToMove values, in response to switch events. onSwitchOn and onSwitchOff set the _up
 * target according to _onIsUp, play the sound, and call updateTimer before Update eases toward the
 * target. updateTimer either mirrors the timer to reverse a move in progress or, when the gate is
 * at rest, rebuilds both endpoints around the current position.
 */
using UnityEngine;

public class Gate : Switchable {
	
	public float _timeToMove = 1.0f;
    public float _amountToMoveDown;
    public float _amountToMoveX;
    public float _amountToMoveZ;
    public bool _up;
    public bool _onIsUp;

    private Vector3 _originalPosition;
    private Vector3 _downPosition;
    private float _moveTime;
    private bool _moving;

	// Use this for initialization
	void Start () {
        _originalPosition = transform.position;
        // The down offsets move along -y, -x (left) and +z (forward); the rebuild below for a gate
        // heading up subtracts the same three offsets.
        _downPosition = transform.position + (Vector3.down * _amountToMoveDown);
        _downPosition = _downPosition + (Vector3.left * _amountToMoveX);
        _downPosition = _downPosition + (Vector3.forward * _amountToMoveZ);

        // _up is the starting state set in the inspector; a gate that starts down is placed there
        // at once.
        if(!_up){
            transform.position = _downPosition;
        }

	}
	
	// Update is called once per frame
	void Update () {
        if(!_moving){
            return;
        }

        if(_moveTime >= _timeToMove){
            _moving = false;
            // The sound stops on the frame after the move reaches its end, when this check first
            // sees a full timer.
            audio.Stop();
        }

        _moveTime = Mathf.Min(_moveTime + Time.deltaTime, _timeToMove);
        float percentFromStart = (-.5f) * Mathf.Cos(_moveTime / _timeToMove * Mathf.PI) + .5f;

        // _up is the target, so moving up lerps from the down position toward the original one.
        if(_up){      
            transform.position = Vector3.Lerp(_downPosition, _originalPosition, percentFromStart);
        }
        else{
            transform.position = Vector3.Lerp(_originalPosition, _downPosition, percentFromStart);    
        }
	}

    public override void onSwitchOn() {
        if(_onIsUp && !_up){   
            // _up is flipped before updateTimer runs, so its branches see the new target.
            audio.Play();
            _up = true;
            updateTimer();
            _moving = true;
        }
        else if(!_onIsUp && _up){
            audio.Play();
            _up = false;
            updateTimer();
            _moving = true;
        }
    }

    public override void onSwitchOff() {
        if(_onIsUp && _up){
            audio.Play();
            _up = false;
            updateTimer();
            _moving = true;
        }
        else if(!_onIsUp && !_up){
            audio.Play();
            _up = true;
            updateTimer();
            _moving = true;
        }
    }

    private void updateTimer(){
        //In the middle of movement, reverse directions smoothly
        if(_moving){
            // The cosine ease is symmetric, so mirroring the time keeps the position: with
            // _timeToMove 1, a gate at 0.3 s is 0.206 of the way up; reversed to 0.7 s heading
            // down, it is 0.794 of the way down, which is the same spot.
            _moveTime = _timeToMove - _moveTime;
        }
        //Move has finished, set the new positions so that when I move in any direction
        //I don't snap to a new location
        else{
            //Up and the current position isn't the same as the up position
            if(roundVector(transform.position) != roundVector(_originalPosition) && !_up){
                _originalPosition = transform.position;
                _downPosition = transform.position + (Vector3.down * _amountToMoveDown);
                _downPosition = _downPosition + (Vector3.left * _amountToMoveX);
                _downPosition = _downPosition + (Vector3.forward * _amountToMoveZ);
            }
            //Down and the current position isn't the same as down
            else if(roundVector(transform.position) != roundVector(_downPosition) && _up){
                // A gate heading up from somewhere other than its down end makes the current spot
                // the down end and rebuilds the up end by reversing the offsets.
                _downPosition = transform.position;
                _originalPosition = _downPosition - (Vector3.down * _amountToMoveDown);
                _originalPosition = _originalPosition - (Vector3.left * _amountToMoveX);
                _originalPosition = _originalPosition - (Vector3.forward * _amountToMoveZ);
            }
            _moveTime = 0;
        }
    }

    private Vector3 roundVector(Vector3 vectorToRound){
        float x = Mathf.Round(vectorToRound.x);
        float y = Mathf.Round(vectorToRound.y);
        float z = Mathf.Round(vectorToRound.z);
        return new Vector3(x,y,z);
    }

}
