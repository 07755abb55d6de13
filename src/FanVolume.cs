/*
 * Pushes the player along the fan blades' right axis while the player is inside the trigger and
 * the fan is on, and spins the blades while the fan is on. Switch events set _on, with _onIsOn
 * choosing whether switching on starts or stops the fan.
 */
using UnityEngine;

public class FanVolume : Switchable {

    private Rigidbody _player;
    private bool _playerInVolume;
    public Transform _fanBlades;
    public bool _on;
    public bool _onIsOn;
    public float _windSpeed;

	// Update is called once per frame
	void Update () {
	    if(_on && _playerInVolume){
            _player.AddForce(_fanBlades.right * _windSpeed);
        }
        if(_on){
            _fanBlades.RotateAround(_fanBlades.right, 5f * Time.deltaTime);
        }
	}

    public void OnTriggerEnter(Collider collidee) {
        if(collidee.tag.Equals("Player")){
            // The rigidbody from the latest entry is kept after exit; _playerInVolume alone
            // decides whether it is pushed.
            _player = collidee.rigidbody;
            _playerInVolume = true;
        }
    }
    
    public void OnTriggerExit(Collider collidee) {
        if(collidee.tag.Equals("Player")){
            _playerInVolume = false;
        }
    }

    public override void onSwitchOn() {
        if(_onIsOn){
            _on = true;
        }
        else{
            _on = false;
        }
    }
    
    public override void onSwitchOff() {
        if(_onIsOn){
            _on = false;
        }
        else{
            _on = true;
        }
    }
}
