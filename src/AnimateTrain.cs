/*
 * Eases this object toward Target each physics step. Within 0.05 units, an on-screen button opens
 * the doors and starts the people walking. After the doors have been open more than 5 seconds, the
 * same button closes them, and more than 2 seconds later the next mini scene is requested. Reload
 * puts the object and the people back at the start so the sequence can run again.
 */
using UnityEngine;

public class AnimateTrain : MonoBehaviour {
	public Transform Target;
	
	Vector3 startPos;
	
	Rect doorButtonRect;

	bool? doorsIsOpen = null;//null - railway, true - opened, false - closed
	float doorTimer;
	
	Transform tform;
	
	public Texture2D openDoorTexture;
	public Texture2D closeDoorTexture;
	
	GUIStyle buttonStyle;
	
	public AnimationClip openDoors;
	public AnimationClip closeDoors;
	
	public Animation[] peopleAnimations;
	
	void Awake()
	{	
		tform = transform;
		startPos = tform.position;
		doorsIsOpen = null;
		// The button is inset 2.5% and 5% from the top-left and sized 15% of each screen side, so
		// 1920x1080 gives a 288x162 button at (48, 54).
		doorButtonRect = new Rect(Screen.width * 0.025f,
								  Screen.height * 0.05f,
								  Screen.width * 0.15f,
								  Screen.height * 0.15f);
		
		buttonStyle = new GUIStyle();
		buttonStyle.alignment = TextAnchor.MiddleCenter;
	}
	
	void Start()
	{
		SoundPlayer.PlaySound("metroarrive");
		SoundPlayer.PlaySound("signal_arrive");
	}
	
	void FixedUpdate()
	{
		const bool opened = true;
		tform.position = Vector3.Lerp(tform.position, Target.position, Time.deltaTime);
		
		
		//DOORS OPENED
		if(doorsIsOpen == opened)
		{
			doorTimer += Time.deltaTime;
		}
		
		//DOORS CLOSED
		if(doorsIsOpen == false)
		{
			doorTimer += Time.deltaTime;
			if(doorTimer > 2f)
			{
				MiniSceneDirector.Instance.NextScene();
			}
		}
	}
	
	public void Reload()
	{
		Debug.Log("reload");
		doorsIsOpen = null;
		foreach(Animation a in peopleAnimations)
		{
			a.Play("init");
		}
		tform.position = startPos;
	}
	
	void OnGUI()
	{
		const bool opened = true;
		if(Vector3.Distance(tform.position, Target.position) < 0.05f)
		{
			Texture2D t;
			
			// The button shows only before the doors have opened, or once they have stayed open
			// more than 5 seconds; after closing it never reappears until Reload.
			if(doorsIsOpen == null || (doorsIsOpen == opened && doorTimer > 5f))
			{
			
				// Before opening, the open texture is shown; during the open state, the close
				// texture is shown.
				t = (doorsIsOpen != opened) ? openDoorTexture : closeDoorTexture;
				if(GUI.Button(doorButtonRect, t, buttonStyle))
				{
					if(doorsIsOpen == null)
					{
						//open doors
						animation.clip = openDoors;
						animation.Play();
						
						foreach(Animation a in peopleAnimations)
						{
							// PlayQueued waits for each person's current clip to finish before
							// "move" starts.
							a.PlayQueued("move");
						}
	
						doorsIsOpen = opened;
						doorTimer = 0;
					}
					else if(doorsIsOpen == opened)
					{						
						animation.clip = closeDoors;
						animation.Play();
	
						doorsIsOpen = false;
						doorTimer = 0;
					}
				}
			}
			
		}
	}
}
