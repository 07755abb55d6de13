/*
 * Base for timed ball power-ups: Type identifies the kind, Duration defaults to _duration, and
 * RigidBall calls the three hooks on start, each frame and end, treating a Duration of -1 as never
 * expiring.
 */
using UnityEngine;

public abstract class PowerUp : MonoBehaviour {

    public float _duration;
    public Color _powerUpColor;

    public enum PowerUpType {
        FLOATER = 0,
        EXPLODER = 1,
        ULTRALIGHT = 2,
        NUM_TYPES
    }

    public abstract PowerUpType Type {get;}

    public virtual float Duration{
        get { return _duration;}
    }

    public virtual void onPowerUpStart(MoveableObject ball){}

    public virtual void onPowerUpEnd(MoveableObject ball){}

    public virtual void updatePowerUp(MoveableObject ball){}

}
