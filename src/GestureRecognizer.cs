/*
 * Turns the first touch into gestures for registered listeners. Update dispatches on the touch
 * phase: Began resets the timer and start position, and each Moved or Stationary frame sends a
 * TOUCH_UPDATE with the position change since the last frame and stores that change. Ended
 * averages the stored changes and sends a SWIPE or a TAP. Listeners subscribe through the static
 * Instance set in Awake, so Awake must run before any listener registers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GestureRecognizer : MonoBehaviour {
    private float tapTimer = 0;
    private Vector3 prevPosition = Vector3.zero;
    private bool touched = false;

    /// <summary>
    /// Keeps only the last five per-frame position changes, so a swipe reflects the end of the
    /// drag.
    /// </summary>
    private CircularBuffer<Vector3> speed = new CircularBuffer<Vector3>(5);

    public float swipeSensivity = 10;
    public float maxTapDelay = 2;
    public float maxTapSpeed = 0.5f;

    private List<GestureListener> listeners = new List<GestureListener>();

    /// <summary>
    /// Set in Awake; if several recognizers exist, the last one to wake is used.
    /// </summary>
    private static GestureRecognizer instance;
    public static GestureRecognizer Instance {
        get { return instance; }
    }

    public void AddListener(GestureListener listener) {
        listeners.Add(listener);
    }

    public void RemoveListener(GestureListener listener) {
        listeners.Remove(listener);
    }

    private void Awake() {
        instance = this;
    }

    private void Start () {
        touched = false;
    }

    private void PropagateGesture(Gesture gesture) {
        foreach (GestureListener listener in listeners) {
            listener.OnGesture(gesture);
        }
    }

    private void TouchUpdate(Vector3 pos) {
        Gesture gesture;
        gesture.type = GestureType.TOUCH_UPDATE;
        gesture.pos = pos;
        gesture.speed = Vector3.zero;
        if (touched) {
            // Speed is the position change per frame in screen pixels, not per second.
            gesture.speed = gesture.pos - prevPosition;
            speed.Add(gesture.speed);
            tapTimer += Time.deltaTime;
        }
        prevPosition = gesture.pos;
        PropagateGesture(gesture);
    }

    private void Swipe(Vector3 pos, Vector3 speed) {
        Gesture gesture;
        gesture.type = GestureType.SWIPE;
        gesture.pos = pos;
        gesture.speed = speed;
        PropagateGesture(gesture);
    }

    private void Tap(Vector3 pos) {
        Gesture gesture;
        gesture.type = GestureType.TAP;
        gesture.pos = pos;
        gesture.speed = Vector3.zero;
        PropagateGesture(gesture);
    }

    private void TouchBegan(Vector3 pos) {
        prevPosition = pos;
        tapTimer = 0;
        touched = true;
    }

    private void TouchEnd(Vector3 pos) {
        touched = false;
        Vector3 speed = Vector3.zero;
        // Averages up to five stored deltas; with none stored the speed stays zero.
        for (int i=0;i<this.speed.EffectiveLength;i++) {
            speed += this.speed.GetValue(i);
        }
        if (this.speed.EffectiveLength > 0) {
            speed /= this.speed.EffectiveLength;
        }
        // An average above swipeSensivity pixels per frame is a swipe. A slow, short touch (under
        // maxTapSpeed and maxTapDelay seconds) is a tap, and anything between sends nothing.
        if (speed.magnitude > swipeSensivity) {
            Swipe(pos,speed);
        } else if (tapTimer < maxTapDelay && speed.magnitude < maxTapSpeed) {
            Tap(pos);
        }
        tapTimer = 0;
        this.speed.Clear();
    }

    private void Update() {
        if (Input.touchCount > 0) {
            // Only the first touch is read; further fingers are ignored.
            switch (Input.touches[0].phase) {
                case TouchPhase.Began:
                    TouchBegan(Input.touches[0].position);
                    break;
                // A cancelled touch drops the stored deltas without sending a gesture.
                case TouchPhase.Canceled:
                    touched = false;
                    speed.Clear();
                    break;
                case TouchPhase.Moved:
                    TouchUpdate(Input.touches[0].position);
                    touched = true;
                    break;
                case TouchPhase.Stationary:
                    TouchUpdate(Input.touches[0].position);
                    touched = true;
                    break;
                case TouchPhase.Ended:
                    TouchEnd(Input.touches[0].position);
                    break;
            }
        }
    }
}
