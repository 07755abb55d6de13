/*
 * Power-up that raises the ball's rigidbody drag to 5 and sets it to .1 when it ends.
 */
using UnityEngine;

public class Ultralight : PowerUp {

	
	public override PowerUpType Type { get { return PowerUpType.ULTRALIGHT; } }
	
	public override void onPowerUpStart (MoveableObject ball)
	{
		ball.GetComponent<Rigidbody>().drag = 5f;
	}
	
	public override void onPowerUpEnd (MoveableObject ball)
	{
		ball.GetComponent<Rigidbody>().drag = .1f;
	}
}
