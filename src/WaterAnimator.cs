/*
 * Sways the texture sideways by sin(time) × 0.1 × _direction, so the offset swings ±0.1 when
 * _direction is 1.
 */
using UnityEngine;

public class WaterAnimator : MonoBehaviour {

    public float _direction;

	void Update () {
        float offsetX = Mathf.Sin(Time.time) * 0.1f * _direction;
        float offsetY = 0;
        Renderer renderer = GetComponent<Renderer>();
        renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
	}
}
