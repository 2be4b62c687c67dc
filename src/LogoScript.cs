/*
 * Splash screen: fades the logo sprite to white over 0.5 s and creates a GlobalManager from
 * Resources. After a 4 s delay it fades to black, then loads main_menu.
 */
using UnityEngine;
using Holoville.HOTween;

public class LogoScript : MonoBehaviour {

	tk2dSprite logoSprite;
	// Use this for initialization
	void Start () {
		logoSprite = GetComponent<tk2dSprite>();
		HOTween.To(logoSprite,0.5f,new TweenParms().Prop("color",Color.white));
		HOTween.To(logoSprite,0.5f,new TweenParms().Prop("color",Color.black).Delay(4).OnComplete(loadMenu));

		var _globalResourse = Resources.Load ("GlobalManager") as GameObject;
		GameObject.Instantiate(_globalResourse);
	}

	void loadMenu() {
		Application.LoadLevel("main_menu");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
