/*
 * Adds offestValue to the material's texture offset every physics step, scrolling it.
 */
using UnityEngine;

public class WaterSimpleScript : MonoBehaviour {

	private Renderer rend;
	public Vector2 offestValue;

	void Start () {
		rend = renderer;
	}

	void FixedUpdate()
	{
		rend.material.mainTextureOffset += offestValue;
	}
}
