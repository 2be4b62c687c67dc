/*
 * A pooled coin that is either simulated locally or mirrors received positions. masterStep flings
 * a new coin outward, pulls it toward the nearest active hero and publishes pos, and OnTriggerStay
 * then collects it. slaveStep stores received positions, and Update eases toward them.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	
	GameObject[] _heros;
	
	private float posZ = 500f;
		
	public bool _active = false;
	
		
	private bool lerpPos = true;

	private Vector3 lastPos = Vector3.zero;
	private Vector3 correctPos = Vector3.zero;

	private bool skipFrame = true;
	
	private float speed, pickUpSpeed, launchSpeed;
	
	public Vector2 pos = new Vector2(0,0);
	private int sendRate;
	private float fraction;

	float distance = Mathf.Infinity;
	float curDistance = Mathf.Infinity;
		
    void Start () {
		sendRate = GameObject.Find("GameManager").GetComponent<GameManager>().sendRate;
		GetComponent<Renderer>().enabled = _active;
    }
	
	/// <summary>
	/// Ignored while the coin is live; otherwise it starts in a random direction at 350–550 units
	/// per second.
	/// </summary>
	public void addCoin(float posX, float posY){
		if(!_active){
			transform.position = new Vector3(posX,posY,posZ);
			launchAngle = Random.Range(0f,360f)/180f*Mathf.PI;
			launchSpeed = Random.Range(350f,550f);
			speed = 0f;
			_active = true;
			GetComponent<Renderer>().enabled = _active;
		}
	}	
	
	float mDx,mDy,mAngle,launchAngle;
	bool isMine = false; 
	
	void OnTriggerStay(Collider other)
	{
		if(isMine && _active){
			if(other.gameObject.name == "hero" && other.GetComponent<Hero>().inUse){
				other.gameObject.GetComponent<Hero>().addCoin();
				_active = false;
				GetComponent<Renderer>().enabled = _active;				
			}
			if(other.gameObject.name == "Enemy"){
				_active = false;
				GetComponent<Renderer>().enabled = _active;				
			}
		}
	}
	
	public void masterStep(){
		isMine = true;
		GetComponent<Collider>().enabled = true;
		if(_active){
			_heros = GameObject.FindGameObjectsWithTag("hero");
			Transform nearestHero = null;
			distance = Mathf.Infinity;
			if(_heros.Length>0){
				foreach(GameObject tHero in _heros){
					mDx = tHero.transform.position.x - transform.position.x;
					mDy = tHero.transform.position.y - transform.position.y;
					
			        curDistance = mDx*mDx + mDy*mDy;
					if(curDistance < distance){
						if(tHero.name == "hero"){
							if(!tHero.GetComponent<Hero>().inUse)
								continue;
						}
			            nearestHero = tHero.transform;
			            distance = curDistance;                
			        }
				}
				if(nearestHero != null){
					mDx = nearestHero.position.x - transform.position.x;
					mDy = nearestHero.position.y - transform.position.y;
				}
			}
			// distance is squared, so this range is about 224 units; inside it the pull gains 12
			// per second against a decay of 2. speed moves the coin per frame without deltaTime,
			// while the launch burst, losing 1100 per second, lasts at most 0.5 s.
			if(distance < 50000f){
				mAngle = Mathf.Atan2(mDy,mDx);
				speed += 12f*Time.deltaTime;
			}
			speed -= 2f*Time.deltaTime;
			launchSpeed -= 1100f*Time.deltaTime;
			if(speed<0){
				speed = 0;
			}
			if(launchSpeed<0){
				launchSpeed = 0;
			}
			if(launchSpeed>0){
				transform.position = new Vector3(transform.position.x + launchSpeed*Time.deltaTime*Mathf.Cos(launchAngle),transform.position.y + launchSpeed*Time.deltaTime*Mathf.Sin(launchAngle),posZ);
			}
			if(speed>0){
				transform.position = new Vector3(transform.position.x + speed*Mathf.Cos(mAngle),transform.position.y + speed*Mathf.Sin(mAngle),posZ);
			}
		}
		pos.x = transform.position.x;
		pos.y = transform.position.y;
	}
	
	public void slaveStep(Vector2 _pos, bool newActive){
		isMine = false;
		GetComponent<Collider>().enabled = false;
		fraction = 0;
		correctPos = new Vector3(_pos.x,_pos.y,posZ);
		lastPos = transform.position;
		if(_active && !newActive){
			_active = newActive;			
			GetComponent<Renderer>().enabled = _active;
		}
		// A coin turning active snaps into place but stays hidden until the next slaveStep, when
		// skipFrame lets it show.
		if(!_active && newActive){
			transform.position = correctPos;
			lastPos = transform.position;
			if(skipFrame){
				skipFrame = false;
			}else{
				_active = newActive;
				GetComponent<Renderer>().enabled = _active;
				skipFrame = true;
			}
		}
	}

	void Update () {
		if(!isMine){
			if(lerpPos){
				mDx = correctPos.x - lastPos.x;
				mDy = correctPos.y - lastPos.y;
				// Jumps of 150 units or more snap instead of easing; fraction*sendRate reaches 1
				// after 1/sendRate seconds.
				if(mDx*mDx + mDy*mDy >= 150*150){
					lastPos = correctPos;
				}
				fraction = fraction + Time.deltaTime;
				transform.position = (Vector3.Lerp(lastPos,correctPos,fraction*sendRate));
			}else{
				transform.position = correctPos;
			}
		}
	}
}
