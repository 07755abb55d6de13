/*
 * The switch changes state according to which side a collider leaves through compared with the
 * side it entered from. Entry and exit both snap the collider's offset to the nearest horizontal
 * axis and compare it with transform.forward. Leaving through the front after entering elsewhere
 * turns the switch on; leaving elsewhere after entering from the front turns it off. Each change
 * plays the sound, runs the "SwitchOn" clip and notifies every listed Switchable, while Update
 * eases the model's colour toward the current state.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneWaySwitch : MonoBehaviour {

	public Color _offColor = Color.black;

	public Color _onColor;
	
	public System.Collections.Generic.List<Switchable> _objectsToSwitch;

	public bool _on = false;

	private Animation _animation;

	private AnimationState _animState;

	private Renderer _renderer;

	private bool _enteredFromFront = false;

	// Use this for initialization
	void Start () {
		_renderer = this.transform.FindChild ("model").GetComponentInChildren<Renderer>();
		_animation = this.transform.FindChild ("model").GetComponent<Animation>();
		_animState = _animation["SwitchOn"];
		// Speed -1 from time 0.7 plays "SwitchOn" in reverse, which this class uses for the on
		// state. Switching off plays it at speed 1.
		_animState.speed = -1;
		_animState.time = 0.7f;
		if(_on)
		{
			_animation.Play();
		}
	}
	
	void Update () {
		if(_on)
		{
			_renderer.material.SetColor("_AlphaColor",Color.Lerp (_renderer.material.GetColor("_AlphaColor"),_onColor,Time.deltaTime));
		}
		else
		{
			_renderer.material.SetColor("_AlphaColor",Color.Lerp (_renderer.material.GetColor("_AlphaColor"),_offColor,Time.deltaTime));
		}
	}

	void OnTriggerEnter(Collider collidee)
	{
		Vector3 _dir = (collidee.transform.position - this.transform.position).normalized;
		// Ties between |x| and |z| fall to the z axis. For example, an offset of (0.6, 0, -0.8)
		// snaps to (0, 0, -1).
		if(Mathf.Abs(_dir.x) > Mathf.Abs (_dir.z))
		{
			if(_dir.x > 0)
			{
				_dir = new Vector3(1,0,0);
			}
			else
			{
				_dir = new Vector3(-1,0,0);
			}
		}
		else
		{
			if(_dir.z > 0)
			{
				_dir = new Vector3(0,0,1);
			}
			else
			{
				_dir = new Vector3(0,0,-1);
			}
		}

		// This equality only matches if transform.forward is aligned with the x or z axis; Unity's
		// Vector3 == allows only tiny float error.
		if(_dir == this.transform.forward)
		{
			_enteredFromFront = true;
		}
		else
		{
			_enteredFromFront = false;
		}
	}

	void OnTriggerExit(Collider collidee)
	{
		Vector3 _dir = (collidee.transform.position - this.transform.position).normalized;
		
		if(Mathf.Abs(_dir.x) > Mathf.Abs (_dir.z))
		{
			if(_dir.x > 0)
			{
				_dir = new Vector3(1,0,0);
			}
			else
			{
				_dir = new Vector3(-1,0,0);
			}
		}
		else
		{
			if(_dir.z > 0)
			{
				_dir = new Vector3(0,0,1);
			}
			else
			{
				_dir = new Vector3(0,0,-1);
			}
		}
		
		// Moving from the back side out through the front turns the switch on. Touching and
		// leaving by the same side changes nothing.
		if(_dir == this.transform.forward && !_enteredFromFront && !_on)
		{
			this.audio.Play();
			_animState.speed = -1;
			_animState.time = 0.7f;
			_animation.Play();
			_on = true;
			foreach(Switchable _switchable in _objectsToSwitch)
			{
				_switchable.onSwitchOn();
			}
		}
		else if(_dir != this.transform.forward  && _enteredFromFront && _on)
		{
			this.audio.Play();
			_animState.speed = 1;
			_animation.Play();
			_on = false;
			foreach(Switchable _switchable in _objectsToSwitch)
			{
				_switchable.onSwitchOff();
			}
		}

	}
}
