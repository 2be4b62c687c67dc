/*
 * Turns a touch or mouse press on the stick into a direction and a knob offset. The hit callbacks
 * record the touch position and set dragging. While dragging, each Update rotates the object
 * toward the touch and slides the middle knob out up to 85 units, keeping middle and arrows
 * unrotated. Two frames without a callback release it, and the knob then eases back to zero.
 */
using UnityEngine;


public class Joystick : MonoBehaviour {
	private Camera guiCam;
	private float halfWidth;

	private float ratioWidth;
	
	private float mDx;
	private float mDy;
	public float mAngle;
	public float angle;
	private float distance;
	public bool dragging;
	private int touchIndex;
	private float touchX;
	private float touchY;
	
	public bool leftSide = true;
	private Transform middle;
	private Transform arrows;



	void Start() {
		guiCam = GameObject.Find("guiCamera").GetComponent<Camera>();
		// Scales screen pixels to a 1024-wide reference, so the 85-unit limit covers the same
		// share of any screen width.
		ratioWidth = 1024f / Screen.width;

		middle = transform.Find("middle");
		arrows = transform.Find("arrows");
	}
	private int noTouchFrames = 0;

	private void OnMouseDownHit(int _touchIndex) {
		dragging = true;
		noTouchFrames = 0;
	
		touchIndex = _touchIndex;
		
		if(touchIndex >= 0) {
			touchX = Input.touches[touchIndex].position.x;
			touchY = Input.touches[touchIndex].position.y;	
		}else{
			touchX = Input.mousePosition.x;
			touchY = Input.mousePosition.y;
		}
	}

	private void OnMouseStationaryHit(int _touchIndex) {
		OnMouseDownHit(_touchIndex);
	}	
	private void OnMouseCanceledHit(int _touchIndex) {
		OnMouseUpHit(_touchIndex);
	}
	private void OnMouseMovedHit(int _touchIndex) {
		OnMouseDownHit(_touchIndex);
	}

	private void OnMouseUpHit(int _touchIndex) {
		dragging = false;
	}


	void Update() {
		if(dragging) {
			noTouchFrames++;
			// Every hit callback resets noTouchFrames, so reaching 2 means two Updates passed with
			// no callback.
			if(noTouchFrames == 2) {
				OnMouseUpHit(0);
			}
		}
		if(dragging) {

			Vector3 origin = guiCam.WorldToScreenPoint(transform.position);
		
			mDx = touchX - origin.x;
			mDy = touchY - origin.y;

			mAngle = Mathf.Atan2(mDy,mDx);

			// Radians to degrees; a touch straight above the origin gives 90.
			angle = mAngle/Mathf.PI * 180;
			transform.rotation = Quaternion.Euler(0,0,angle);
			distance = Mathf.Sqrt(mDx*mDx+mDy*mDy) * ratioWidth;
			if(distance > 85) {
				distance = 85;
			}			
			middle.localPosition = new Vector3(distance,0,0);

			if(arrows) {
				arrows.rotation = Quaternion.identity;
			}
			middle.rotation = Quaternion.identity;
		}else{
			if(middle.localPosition.x > 0.5f) {
				// Shrinks the offset by 20% each frame, so 85 becomes 68, then 54.4, until a value
				// under 0.5 snaps to zero.
				middle.localPosition = new Vector3(middle.localPosition.x*0.8f,0,0);
			}else{
				middle.localPosition = Vector3.zero;
			}
			 
		}
	}
}
