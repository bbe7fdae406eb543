/*
 * Builds a quadratic Bezier arc from startPos to targetPos whose control point sits above the
 * midpoint, and rebuilds it whenever the target moves. While the preview is on, spheres are laid
 * along the arc; hidden spheres are parked at -9999 on every axis. ShowPreview and HidePreview
 * toggle the preview, and Update places the spheres.
 */
using UnityEngine;

public class SplineMove : MonoBehaviour {
	public Transform start;
	public Vector3 startPos;
	public Transform target;
	public Vector3 targetPos;
	public int SpheresCount; 

	private Vector3 targetLastPosition;
	private Vector3 center;
	public Bezier3 curve;
	private float timer = 0;

	private bool isPreviewEnabled;
	private bool isPreviewPlaced;
	public GameObject spherePrefab;
	public bool displayPreview ;
	private GameObject[] spheres ;

	// Use this for initialization
	void Start () {
		if (Application.loadedLevel >= 5) SpheresCount = 40; 
		if (start != null) {
			startPos = start.position;
		} else if (startPos == Vector3.zero) {
			startPos = transform.position;
		}
		if (target != null) {
			targetPos = target.position;
		}
		
		changeBezier ();
		
		if (!displayPreview) {
			isPreviewEnabled = false;
		} else {
			isPreviewEnabled = true;
			spheres = new GameObject[SpheresCount];
			
			for (int i = 0; i < SpheresCount; i++) {
				spheres [i] = Instantiate (spherePrefab, new Vector3 (-9999, -9999, -9999), Quaternion.identity) as GameObject;
			}
		}
		
		// Matching the current target here keeps the first Update from rebuilding the curve.
		if (target != null) {
            targetLastPosition = target.position;
		}
		else {
			targetLastPosition = targetPos;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (target != null) {
			targetPos = target.position;
		}
		if (start != null) {
			if(start.position != startPos)
				startPos = start.position;
		}
		
		if (targetPos != targetLastPosition) {
			changeBezier ();
		}
		if (isPreviewEnabled) {
			// The spheres are placed when the preview is shown and again whenever the target moves.
			if (targetPos != targetLastPosition || !isPreviewPlaced) {
				for (int i = 0; i < spheres.Length; i++) {
					// t is i * 0.1 / (n / 10), which is i / n: with 40 spheres it runs from 0 to 0.975.
					spheres [i].transform.position = curve.GetPoint (i * 0.1f / (spheres.Length / 10f));
				}
				isPreviewPlaced = true;
			}
			if (target != null) {
				targetLastPosition = target.position;
			}
			else {
				targetLastPosition = targetPos;
			}
		}
	}
	
	private void changeBezier() {
		// The control point is the midpoint between this object and the target, raised by half
		// their distance: from (0,0,0) to (10,0,0) it is (5,5,0), and the arc peaks at height 2.5.
		Vector3 line = targetPos - transform.position;
		Vector3 centroid = Vector3.MoveTowards(transform.position, targetPos, line.magnitude / 2);
		center = centroid + Vector3.up * line.magnitude / 2;
		curve = new Bezier3(startPos, center, targetPos);
	}
	
	public void ShowPreview() {
		// The spheres are created here only if Start did not create them; they are placed on the
		// next Update because isPreviewPlaced is still false.
		if (spheres == null) {
			spheres = new GameObject[SpheresCount];
			
			for (int i = 0; i < SpheresCount; i++) {
				spheres [i] = Instantiate (spherePrefab, new Vector3 (-9999, -9999, -9999), Quaternion.identity) as GameObject;
			}
		}
		isPreviewEnabled = true;
	}
	
	public void HidePreview() {
		// Clearing isPreviewPlaced makes the next ShowPreview re-place the spheres. The spheres
		// must already exist.
		isPreviewEnabled = false;
		isPreviewPlaced = false;
		for (int i = 0; i < spheres.Length; i++) {
			spheres [i].transform.position = new Vector3 (-9999, -9999, -9999);
		}
	}
}

/// <summary>
/// Quadratic Bezier with endpoints a and c and control point b; GetPoint returns a at t 0 and c at
/// t 1, and t is not clamped.
/// </summary>
public class Bezier3
{
	public Vector3 a;
	public Vector3 b;
	public Vector3 c;
	public Bezier3(Vector3 a, Vector3 b, Vector3 c) {
        this.a = a;
        this.b = b;
        this.c = c;
    }
	public virtual Vector3 GetPoint(float t)
	{
		var omt = 1-t;
		var omt2 = omt * omt;
		var twoTOmt = 2 * t * omt;
		var t2 = t * t;
		
		return new Vector3(
			a.x * omt2 + b.x * twoTOmt + c.x * t2,
			a.y * omt2 + b.y * twoTOmt + c.y * t2,
			a.z * omt2 + b.z * twoTOmt + c.z * t2);
	}
}
