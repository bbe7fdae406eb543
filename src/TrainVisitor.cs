/*
 * Tracks whether this object is touching a Train-tagged collider. While inside, it is reparented
 * under that collider's parent, and on exit it goes back to its starting parent.
 */
using UnityEngine;

public class TrainVisitor : MonoBehaviour
{
	private Transform parentTform;
	private bool inside ;
	public bool Inside { get { return inside; } }
	
	void Start() {
		inside = false;
		parentTform = transform.parent;
	}	

	/// <summary>
	/// The trigger and collision handlers do the same work, so either kind of train collider is
	/// recognised.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Train") {
			transform.parent = other.transform.parent;
			inside = true;
		}
	}
	void OnTriggerExit(Collider other) {
		if (other.tag == "Train") {
			transform.parent = parentTform;
			inside = false;
		}
	}
	
	void OnCollisionEnter(Collision other) {
		if (other.gameObject.tag == "Train") {
			transform.parent = other.transform.parent;
			inside = true;
		}
	}
	
	void OnCollisionExit(Collision other) {
		if (other.gameObject.tag == "Train") {
			transform.parent = parentTform;
			inside = false;
		}
	}
}
