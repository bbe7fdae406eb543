/*
 * Drives a CarEngine along waypoints taken from navPointsParent's descendants, steering toward the
 * current waypoint and moving on when within navPointDistance. Throttle or braking comes from
 * maxSpeedMult or maxBrakeFrictionMult and is set before the base update runs. Touching a Finish
 * trigger advances MiniSceneDirector, and Reload restores the starting pose and waypoint.
 */
using UnityEngine;


public class NavTrain : CarEngine {
	private int startCnp;
	public int navPointDistance = 10;
	public int cnp;
	private int pnp;
	public float maxSpeedMult;
	public float maxSpeed;
	public float curSpeed;
	private float curMaxSpeed;
	public float stopMinSpeed = 5f;
	public float stopMaxSpeed = 10f;
	public float maxBrakeFrictionMult;
	public float maxBrakeFriction;
	public float curBrakeFriction;
	public int npInc = 1;
	public bool boostEnabled;
	public float stayTime = 3f;
	public bool brake;

	private Vector3 startPos;
	private Quaternion startRot;
	public Transform navPointsParent;
	private Transform[] navPoints;
	public Transform target;
	private float stayTimer;
	private GameObject currentFinish;

	public override void Awake() {
		base.Awake();
		
		startCnp = cnp;
		startPos = tform.position;
		startRot = tform.rotation;
	}
	public override void Start() {
		Transform[] trs = navPointsParent.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren returns navPointsParent itself first, so it is skipped and the
		// remaining transforms become waypoints in hierarchy order.
		navPoints = new Transform[trs.Length - 1];
		for (int j = 1; j < trs.Length; j++) {
			navPoints[j - 1] = trs[j];
		}
		base.Start();
	}
	public override void Update() {
		target = navPoints[cnp];
		// A zero brake multiplier means plain throttle. Otherwise boost pushes against the
		// inherited forward velocity, and below a speed of 0.05 the body is stopped outright.
		if (maxBrakeFrictionMult == 0) {
			boost = maxSpeedMult;
		} else {
			boost = maxBrakeFrictionMult * -Mathf.Sign(relativeVelocity.z);
			if (relativeSpeed < 0.05f) {
				boost = 0;
				rbody.velocity = Vector3.zero;
			}
		}

		if (boostEnabled) {
			boost *= 2;
		}

		Vector3 relative = transform.InverseTransformPoint( navPoints[cnp].position);
		// This is the bearing to the waypoint in degrees. Beyond ±10° the steer is full, and
		// inside that range it scales linearly, so 5° gives 0.5.
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;

		if (Mathf.Abs(angle) > 10f) {
			steer = Mathf.Sign(angle);
		} else {
			steer = angle * 0.1f;
		}

		if (Vector3.Distance(tform.position, navPoints[cnp].position) < navPointDistance) {
			pnp = cnp;
			// Advances by npInc and wraps: with 8 waypoints, cnp 7 and npInc 1, the next waypoint
			// is 0.
			cnp = (cnp + npInc) % navPoints.Length;
		}
		
		audio.volume = Mathf.Min(1f, boost); 
		base.Update();
	}
	public override void FixedUpdate() {
		base.FixedUpdate();

	}
	private void OnTriggerEnter(Collider other)
	{
		// Remembering the last finish stops the same trigger from advancing the scene twice in a
		// row.
		if (other.gameObject.tag == "Finish" && currentFinish != other.gameObject) {
			currentFinish = other.gameObject;
			MiniSceneDirector.Instance.NextScene();		
		}	
	}
	private void OnDisable() {
		audio.volume = 0;
	}
	public void Reload() {
		rbody.velocity = Vector3.zero;
		rbody.angularVelocity = Vector3.zero;
		tform.position = startPos;
		tform.rotation = startRot;
		// Both multipliers are zeroed, so the reset train has no throttle or braking until they
		// are set again.
		maxBrakeFrictionMult = 0;
		maxSpeedMult = 0;
		cnp = startCnp;
	}
}
