/*
 * A gesture carries its kind, screen position and speed, and is handed to listeners through
 * OnGesture.
 */
using UnityEngine;

public struct Gesture {
	public GestureType type;
	public Vector3 pos;
	public Vector3 speed;
}

public interface GestureListener {
	void OnGesture(Gesture gesture);
}

public enum GestureType {
	TAP,
	TOUCH_UPDATE,
	SWIPE
}
