using UnityEngine;

public class particleKiller : MonoBehaviour {

    private ParticleSystem _particleSystem;

	// Use this for initialization
	void Start () {
        _particleSystem = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        // Removes the object once every particle has died, so one-shot effects clean themselves
        // up.
        if(!_particleSystem.IsAlive()){
            Destroy(gameObject);
        }
	}
}
