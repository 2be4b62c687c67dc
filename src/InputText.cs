/*
 * Shows one text field, drawn with a tk2dTextMesh and a blinking cursor child, and fills it from
 * the on-screen TouchScreenKeyboard. A tap (OnMouseUpHit) opens the keyboard, focuses this field
 * and unfocuses every field in otherInputs. On each frame, a focused field copies the keyboard
 * text into inputName, cuts it to maxChars, redraws it and moves the cursor to follow the text.
 * init must run before Update or setFocus, because it finds the text and cursor children that they
 * use.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class InputText : MonoBehaviour {
	private MenuManager MenuMgr;
	public int maxChars = 14;
	public bool alignLeft;
	private bool textChanged;
	public List<InputText> otherInputs = new List<InputText>();
	public bool isFocus = true;
	private tk2dTextMesh textMesh;
	private Transform cursor;
	private float blinkTimer;
	private string defaultName = "Type Your Name Here...";
	public string inputName = string.Empty;
	private string newText = string.Empty;
	private float scale;
	private int focusTimer = 15;
	public bool initWithNameInside = true;
	public bool multiline;
	void Start() {
		if(GameObject.Find("MenuManager")) {
			MenuMgr = GameObject.Find ("MenuManager").GetComponent<MenuManager>();
		}
		init();
	}
	
	public void init() {
		textMesh = transform.Find("text").gameObject.GetComponent<tk2dTextMesh>();
		cursor = transform.Find("cursor");
		// Inverse of the x scale, which turns world-space renderer extents into local units for
		// the cursor offset; an x scale of 2 gives 0.5.
		scale = 1/ transform.localScale.x;
		if(transform.parent.Find("warning")) {
			GameObject warning = transform.parent.Find ("warning").gameObject;
			warning.SetActive(false);
		}
		textMesh.maxChars = maxChars;	

		if(!MenuMgr && GameObject.Find("MenuManager")) {
			MenuMgr = GameObject.Find ("MenuManager").GetComponent<MenuManager>();
		}
		// The stored player name is shown only when a MenuManager exists, its GlobalMgr reports a
		// name was entered, and initWithNameInside is set; otherwise the field starts empty.
		if(MenuMgr && MenuMgr.GlobalMgr.nameEntered && initWithNameInside) {
			inputName = MenuMgr.GlobalMgr.playerName;
		}else{
			inputName = string.Empty;	
		}
		textMesh.text = inputName;
		setFocus(isFocus);
	}

	public void initPromoCode() {
		inputName = string.Empty;
		textMesh.text = inputName;
	}

	public void openKeyboard() {
		keyb = TouchScreenKeyboard.Open(inputName, TouchScreenKeyboardType.Default, false, false, false, true,"textPlace..");
	}

	private TouchScreenKeyboard keyb;
	public void setText(string _text) {
		inputName  = _text;
	}


	void OnMouseUpHit() {
		openKeyboard();
		setFocus(true);
		
		if(otherInputs.Count>0) {
			for(int i = 0; i< otherInputs.Count;i++) {
				otherInputs[i].setFocus(false);
			}
		}
	}

	public void setFocus(bool _focus) {
		if(_focus) {
			cursor.gameObject.SetActive(true);
			isFocus = true;
		}else{
			cursor.gameObject.SetActive(false);
			isFocus = false;
		}
	}

	void Update() {
		if(isFocus) {
			if(keyb!=null) {
				var _text = keyb.text;
				if(_text.Length > maxChars) {
					// Keeps the first maxChars characters: with maxChars 14 and 20 typed,
					// Remove(14, 6) drops the last six.
					_text = _text.Remove(maxChars,_text.Length-maxChars);
				}
				inputName = _text;
			}
			textMesh.text = inputName;
			if(!alignLeft) {
				// extents.x is half the rendered width, so this puts the cursor 7 units past the
				// right edge of text centred on this object; the alignLeft branch uses the full
				// width, measured from the text's own x.
				cursor.localPosition = new Vector3(textMesh.GetComponent<Renderer>().bounds.extents.x*scale+7,0,-1);
			}else{
				if(inputName.Length == 0) {
					cursor.localPosition = new Vector3(textMesh.transform.localPosition.x+textMesh.GetComponent<Renderer>().bounds.extents.x*2*scale+7,0,-1);	
				}else{
					cursor.localPosition = new Vector3(textMesh.transform.localPosition.x+textMesh.GetComponent<Renderer>().bounds.extents.x*2*scale+7,-textMesh.GetComponent<Renderer>().bounds.extents.y*2+30,-1);	
				}
			}
			// Flips the cursor on or off every half second while focused.
			blinkTimer+=Time.deltaTime;
			if(blinkTimer >= 0.5f) {
				cursor.gameObject.SetActive(!cursor.gameObject.activeSelf);
				blinkTimer = 0;
			}
		}
	}
}
