/*
 * In Start, the PowerUp component on this object supplies the colour for the "base" child's
 * material. The model spins each frame. When the player enters, the power-up is handed to the
 * ball's RigidBall and the model is hidden until the player leaves.
 */
using UnityEngine;

public class PowerUpSpawner : MonoBehaviour {
	
	private PowerUp _powerUp;
	
	public float _rotationSpeed;
	
	public GameObject _powerUpModel;
	
	// Use this for initialization
	void Start () {
		_powerUp = GetComponent<PowerUp>();
		if(_powerUp == null)
		{
			Debug.LogError("PowerUpSpawner at: " + this.transform.position + " is missing powerUp component!");
		}
		
		this.transform.FindChild ("base").renderer.material.SetColor("_AlphaColor", _powerUp._powerUpColor);
	}

	void Update () {
		
		_powerUpModel.transform.RotateAround(Vector3.up,_rotationSpeed*Time.deltaTime);
		
	}

	public void OnTriggerEnter(Collider collidee)
	{
		// The sound plays for any collider entering, not only the player.
		this.audio.Play();
		if(collidee.tag.Equals("Player"))
		{
			collidee.GetComponent<RigidBall>().addPowerUp(_powerUp);
			// The model is only hidden and this component stays active, so the same power-up can
			// be collected again after the player exits and re-enters.
			_powerUpModel.SetActive(false);
		}
	}

	public void OnTriggerExit(Collider collidee)
	{
		if(collidee.tag.Equals("Player"))
		{
			_powerUpModel.SetActive(true);
		}
	}
}
