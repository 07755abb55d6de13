/*
 * Power-up that does nothing at start, and when it ends destroys nearby objects on layer 11 around
 * the ball. Duration is fixed at -1.
 */
using UnityEngine;

public class Exploder : PowerUp {

	public LayerMask _hitLayers;
	public float _blastRadius = 50f;

	public override float Duration{get{return -1f;}}

	
	public override PowerUpType Type { get { return PowerUpType.EXPLODER; } }

	public override void onPowerUpStart (MoveableObject ball){}
	
	public override void onPowerUpEnd (MoveableObject ball){
		// Gathers colliders within _blastRadius of the ball, filtered by the _hitLayers mask. Only
		// those on layer 11 are then destroyed.
		Collider[] hits = Physics.OverlapSphere(ball.transform.position,_blastRadius,_hitLayers);
		foreach(Collider c in hits){
			if(c.collider.gameObject.layer==11 /*blocks and stuff*/){
				Destroy(c.collider.gameObject);
			}
		}
	}


}
