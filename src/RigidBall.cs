/*
 * Controls the player ball: tilt or mouse input pushes it while it is grounded, collisions are
 * handled by layer to play sounds and break some objects, and one power-up is tracked at a time.
 * Update refreshes the roll sound and the grounded flag, loses the level below y -100, and pulses
 * or fades the _AlphaColor glow of the model. FixedUpdate applies the input force, using the
 * grounded flag set in Update. addPowerUp, clearPowerups and the collision handlers share
 * _currentPowerUp; an EXPLODER ends itself on certain hits, and ULTRALIGHT turns off breaking.
 */
using UnityEngine;

public class RigidBall : MoveableObject {

    private Rigidbody _rigidBody;
    private Renderer _renderer;

    public float _accelerometerMultiplier = 2.0f;
    public float _wallBreakSpeed;
    public float _floorBreakSpeed;
    public float _mouseMultiplier = 2.0f;
    public float _floorCheckDist;
    public LayerMask _floorLayers;
    public bool _canMove;
    public GameObject _explosionPrefab;
    public GameObject _dustCloudPrefab;
    public Color _starCollectColor;

    private PowerUp _currentPowerUp;
    private float _powerUpTimeLeft;
    private float _powerUpTime;
    private bool _grounded;

    private AudioSource _rollAudio;
    private AudioSource _hitAudio;
    public AudioClip _hitWallHardClip;
    public AudioClip _hitWallSoftClip;
    public AudioClip _breakVinesClip;
    public AudioClip _hitVinesClip;
    public AudioClip _explosionClip;
    public AudioClip _rollOnWeb;
    public AudioClip _breakWeb;

	// Use this for initialization
	void Start () {
        _rigidBody = rigidbody;
        _renderer = transform.FindChild("model").GetComponent<Renderer>();
        _rollAudio = audio;
        AudioSource[] sources = GetComponents<AudioSource>();
        // Needs at least two AudioSources on the object; the second one plays the one-shot impact
        // sounds.
        _hitAudio = sources[1];
 
	}
	
	// Update is called once per frame
	void Update () {
        updateBallSounds();
        
        // The ball counts as grounded when a floor layer lies within _floorCheckDist straight
        // below it; this flag gates both the rolling sound and the push in FixedUpdate.
        if(Physics.Raycast(new Ray(transform.position, Vector3.down), _floorCheckDist, _floorLayers)){
            _grounded = true;
        }
        else{
            _grounded = false;
        }
  
        if(!LevelManager.GetInstance().isPaused()){
            if(transform.position.y <= -100){
                LevelManager.GetInstance().loseLevel();
            }
        }
        
        if(_currentPowerUp != null){
            _currentPowerUp.updatePowerUp(this);
            // The pulse phase runs at 2 rad/s, at 4 with 5 s or less left and at 6 with 2 s or
            // less, so the glow blinks faster as the power-up runs out; a time left of -1 skips
            // both speed-ups.
            _powerUpTime += Time.deltaTime * 2;
            if(_powerUpTimeLeft != -1 && _powerUpTimeLeft <= 5){
                _powerUpTime += Time.deltaTime * 2;
            }
            if(_powerUpTimeLeft != -1 && _powerUpTimeLeft <= 2){
                _powerUpTime += Time.deltaTime * 2;
            }
            // The blend factor stays between 0.1 and 1.0 as the cosine swings.
            float alphaTime = Mathf.Cos(_powerUpTime) * -.45f + .55f;
            _renderer.material.SetColor("_AlphaColor", Color.Lerp(Color.black, _currentPowerUp._powerUpColor, alphaTime));
            // A time left of -1 never counts down, so that power-up lasts until it is cleared or
            // replaced.
            if(_powerUpTimeLeft != -1){
                _powerUpTimeLeft -= Time.deltaTime;
                if(_powerUpTimeLeft <= 0){
                    _currentPowerUp.onPowerUpEnd(this);
                    _currentPowerUp = null;
                }
            }
        }
        else{
            // Without a power-up, the glow, including a star-collect colour, eases back to black.
            _renderer.material.SetColor("_AlphaColor", Color.Lerp(_renderer.material.GetColor("_AlphaColor"), Color.black, Time.deltaTime ));
        }
	}

