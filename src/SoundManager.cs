/*
 * Plays each effect once through this object's single AudioSource, at a fixed volume per clip. It
 * keeps the object across scene loads under a fixed name, so other code can find it by that name.
 * Update moves it to the main camera's position every frame.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip explosion;
	public AudioClip coin;
	public AudioClip laser1;
	
	public AudioClip laser2;
	public AudioClip bonus;
	public AudioClip shield;
	
	
	// Use this for initialization
	void Awake () {
		gameObject.name= "SoundManager";
	 	DontDestroyOnLoad(this); 
	}
	
	public void playExp(){
		GetComponent<AudioSource>().PlayOneShot(explosion);
	}
	
	public void playCoin(){
		GetComponent<AudioSource>().pitch = 1f;
		GetComponent<AudioSource>().PlayOneShot(coin);
	}
	
	public void playLaser(){
		GetComponent<AudioSource>().PlayOneShot(laser1, 0.3f);
	}
	
	
	public void playBonus(){
		GetComponent<AudioSource>().pitch = 1f;
		GetComponent<AudioSource>().PlayOneShot(bonus,0.5f);
	}
	
	public void playShield(){
		GetComponent<AudioSource>().pitch = 1f;
		GetComponent<AudioSource>().PlayOneShot(shield, 0.2f);
	}
	
	
	// Update is called once per frame
	void Update () {
		transform.position=Camera.main.transform.position;
	}
}
