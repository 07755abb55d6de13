/*
 * Power-up that sets the ball's _bouyancy to 2 and puts it back to .3 when it ends.
 */
using UnityEngine;

public class Floater : PowerUp {

	
	public override PowerUpType Type { get { return PowerUpType.FLOATER; } }
	
	public override void onPowerUpStart (MoveableObject ball)
	{
		ball._bouyancy = 2f;
	}
	
	public override void onPowerUpEnd (MoveableObject ball)
	{
		ball._bouyancy = .3f;
	}

}