    void FixedUpdate () {
        if(!_canMove){
            return;
        }
        float forceX = Input.acceleration.x * _accelerometerMultiplier;
        float forceZ = Input.acceleration.y * _accelerometerMultiplier;
        // In the editor or a Windows build the mouse replaces tilt: its offset from the screen
        // centre is scaled to -1..1, so a cursor at three quarters of the width gives forceX 0.5 ×
        // _mouseMultiplier.
        if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer){
            float halfWidth = Screen.width / 2.0f;
            float halfHeight = Screen.height / 2.0f;

            forceX = (Input.mousePosition.x - halfWidth) / halfWidth;
            forceZ = (Input.mousePosition.y - halfHeight) / halfHeight;
            forceX *= _mouseMultiplier;
            forceZ *= _mouseMultiplier;
        }
        Vector3 force = new Vector3(forceX, 0, forceZ);

        if(_grounded){
            _rigidBody.AddForce(force);
        }
    }

    void updateBallSounds(){
        // Speed is capped at 0.5, which is reached at 100 units/s; at the cap the volume is 2 and
        // the pitch 0.325, and at rest the volume is 0 and the pitch 0.2.
        float speed = rigidbody.velocity.magnitude / 200;
        if(speed > 0.5f)
            speed = 0.5f;
        if(_grounded){
            _rollAudio.volume = speed * 4;
            _rollAudio.pitch = .2f + (.5f * speed * speed);
        }
        else{
            _rollAudio.volume = 0;
        }

    }

    void OnCollisionEnter(Collision collision){
        
        if(collision.collider.gameObject.layer == 14){
            _hitAudio.volume = 1;
            _hitAudio.PlayOneShot(_rollOnWeb);
        }
        if(collision.collider.gameObject.layer == 9){
            float collisionForceX = getCollisionForce(collision.relativeVelocity, collision.collider.transform);
            // Only hits on axis-aligned walls count; a side speed of 180 plays the hard clip at
            // volume 0.9, a speed of 80 plays the soft clip at 0.8, and 50 or less plays nothing.
            if(collisionForceX > 150){
                _hitAudio.volume = collisionForceX / 200;
                _hitAudio.PlayOneShot(_hitWallHardClip);
            }
            else if(collisionForceX > 50){
                _hitAudio.volume = collisionForceX / 100;
                _hitAudio.PlayOneShot(_hitWallSoftClip);
            }
        }
        if(collision.collider.gameObject.layer == 10){
            // The volume is the ratio of vertical impact speed to _floorBreakSpeed, so a hit at
            // twice _floorBreakSpeed sets the volume to 2.
            if((collision.relativeVelocity.y) > _floorBreakSpeed){
                _hitAudio.volume = collision.relativeVelocity.y / _floorBreakSpeed;
                _hitAudio.PlayOneShot(_hitWallSoftClip);
            }
        }
        if(_currentPowerUp != null && _currentPowerUp.Type == PowerUp.PowerUpType.EXPLODER){
            // An EXPLODER spends itself on its first hit with layer 9 or 11 and clears the glow,
            // before the layer 12 and 13 checks below run.
            if(collision.collider.gameObject.layer == 9 ||
               collision.collider.gameObject.layer == 11){
                 _currentPowerUp.onPowerUpEnd(this);
                 Quaternion q = new Quaternion(0,0,0,1);
                 q.eulerAngles = new Vector3(-90, 0, 0);
                 Instantiate(_explosionPrefab, transform.position, q);
                _renderer.material.SetColor("_AlphaColor", Color.black);
                _currentPowerUp = null; 
                 _hitAudio.volume = 1;
                _hitAudio.PlayOneShot(_explosionClip);              
            }               
        }
        // ULTRALIGHT skips all the breaking below and the web breaking in OnCollisionExit, though
        // the impact sounds above still play.
        if(_currentPowerUp != null && _currentPowerUp.Type == PowerUp.PowerUpType.ULTRALIGHT){
            return;
        }
        if(collision.collider.gameObject.layer == 12){
    
            float collisionForce = getCollisionForce(collision.relativeVelocity, collision.collider.transform);
            _hitAudio.volume = collisionForce / 150;
            // Breaking destroys the parent of the struck collider, so a breakable collider must
            // sit under a parent object; the dust cloud spawns at the other body's transform.
            if(collisionForce >= _wallBreakSpeed){

                _hitAudio.PlayOneShot(_breakVinesClip);
                Destroy(collision.collider.transform.parent.gameObject);
                Quaternion q = new Quaternion(0,0,0,1);
                q.eulerAngles = new Vector3(-90, 0, 0);
                Instantiate(_dustCloudPrefab, collision.transform.position, q);
            }
            else{
                _hitAudio.PlayOneShot(_hitVinesClip);
            }
        }
        if(collision.collider.gameObject.layer == 13){
            
            Debug.Log(collision.relativeVelocity.y);
            // Layer 13 breaks on vertical impact speed alone, at or above _floorBreakSpeed, and
            // the hit sound keeps its previous volume.
            if((collision.relativeVelocity.y) >= _floorBreakSpeed){
                _hitAudio.PlayOneShot(_breakVinesClip);
                Destroy(collision.collider.transform.parent.gameObject);
                Quaternion q = new Quaternion(0,0,0,1);
                q.eulerAngles = new Vector3(-90, 0, 0);
                Instantiate(_dustCloudPrefab, collision.transform.position, q);
            }
            else{
                _hitAudio.PlayOneShot(_hitVinesClip);
            }
        }
        
        
    }


    void OnCollisionExit(Collision collision){
        if(_currentPowerUp != null && _currentPowerUp.Type == PowerUp.PowerUpType.ULTRALIGHT){
            return;
        }
        if(collision.collider.gameObject.layer == 14){
            // A web breaks when the ball leaves it with a vertical relative speed between -1 and 1
            // inclusive.
            if(collision.relativeVelocity.y >= -1){
                if(collision.relativeVelocity.y <= 1){
                    Destroy(collision.collider.transform.parent.gameObject);
                    _hitAudio.volume = 1;
                    _hitAudio.PlayOneShot(_breakWeb);
                }
            }
        }
    }

    public void collectStar(){
        // When no power-up is active, Update eases this colour back to black; when one is active,
        // the pulse replaces it on the next frame.
        _renderer.material.SetColor("_AlphaColor", _starCollectColor);
    }

    public void clearPowerups(){
        if(_currentPowerUp != null){
                    // Ends the power-up at once, without waiting for the countdown.
                    _currentPowerUp.onPowerUpEnd(this);
                    _powerUpTimeLeft = 0;
                    _currentPowerUp = null;
        }
    }
    
    public void addPowerUp(PowerUp power){
        // Picking up the same type again only resets its time and keeps the existing instance and
        // pulse phase, so a FLOATER with 3 s left goes back to its full Duration; a different type
        // ends the old power-up before the new one starts.
        if(_currentPowerUp == null){
            _currentPowerUp = power;
            _powerUpTimeLeft = power.Duration;
            _powerUpTime = 0;
            power.onPowerUpStart(this);
        }
        else if(_currentPowerUp.Type == power.Type){
            _powerUpTimeLeft = power.Duration;
        }
        else{
            _currentPowerUp.onPowerUpEnd(this);
            _currentPowerUp = power;
            _powerUpTimeLeft = power.Duration;
            _powerUpTime = 0;
            power.onPowerUpStart(this);
        }
    }

    // Only break if the collision is from the side of the wall not on top
    private float getCollisionForce(Vector3 velocity, Transform wall){
        // Centres more than 13 units apart vertically count as a landing on top and give 0.
        if(Mathf.Abs(transform.position.y - wall.position.y) > 13){
            return 0;
        }
        // The wall's local right axis picks which speed to use: along world z it uses the z speed,
        // along world x the x speed, and a wall turned to any other angle gives 0.
        if(Vector3.forward == wall.right || Vector3.forward == -wall.right){
            return Mathf.Abs(velocity.z);
        }
        else if(Vector3.right == wall.right || Vector3.right == -wall.right){
            return Mathf.Abs(velocity.x);
        }
        else{
            return 0;
        }
    }

}
