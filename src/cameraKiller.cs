/*
 * Once _kill is set, destroys its object whenever no level is loading; while a level is loading,
 * the audio fades out over 0.1 s and then the AudioListener is disabled.
 */
using UnityEngine;

public class cameraKiller : MonoBehaviour {

    public bool _kill;

    private float _killTime;

	void Update () {
		if(_kill && !Application.isLoadingLevel){
            Destroy(gameObject);
        }
        if(_kill){
            _killTime += Time.deltaTime * 10;
            audio.volume = Mathf.Lerp(1, 0, _killTime);
            if(_killTime >= 1){
                GetComponent<AudioListener>().enabled = false;
            }
        }
	}
}
