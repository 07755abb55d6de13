/*
 * Opens a two-part gate once every listed Pylon is on, and shows each pylon's state by tinting the
 * gate panel in its quadrant. Start records the target positions and looks up four child
 * renderers, which Update then uses each frame. The signs of a pylon's world x and z pick
 * lower-left, lower-right, upper-left or upper-right, and that panel's _AlphaColor eases toward
 * _onColor or black. When all pylons are on, the sides ease apart over _timeToMove seconds and the
 * shared Pylon.FINAL_PYLON flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigGate : MonoBehaviour {

    public float _amountToMoveApart;
    public float _timeToMove = 1.0f;
    public Transform _leftSide;
    public Transform _rightSide;
    public List<Pylon> _pylons;
    public Color _onColor;

    private Vector3 _originalPosition;
    private Vector3 _leftPosition;
    private Vector3 _rightPosition;
    private Renderer _upperLeftRenderer;
    private Renderer _upperRightRenderer;
    private Renderer _lowerLeftRenderer;
    private Renderer _lowerRightRenderer;

    private float _moveTime;
    private bool _moving;

    // Use this for initialization
	void Start () {
        _originalPosition = transform.position;
        // Both targets come from the gate's own position, not from the sides' positions, so each
        // side is placed relative to the gate root.
        _leftPosition = transform.position + (Vector3.left * _amountToMoveApart);
        _rightPosition = transform.position + (Vector3.right * _amountToMoveApart);
        // Requires children named leftSide and rightSide, each with upper and lower children that
        // hold Renderers.
        _upperLeftRenderer = transform.FindChild("leftSide").FindChild("upper").GetComponent<Renderer>();
        _upperRightRenderer = transform.FindChild("rightSide").FindChild("upper").GetComponent<Renderer>();
        _lowerLeftRenderer = transform.FindChild("leftSide").FindChild("lower").GetComponent<Renderer>();
        _lowerRightRenderer = transform.FindChild("rightSide").FindChild("lower").GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {

        bool allPylonsOn = true;
        // One pylon that is off keeps the gate shut; an empty list leaves allPylonsOn true, so the
        // gate opens on the first frame.
        foreach(Pylon p in _pylons){
            if(!p._on){
                allPylonsOn = false;
            }
            // Negative z means lower and positive z means upper; a pylon with x or z exactly 0
            // matches no branch and tints nothing.
            if(p.transform.position.x < 0){
                if(p.transform.position.z < 0){
                    if(p._on){
                        // A lerp factor of deltaTime closes about 1/60 of the remaining colour gap
                        // per frame at 60 fps, so the tint approaches its target gradually.
                        _lowerLeftRenderer.material.SetColor("_AlphaColor", Color.Lerp(_lowerLeftRenderer.material.GetColor("_AlphaColor"), _onColor, Time.deltaTime ));
                    }
                    else{
                        _lowerLeftRenderer.material.SetColor("_AlphaColor", Color.Lerp(_lowerLeftRenderer.material.GetColor("_AlphaColor"), Color.black, Time.deltaTime ));
                    }
                    continue;
                }
            }
            if(p.transform.position.x > 0){
                if(p.transform.position.z < 0){
                    if(p._on){
                        _lowerRightRenderer.material.SetColor("_AlphaColor", Color.Lerp(_lowerRightRenderer.material.GetColor("_AlphaColor"), _onColor, Time.deltaTime ));
                    }
                    else{
                        _lowerRightRenderer.material.SetColor("_AlphaColor", Color.Lerp(_lowerRightRenderer.material.GetColor("_AlphaColor"), Color.black, Time.deltaTime ));
                    }
                    continue;
                }
            }
            if(p.transform.position.x < 0){
                if(p.transform.position.z > 0){
                    if(p._on){
                        _upperLeftRenderer.material.SetColor("_AlphaColor", Color.Lerp(_upperLeftRenderer.material.GetColor("_AlphaColor"), _onColor, Time.deltaTime ));
                    }
                    else{
                        _upperLeftRenderer.material.SetColor("_AlphaColor", Color.Lerp(_upperLeftRenderer.material.GetColor("_AlphaColor"), Color.black, Time.deltaTime ));
                    }
                    continue;
                }
            }
            if(p.transform.position.x > 0){
                if(p.transform.position.z > 0){
                    if(p._on){
                        _upperRightRenderer.material.SetColor("_AlphaColor", Color.Lerp(_upperRightRenderer.material.GetColor("_AlphaColor"), _onColor, Time.deltaTime ));
                    }
                    else{
                        _upperRightRenderer.material.SetColor("_AlphaColor", Color.Lerp(_upperRightRenderer.material.GetColor("_AlphaColor"), Color.black, Time.deltaTime ));
                    }
                }
            }
        }
        // _moveTime is 0 only before the first opening, so the opening starts once and later pylon
        // changes neither restart nor close it.
        if(allPylonsOn && _moveTime == 0){
            _moving = true;
            Pylon.FINAL_PYLON = true;
        }

        if(!_moving){
            return;
        }

        // Stopping is checked before the time advances, and the time stops at _timeToMove, so the
        // ease lands at its end.
        if(_moveTime >= _timeToMove){
            _moving = false;
        }

        _moveTime = Mathf.Min(_moveTime + Time.deltaTime, _timeToMove);
        // Cosine ease: 0 at the start, 0.5 at half of _timeToMove and 1 at the end, with a slow
        // start and a slow stop.
        float percentFromStart = (-.5f) * Mathf.Cos(_moveTime / _timeToMove * Mathf.PI) + .5f;

        _leftSide.position = Vector3.Lerp(_originalPosition, _leftPosition, percentFromStart);
        _rightSide.position = Vector3.Lerp(_originalPosition, _rightPosition, percentFromStart);
        
	}
}
