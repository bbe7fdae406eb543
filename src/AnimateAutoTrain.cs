/*
 * Parks the train with its own driving off, then each physics step eases it toward target and runs
 * a door sequence. doorsIsOpen is null while arriving, true while open and false once closed.
 * Within 0.05 units the chosen doors open once. More than 5 seconds later they close, and more
 * than 2 seconds after that the bounds return, the mini scene advances and the train is
 * relaunched.
 */
using UnityEngine;

public class AnimateAutoTrain : MonoBehaviour
{
	public Transform target;
	public AutoTrain train;
	public GameObject dynamicBounds;
	public Door doors;

	float doorTimer;
	Transform tform;

	bool? doorsIsOpen = null;

	void OnEnable()
	{
		dynamicBounds.SetActive(true);
		doorsIsOpen = null;
		train.Launch(false);
		tform = train.transform;
		doorTimer = 0;
	}

	void FixedUpdate()
	{
		const bool opened = true;
		// Each step covers a deltaTime share of the remaining gap, so with a 0.02 step the train
		// moves 2% of it and slows as it nears.
		tform.position = Vector3.Lerp(tform.position, target.position, Time.deltaTime);
		if(Vector3.Distance(tform.position, target.position) < 0.05f)
		{
			//OPEN DOORS
			if(doorsIsOpen == null)
			{
				train.OpenDoors(doors);
				doorsIsOpen = opened;
				doorTimer = 0;

				dynamicBounds.SetActive(false);
			}
		}

		//DOORS OPENED
		if(doorsIsOpen == opened)
		{
			doorTimer += Time.deltaTime;
		}
		//CLOSE DOORS
		if(doorsIsOpen == opened && doorTimer > 5f)
		{
			train.CloseDoors(doors);
			doorsIsOpen = false;
			doorTimer = 0;
		}

		//DOORS CLOSED
		if(doorsIsOpen == false)
		{
			doorTimer += Time.deltaTime;
			if(doorTimer > 2f)
			{
				dynamicBounds.SetActive(true);

				MiniSceneDirector.Instance.NextScene();
				train.Launch(true);
			}
		}
	}
}
