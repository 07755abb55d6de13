/*
 * Tracks every collider resting on the plate. The first arrival presses the plate and calls
 * onSwitchOn on each listed Switchable; the last departure raises it and calls onSwitchOff. Update
 * eases the model's "_AlphaColor" toward the off or on colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class PressurePlate : MonoBehaviour {

	public Color _offColor = Color.black;

	public Color _onColor;

	public System.Collections.Generic.List<Switchable> _objectsToSwitch;

	private bool _up = true;
	
	private Renderer _renderer;

	public Transform _plateModel;

	private System.Collections.Generic.List<Collider> _objectsOnPlate;

	// Use this for initialization
	void Start () {
		_renderer = this.transform.FindChild ("model").GetComponent<Renderer>();
		_objectsOnPlate = new System.Collections.Generic.List<Collider>();
	}
	
	// Update is called once per frame
	void Update () {
		if(_up)
		{
			_renderer.material.SetColor("_AlphaColor",Color.Lerp (_renderer.material.GetColor("_AlphaColor"),_offColor,Time.deltaTime));
		}
		else
		{
			_renderer.material.SetColor("_AlphaColor",Color.Lerp (_renderer.material.GetColor("_AlphaColor"),_onColor,Time.deltaTime));
		}
	}
	
	void OnTriggerEnter(Collider collidee)
	{
		// The count is checked before the add, so only a change from empty to occupied notifies. A
		// second object arriving changes nothing.
		if(_objectsOnPlate.Count == 0)
		{
			_up = false;
			foreach(Switchable _switchable in _objectsToSwitch)
			{
				_switchable.onSwitchOn();
			}
		}

		_objectsOnPlate.Add (collidee);
	}
	
	void OnTriggerExit(Collider collidee)
	{
		// Remove drops one matching entry, so the plate stays down until every collider that
		// entered has also left.
		_objectsOnPlate.Remove(collidee);

		if(_objectsOnPlate.Count == 0)
		{
			_up = true;
			foreach(Switchable _switchable in _objectsToSwitch)
			{
				_switchable.onSwitchOff();
			}
		}

	}
}
