using UnityEngine;

public class RotatorScript : MonoBehaviour {

	public bool BoundsCenterMode;
	public float Speed = 1f;
	public Vector3 RotateVector = new Vector3(0,1,0);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Bounds mode spins around the renderer's world-space bounds center instead of the
		// object's pivot.
		if(BoundsCenterMode)
			transform.RotateAround(renderer.bounds.center, RotateVector, Speed*Time.deltaTime);
		else
			transform.RotateAround(transform.position, RotateVector, Speed*Time.deltaTime);
	}
}
