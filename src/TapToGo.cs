/*
 * Drives a CharacterController from gestures. A tap raycasts from the camera and sets a walk
 * target, a drag turns the object by the horizontal finger movement, and a swipe starts a spin
 * that decays. OnGesture only sets state, and FixedUpdate moves toward the target and applies the
 * spin. The object registers with GestureRecognizer while enabled and ignores gestures while the
 * interface shows the game menu.
 */
using UnityEngine;

public class TapToGo : MonoBehaviour,GestureListener
{
    public Camera camera;
    public CharacterController cc;
    public float speed;
    public float near;
    public int[] ignoreRaycast;
    public float rotateSensivity = 0.5f;

    private int mask;
    private Vector3 target;
    private bool go;

    private Vector3 rotateSpeed;
    private bool rotate;

    private void Start () {
        // Starts with all layers on and clears one bit per listed layer; r&31 keeps the shift
        // within 0 to 31, so listing 2 clears bit 4.
        mask = -1;
        foreach (int r in ignoreRaycast) {
            mask &= ~(1<<(r&31));
        }
        go = false;
        if (cc == null)
            cc = gameObject.GetComponent<CharacterController>();
    }

    public void OnGesture(Gesture gesture) {
        if(UserInterface.Instance.Mode == InterfaceMode.GameMenu){
        	return;
        }
        switch (gesture.type) {
            case GestureType.TAP:
                Ray ray = camera.ScreenPointToRay(gesture.pos);
                RaycastHit hit;
                if (Physics.Raycast(ray,out hit,100,mask)) {
                    target = hit.point;
                    go = true;
                    rotate = false;
                }
                break;
            case GestureType.TOUCH_UPDATE:
                go = false;
                rotate = false;
                transform.Rotate(-transform.up*gesture.speed.x*rotateSensivity,Space.World);
                break;
            case GestureType.SWIPE:
                go = false;
                rotate = true;
                rotateSpeed = -gesture.speed*rotateSensivity;
                break;
        }
    }

    private void FixedUpdate() {
        if (go) {
            Vector3 dir = target-transform.position;
            // Height is ignored, so the target counts as reached once it is within near
            // horizontally.
            dir.y = 0;
            if (dir.magnitude < near) {
            	go = false;
            } else {
            	cc.Move(speed*Time.deltaTime*dir.normalized);
                if (!cc.isGrounded) {
                    // Gravity is added as a displacement only while the controller is not
                    // grounded.
                    cc.Move(Time.deltaTime*Physics.gravity);
                }
        		// The facing eases toward the walk direction instead of snapping to it.
        		transform.forward = Vector3.Lerp(transform.forward,dir.normalized,Time.deltaTime);
            }
        }

        if (rotate) {
            transform.Rotate(transform.up*rotateSpeed.x,Space.World);
            // The spin shrinks by 0.8 on each step and stops below 1; starting at 10, it stops
            // after 11 steps.
            rotateSpeed *= 0.8f;
            if (rotateSpeed.magnitude < 1) {
                rotate = false;
            }
        }
    }

    private void OnEnable() {
        GestureRecognizer.Instance.AddListener(this);
    }

    private void OnDisable() {
        GestureRecognizer.Instance.RemoveListener(this);
    }
}
