/*
 * Base for objects that react to switches; both hooks do nothing unless overridden.
 */
using UnityEngine;

public abstract class Switchable : MonoBehaviour {
	
	public virtual void onSwitchOn(){}
	
	public virtual void onSwitchOff(){}
}
