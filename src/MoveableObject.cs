/*
 * Base for bodies that water volumes push; _bouyancy scales their upward force.
 */
using UnityEngine;

public abstract class MoveableObject : MonoBehaviour
{
    public float _bouyancy;
}
