using UnityEngine;

public class RotateAroundScript : MonoBehaviour {

	public Transform RotatePoint;
	public float Speed = 1f;
	public Vector3 RotateVector = new Vector3(0,1,0);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is in degrees per second, because RotateAround takes degrees.
		transform.RotateAround(RotatePoint.position, RotateVector, Speed*Time.deltaTime);
	}
}
