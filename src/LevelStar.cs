/*
 * The star spins constantly. On the first player contact it reports to LevelManager, plays its
 * sound and doubles its spin. It then rises 30 units per second, spinning ever faster, and
 * destroys itself after three seconds.
 */
using UnityEngine;

public class LevelStar : MonoBehaviour {

	public Transform _starObject;
	
	public float _rotationSpeed;
	
	private bool _collected = false;
	
	private float _deleteTimer = 0;
	
	public void OnTriggerEnter(Collider collidee)
	{
		if(collidee.tag.Equals("Player"))
		{
			// This guard keeps the star from being counted twice if the player touches it again
			// while it lingers.
			if(!_collected)
			{
				_collected = true;
				_rotationSpeed *= 2;
				LevelManager.GetInstance().findStar();
				this.audio.Play();
			}
		}
	}
	
	void Update () {
		
		_starObject.RotateAround(Vector3.up,_rotationSpeed*Time.deltaTime);
		
		if(_collected)
		{
			_deleteTimer += Time.deltaTime;
			// Adding speed times deltaTime each frame makes the spin grow roughly exponentially.
			_rotationSpeed += _rotationSpeed*Time.deltaTime;
			
			this.transform.position += Vector3.up*30*Time.deltaTime;
			
			if(_deleteTimer >= 3)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
