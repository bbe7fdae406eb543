/*
 * Plays left or right door clips and switches the train between parked and driven. When parked,
 * the rigidbody is kinematic, NavTrain is off and its speed multiplier is zero. When launched,
 * physics resumes and NavTrain drives at maxSpeedMult with no brake.
 */
using UnityEngine;


public class AutoTrain : MonoBehaviour
{
	public NavTrain trainNT;
	public Animation anim;
	public GameObject lights;

	public AnimationClip openLeftDoors;
	public AnimationClip closeLeftDoors;
	public AnimationClip openRightDoors;
	public AnimationClip closeRightDoors;

	public float maxSpeedMult = 10f;
	
	void Start ()
	{
		if(trainNT == null)
		{
			// Falls back to a NavTrain on the same object when none was assigned.
			trainNT = gameObject.GetComponent<NavTrain>();
		}
	}
	void Update(){}
	
	
	public void OpenDoors(Door doors)
	{
		// Any value other than LEFT_DOORS plays the right-side clips.
		if(doors == Door.LEFT_DOORS)
		{
			anim.clip = openLeftDoors;
			anim.Play();
		}
		else
		{
			anim.clip = openRightDoors;
			anim.Play();
		}
	}
	
	public void CloseDoors(Door doors)
	{
		if(doors == Door.LEFT_DOORS)
		{
			anim.clip = closeLeftDoors;
			anim.Play();
		}
		else
		{
			anim.clip = closeRightDoors;
			anim.Play();
		}
	}
	
	public void Launch(bool doLaunch)
	{
		lights.SetActive(doLaunch);
		if(doLaunch)
		{
			rigidbody.isKinematic = false;
			// Moves the NavTrain target index three steps ahead before driving resumes, wrapping
			// round the route as NavTrain's own step does.
			trainNT.cnp = (trainNT.cnp + trainNT.npInc * 3) % (trainNT.navPointsParent.GetComponentsInChildren<Transform>().Length - 1);
			trainNT.enabled = true;
			trainNT.maxSpeedMult = maxSpeedMult;
			// A zero brake multiplier means the train starts with no braking applied.
			trainNT.maxBrakeFrictionMult = 0;
		}
		else
		{
			rigidbody.isKinematic = true;
			trainNT.enabled = false;
			trainNT.maxSpeedMult = 0;
		}
	}
}
