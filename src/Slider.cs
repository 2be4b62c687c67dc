/*
 * Scrolls _slider vertically by drag, with inertia. A down records where the pointer and the
 * slider started. Each move sets y to the start plus the pointer's vertical offset and keeps that
 * step as speed. On release, a slow slider snaps back inside minY..maxY; a fast one coasts in
 * Update, losing 5% a frame. Update also ends a drag after five frames with no input events.
 */
using UnityEngine;
using Holoville.HOTween;

public class Slider : MonoBehaviour {
	
	public GlobalManager GlobalMgr;
	public GameObject _slider;
	public float maxY;
	public float minY;
	private Vector2 sliderPosStart;
	private Vector2 touchPosStart;
	
	private float oldPosY;
	
	private float speed;
	private bool drag;
	
	private int mouseOutTimer;
	private bool startTouhHere;
	
	
	public float screenWidth;
	public float screenHeight;
	public float aspectRatioMultiplier;
	
	
	// Use this for initialization
	void Start () {
		GlobalMgr = GameObject.Find("GlobalManager").GetComponent<GlobalManager>();
		
		screenWidth = 1024;
		screenHeight = 768;
		
		// Maps screen pixels into a virtual space 768 units high, with width following the real
		// aspect: at 1920x1080 the multiplier is 768/1080≈0.711 and screenWidth≈1365.
		aspectRatioMultiplier =screenHeight/Screen.height;
		screenWidth = Screen.width*aspectRatioMultiplier;
	}
	
	
	public Vector2 getMousePos(){
			// Origin is the screen centre, so at 1920x1080 the pixel (960,540) maps to (0,0).
			return new Vector2(Input.mousePosition.x*aspectRatioMultiplier-screenWidth*.5f, Input.mousePosition.y*aspectRatioMultiplier-screenHeight/2);	
	}
	
	
	void OnMouseDownHit(){
		speed = 0;
			touchPosStart = getMousePos();
			sliderPosStart.x = _slider.transform.localPosition.x;
			sliderPosStart.y = _slider.transform.localPosition.y;
		
		drag = true;
		mouseOutTimer = 0;
	
		startTouhHere = true;
		
		
		GlobalMgr.disconnectTimer = 0;
	}
	
	void OnMouseStationaryHit(){
		OnMouseDownHit();
	}
	
	
	
	void OnMouseCanceledHit(){
		OnMouseUpHit();
	}
	
	void OnMouseMovedHit(){
		if(startTouhHere == false){
			OnMouseDownHit();
		}
		
		
		oldPosY = _slider.transform.localPosition.y;
		_slider.transform.localPosition = new Vector3(_slider.transform.localPosition.x, sliderPosStart.y+getMousePos().y-touchPosStart.y, _slider.transform.localPosition.z);
		
		speed = (_slider.transform.localPosition.y - oldPosY);
		drag = true;
		mouseOutTimer = 0;
	}
	
	void OnMouseUpHit(){
		drag = false;
		// 100 pushes the counter past 5, so Update will not release again until a new touch resets
		// it.
		mouseOutTimer = 100;
		if(speed <= 0.5f && speed >= -0.5f){
			checkMinMax();
		}
		startTouhHere = false;
	}
	
	
	void checkMinMax(){
		if(_slider.transform.localPosition.y < minY){
			HOTween.To(_slider.transform, 0.25f, "localPosition", new Vector3(_slider.transform.localPosition.x, minY, _slider.transform.localPosition.z));
			speed = 0;
		}
		
		if(_slider.transform.localPosition.y > maxY){
			HOTween.To(_slider.transform, 0.25f, "localPosition", new Vector3(_slider.transform.localPosition.x, maxY, _slider.transform.localPosition.z));
			speed = 0;
		}	
	}
	
	
	public void slideToBottom(){
		speed = 10;
	}
	
	
	// Update is called once per frame
	void Update () {
			
		mouseOutTimer++;
		if(mouseOutTimer == 5){
			OnMouseUpHit();
		}
		
		
			if(!drag){
				
					if(speed > .5f || speed < -0.5f){
						_slider.transform.localPosition = new Vector3(_slider.transform.localPosition.x, _slider.transform.localPosition.y+speed, _slider.transform.localPosition.z);
						// 10 becomes 9.5, then 9.025, until |speed| reaches 0.5 or below and
						// coasting stops.
						speed *= .95f;
						checkMinMax();
					}
				
			}
		
	}
}
