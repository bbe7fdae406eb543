/*
 * Drives the linked NavTrain from an immediate-mode GUI overlay. Each OnGUI call posts the rounded
 * rigidbody speed to the shared top-left text. Two vertical sliders set NavTrain's speed and brake
 * multipliers, and a button toggles boost, drawn in the style that matches its current state.
 * Layout is computed once in Start from the screen size, and OnDisable clears the speed text.
 */
using UnityEngine;

public class CameraNT : MonoBehaviour
{
	
	Rect switchCameraButtonRect;
	Rect sliderAccelRect;
	Rect sliderBrakeRect;
	Rect reversButtonRect;
	Rect boostButtonRect;
	
	public GUIStyle sliderAccel;
	public GUIStyle thumbAccel;
	public GUIStyle sliderBrake;
	public GUIStyle thumbBrake;
	public GUIStyle textStyle;
	public GUIStyle boostEnabled;
	public GUIStyle boostDisabled;
	public GUIStyle reversEnabled;
	public GUIStyle reversDisabled;
	
	public NavTrain NT;
	bool isFirstPerson;
	float x;
	float y;
	Transform tform;
	int currentLoopedSound;
	
	void Start()
	{
		// The integer overload excludes the upper bound, giving 1, 2 or 3.
		currentLoopedSound = Random.Range(1, 4);
		tform = transform;
		x = tform.eulerAngles.y;
		y = tform.eulerAngles.x;
				
		float width = Screen.width * 0.05f;
		float height = Screen.height * 0.4f;
		// Buttons are square, an eighth of the shorter screen side, so 1920x1080 gives 135 pixels.
		float buttonSize = Mathf.Min(Screen.width, Screen.height) / 8f;
		
		sliderAccelRect = new Rect(Screen.width * 0.1f, Screen.height * 0.35f, width, height);
		sliderBrakeRect = new Rect(Screen.width * 0.85f, Screen.height * 0.35f, width, height);
		reversButtonRect = new Rect(Screen.width * 0.1f, Screen.height * 0.1f, buttonSize, buttonSize);
		boostButtonRect = new Rect(Screen.width * 0.085f, Screen.height * 0.2f, buttonSize, buttonSize);
		
		thumbAccel.fixedWidth = width;
		// Each thumb is a tenth of its slider's height and matches its width.
		thumbAccel.fixedHeight = height / 10f;
		thumbBrake.fixedWidth = width;
		thumbBrake.fixedHeight = height / 10f;
	}
	
	bool breaked = false;
	float breakDelay = 3f;
	
	void OnGUI()
	{
		UserInterface.Instance.LeftUpText = Mathf.RoundToInt(NT.rigidbody.velocity.magnitude) + " km/h";
		
		// Top value 1 and bottom value 0 mean dragging up raises the multiplier.
		NT.maxSpeedMult = GUI.VerticalSlider(sliderAccelRect, NT.maxSpeedMult, 1f, 0f, sliderAccel, thumbAccel);
		NT.maxBrakeFrictionMult = GUI.VerticalSlider(sliderBrakeRect, NT.maxBrakeFrictionMult, 1f, 0f, sliderBrake, thumbBrake);
		
		if(NT.boostEnabled)
		{
			if(GUI.Button(boostButtonRect, string.Empty, boostEnabled))
			{
				NT.boostEnabled = false;
			}
		}
		else
		{
			if(GUI.Button(boostButtonRect, string.Empty, boostDisabled))
			{
				NT.boostEnabled = true;
				// The sound plays only when boost is switched on, not when it is switched off.
				SoundPlayer.PlaySound("nabiraet skorost");
			}
		}
	}
	
	void OnDisable()
	{
		UserInterface.Instance.LeftUpText = string.Empty;
	}
}
