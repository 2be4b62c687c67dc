/*
 * Runs the menu scene. Awake finds or creates the shared GlobalManager. Start uses
 * GlobalMgr.showMenuType to choose the first panel, and button callbacks then swap full-screen
 * panels or open pop-ups over them. Full-screen panels change only through swapMenus, which
 * records the visible one in currentMenu. Pop-ups are toggled directly and raise
 * GlobalMgr.windowAllertActive while they are open. Player data (coins, skill points, per-ship
 * upgrades, hero type and level) lives on GlobalManager: this class edits it, redraws the upgrades
 * screen in setUpgrades and saves through GlobalMgr.saveGame. Update refreshes the timed badges
 * every 0.2 seconds and maps Escape to the back action of the current panel.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Every public menu GameObject must be assigned in the scene. The methods reach their children by
/// fixed names through Transform.Find, so a renamed or missing child gives null and the next
/// GetComponent or SetActive call throws.
/// </summary>
public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// Awake runs before Start, so GlobalMgr and its MenuMgr back-reference are set before Start or
	/// any button callback uses them.
	/// </summary>
	private void Awake()
	{
		// An existing object named GlobalManager is reused. Only when the scene search finds none
		// is a copy instantiated from the Resources prefab of the same name.
		if (GameObject.Find("GlobalManager") != null)
		{
			this.GlobalMgr = GameObject.Find("GlobalManager").GetComponent<GlobalManager>();
		}
		else
		{
			GameObject original = Resources.Load("GlobalManager") as GameObject;
			this.GlobalMgr = UnityEngine.Object.Instantiate(original).GetComponent<GlobalManager>();
		}
		// Registers this instance on GlobalManager so code holding only the GlobalManager can call
		// back into the menu.
		this.GlobalMgr.MenuMgr = this;
	}

	private void Start()
	{
		UnityEngine.Debug.Log("MenuManager Start");
		// Clears these GlobalManager flags every time the menu scene starts, before any panel is
		// chosen.
		this.GlobalMgr.gamePlayed = false;
		this.GlobalMgr.inRoomMenu = false;
		// guiCam is repointed at this scene's main camera, because the camera belongs to the scene
		// and GlobalManager does not.
		this.GlobalMgr.guiCam = Camera.main;
		// These transforms are cached once here. UpdateByTimer touches the badges every 0.2
		// seconds, and initMainMenu, showOffer and showScoresAndAchButtons tween them, so these
		// child paths must exist.
		this.badgeDoubleCoins = this.menuMain.transform.Find("Anchor (LowerLeft)/doubleCoins");
		this.badgeDoubleXp = this.menuMain.transform.Find("Anchor (LowerLeft)/doubleExp");
		this.badgeOffer = this.menuMain.transform.Find("Anchor (UpperRight)/badgeOffer");
		this.buttonAch = this.menuMain.transform.Find("Anchor (LowerRight)/btn_ach");
		this.buttonScores = this.menuMain.transform.Find("Anchor (LowerRight)/btn_scores");
		// Both warnings start hidden. enterNameOkPressed shows the name warning only when a name
		// fails the length check.
		this.enterNameWarning = this.menuEnterName.transform.Find("warning").gameObject;
		this.enterNameWarning.SetActive(false);
		this.enterNameInput = this.menuEnterName.transform.Find("inputText").GetComponent<InputText>();
		this.enterCodeWarning = this.menuPromoCode.transform.Find("warning").gameObject;
		this.enterCodeWarning.SetActive(false);
		this.enterCodeInput = this.menuPromoCode.transform.Find("inputText").GetComponent<InputText>();
		// showMenuType picks the entry screen. 1 is main, 2 is upgrades, 3 and 4 are the
		// disconnect panel with different messages, 5 is upgrades with the no-coins pop-up and 6
		// is main with the speed-up pop-up. Each branch sets all twelve panels explicitly. Any
		// other value leaves the panels as saved in the scene and currentMenu null.
		if (this.GlobalMgr.showMenuType == 1)
		{
			this.menuMain.SetActive(true);
			this.menuUpgrades.SetActive(false);
			this.menuCredits.SetActive(false);
			this.menuNoCoins.SetActive(false);
			this.menuResetPoints.SetActive(false);
			this.menuDisconnect.SetActive(false);
			this.menuSettings.SetActive(false);
			this.menuEnterName.SetActive(false);
			this.menuSendMessage.SetActive(false);
			this.menuMessageSent.SetActive(false);
			this.menuSpeedUp.SetActive(false);
			this.menuPromoCode.SetActive(false);
			// The ad counter advances for types 1, 2, 5 and 6 but not for the two disconnect
			// types.
			this.showFullscreenAd();
			this.initMainMenu();
			this.currentMenu = this.menuMain;
		}
		if (this.GlobalMgr.showMenuType == 2)
		{
			this.menuMain.SetActive(false);
			this.menuUpgrades.SetActive(true);
			this.menuCredits.SetActive(false);
			this.menuNoCoins.SetActive(false);
			this.menuResetPoints.SetActive(false);
			this.menuDisconnect.SetActive(false);
			this.menuSettings.SetActive(false);
			this.menuEnterName.SetActive(false);
			this.menuSendMessage.SetActive(false);
			this.menuMessageSent.SetActive(false);
			this.menuSpeedUp.SetActive(false);
			this.menuPromoCode.SetActive(false);
			this.setUpgrades();
			this.showFullscreenAd();
			this.currentMenu = this.menuUpgrades;
		}
		if (this.GlobalMgr.showMenuType == 3)
		{
			this.menuMain.SetActive(false);
			this.menuUpgrades.SetActive(false);
			this.menuCredits.SetActive(false);
			this.menuNoCoins.SetActive(false);
			this.menuResetPoints.SetActive(false);
			this.menuSettings.SetActive(false);
			this.menuDisconnect.SetActive(true);
			this.menuEnterName.SetActive(false);
			this.menuSendMessage.SetActive(false);
			this.menuMessageSent.SetActive(false);
			this.menuSpeedUp.SetActive(false);
			this.menuPromoCode.SetActive(false);
			// The disconnect label text is looked up in the current language table under a fixed
			// key.
			this.menuDisconnect.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["disconnectedlost"];
			this.currentMenu = this.menuDisconnect;
		}
		if (this.GlobalMgr.showMenuType == 4)
		{
			this.menuMain.SetActive(false);
			this.menuUpgrades.SetActive(false);
			this.menuCredits.SetActive(false);
			this.menuNoCoins.SetActive(false);
			this.menuResetPoints.SetActive(false);
			this.menuSettings.SetActive(false);
			this.menuDisconnect.SetActive(true);
			this.menuEnterName.SetActive(false);
			this.menuSendMessage.SetActive(false);
			this.menuMessageSent.SetActive(false);
			this.menuSpeedUp.SetActive(false);
			this.menuPromoCode.SetActive(false);
			this.menuDisconnect.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["disconnectedinactive"];
			this.currentMenu = this.menuDisconnect;
		}
		if (this.GlobalMgr.showMenuType == 5)
		{
			this.menuMain.SetActive(false);
			this.menuUpgrades.SetActive(true);
			this.menuCredits.SetActive(false);
			this.menuNoCoins.SetActive(false);
			this.menuResetPoints.SetActive(false);
			this.menuDisconnect.SetActive(false);
			this.menuSettings.SetActive(false);
			this.menuEnterName.SetActive(false);
			this.menuSendMessage.SetActive(false);
			this.menuMessageSent.SetActive(false);
			this.menuSpeedUp.SetActive(false);
			this.menuPromoCode.SetActive(false);
			this.setUpgrades();
			this.showFullscreenAd();
			this.currentMenu = this.menuUpgrades;
			// The no-coins pop-up opens after currentMenu is set to the upgrades panel.
			// hideNoCoins compares currentMenu with menuUpgrades to decide whether to redraw
			// upgrades when the pop-up closes.
			this.showNoCoins();
		}
		if (this.GlobalMgr.showMenuType == 6)
		{
			this.menuMain.SetActive(true);
			this.menuUpgrades.SetActive(false);
			this.menuCredits.SetActive(false);
			this.menuNoCoins.SetActive(false);
			this.menuResetPoints.SetActive(false);
			this.menuDisconnect.SetActive(false);
			this.menuSettings.SetActive(false);
			this.menuEnterName.SetActive(false);
			this.menuSendMessage.SetActive(false);
			this.menuMessageSent.SetActive(false);
			this.menuSpeedUp.SetActive(false);
			this.menuPromoCode.SetActive(false);
			this.showFullscreenAd();
			this.currentMenu = this.menuMain;
			this.initMainMenu();
			// The speed-up pop-up is layered over the main panel, so currentMenu stays menuMain
			// and Escape closes the pop-up first.
			this.showSpeedUp();
		}
		// Activate installs Play Games as the Social platform, so it has to run before
		// Social.localUser is read below.
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();
		// An already signed-in user skips the sign-in call: the score and achievement buttons
		// appear and the kill-count achievement is submitted at once. Otherwise
		// ProcessAuthentication does the same work on success.
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(this.ProcessAuthentication);
		}
		else
		{
			this.showScoresAndAchButtons();
			this.GlobalMgr.submitAchKillsCount(true);
		}
	}

	/// <summary>
	/// Callback for Social.localUser.Authenticate. The store manager's ad call at the end of each
	/// branch runs whether sign-in succeeds or fails.
	/// </summary>
	private void ProcessAuthentication(bool success)
	{
		if (success)
		{
			UnityEngine.Debug.Log("Social Authentication succes v1.2");
			this.showScoresAndAchButtons();
			this.GlobalMgr.submitAchKillsCount(true);
			// Both achievement loads only write what they receive to the debug log and change no
			// state. An empty array logs a single line instead.
			Social.LoadAchievementDescriptions(delegate(IAchievementDescription[] descriptions)
			{
				UnityEngine.Debug.Log("Social.LoadAchievementDescriptions Callback");
				if (descriptions.Length > 0)
				{
					UnityEngine.Debug.Log("Got " + descriptions.Length + " achievement descriptions");
					string text = "Achievement Descriptions:\n";
					foreach (IAchievementDescription achievementDescription in descriptions)
					{
						text += "\t" + achievementDescription.id + " " + achievementDescription.title + " " + achievementDescription.unachievedDescription + "\n";
					}
					UnityEngine.Debug.Log(text);
				}
				else
				{
					UnityEngine.Debug.Log("Failed to load achievement descriptions");
				}
			});
			Social.LoadAchievements(delegate(IAchievement[] achievements)
			{
				UnityEngine.Debug.Log("Social.LoadAchievements Callback");
				if (achievements.Length > 0)
				{
					UnityEngine.Debug.Log("Got " + achievements.Length + " achievement instances");
					string text = "My achievements:\n";
					foreach (IAchievement achievement in achievements)
					{
						text += "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
					}
					UnityEngine.Debug.Log(text);
				}
				else
				{
					UnityEngine.Debug.Log("No achievements returned");
				}
			});
			this.GlobalMgr.storeMgr.showChartboostAnyway();
		}
		else
		{
			UnityEngine.Debug.Log("Social Authentication failed");
			this.GlobalMgr.storeMgr.showChartboostAnyway();
		}
	}

	/// <summary>
	/// Slides the achievements and leaderboard buttons to fixed local positions over 0.3 seconds.
	/// It is called only once the user is known to be signed in.
	/// </summary>
	private void showScoresAndAchButtons()
	{
		HOTween.To(this.buttonAch, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-320f, 80f, 0f)));
		HOTween.To(this.buttonScores, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-200f, 80f, 0f)));
	}

	/// <summary>
	/// Wrapper so a UI button can open the on-screen keyboard for the name field.
	/// </summary>
	public void openKeyboard()
	{
		this.enterNameInput.openKeyboard();
	}

	/// <summary>
	/// Same as openKeyboard, but for the promo-code field.
	/// </summary>
	public void openKeyboardPromoCode()
	{
		this.enterCodeInput.openKeyboard();
	}

	/// <summary>
	/// A first-time player goes straight into a match with the current hero. Everyone else reaches
	/// the upgrades screen first.
	/// </summary>
	public void playPressed()
	{
		if (this.GlobalMgr.firstTimePlay)
		{
			// The hero level and type are published as player properties before loadLevel, so they
			// are set before the level is loaded. The same three-step sequence appears in
			// playUpgradesPressed and enterNameOkPressed.
			this.GlobalMgr.setPlayerProp("heroLevel", this.GlobalMgr.heroLevel);
			this.GlobalMgr.setPlayerProp("heroType", this.GlobalMgr.heroType);
			this.GlobalMgr.loadLevel();
		}
		else
		{
			this.swapMenus(this.menuMain, this.menuUpgrades);
			this.setUpgrades();
		}
	}

	/// <summary>
	/// Play button on the upgrades screen. It starts the match only once a name has been entered.
	/// </summary>
	public void playUpgradesPressed()
	{
		if (!this.GlobalMgr.nameEntered)
		{
			// Without a name the player is sent to the name panel with the keyboard open.
			// changeNickBySettings is false here, so a valid name then starts the match.
			this.swapMenus(this.menuUpgrades, this.menuEnterName);
			this.initEnterName();
			this.openKeyboard();
		}
		else
		{
			this.GlobalMgr.setPlayerProp("heroLevel", this.GlobalMgr.heroLevel);
			this.GlobalMgr.setPlayerProp("heroType", this.GlobalMgr.heroType);
			this.GlobalMgr.loadLevel();
		}
	}

	public void creditsPressed()
	{
		// The version label is refreshed each time credits open, e.g. appVersion "1.2" shows as
		// "v1.2".
		this.menuCredits.transform.Find("version").GetComponent<tk2dTextMesh>().text = "v" + this.GlobalMgr.appVersion;
		this.swapMenus(this.menuSettings, this.menuCredits);
	}

	public void creditsBackPressed()
	{
		// Back from credits returns to the main panel, even though creditsPressed opens credits
		// from the settings panel.
		this.swapMenus(this.menuCredits, this.menuMain);
	}

	public void settingsPressed()
	{
		this.swapMenus(this.menuMain, this.menuSettings);
		this.initSettings();
	}

	public void settingsBackPressed()
	{
		this.swapMenus(this.menuSettings, this.menuMain);
		// Saving on leaving settings persists any sound or nickname change made there.
		this.GlobalMgr.saveGame();
	}

	public void changeNickNamePressed()
	{
		// This flag tells enterNameOkPressed to return to settings instead of starting a match.
		// enterNameOkPressed clears it after a valid name.
		this.changeNickBySettings = true;
		this.swapMenus(this.menuSettings, this.menuEnterName);
		this.initEnterName();
		this.openKeyboard();
	}

	public void enterPromoCodePressed()
	{
		this.swapMenus(this.menuSettings, this.menuPromoCode);
		this.initPromoCode();
		this.openKeyboardPromoCode();
	}

	public void promocodeBackPressed()
	{
		// Clears the pop-up flag that enterCodeOkPressed and the promo-code result methods raise.
		this.GlobalMgr.windowAllertActive = false;
		this.swapMenus(this.menuPromoCode, this.menuSettings);
	}

	public void showSendMessage()
	{
		// Opens from whatever panel is current, but messageBack and messageSentOkPressed always
		// return to the main panel.
		this.swapMenus(this.currentMenu, this.menuSendMessage);
		this.initSendMessage();
	}

	public void messageBack()
	{
		this.swapMenus(this.menuSendMessage, this.menuMain);
	}

	public void messageSend()
	{
		if (this.menuSendMessage.transform.Find("input_name"))
		{
			UnityEngine.Debug.Log(this.menuSendMessage.transform.Find("input_name").GetComponent<InputText>().inputName);
		}
		// Reads the three input fields on the message panel by child name. Each must exist, or
		// GetComponent on a null Transform throws.
		string senderName = this.menuSendMessage.transform.Find("input_name").GetComponent<InputText>().inputName;
		string senderEmail = this.menuSendMessage.transform.Find("input_email").GetComponent<InputText>().inputName;
		string messageText = this.menuSendMessage.transform.Find("input_message").GetComponent<InputText>().inputName;
		string subject = WWW.EscapeURL("Neon Battleground Feedback").Replace("+", "%20");
		string body = "Name: " + senderName + "\nEmail: " + senderEmail + "\n" + messageText;
		body = WWW.EscapeURL(body).Replace("+", "%20");
		Application.OpenURL("mailto:office@studio.example?subject=" + subject + "&body=" + body);
		// The sent pop-up appears as soon as the URL is handed to the OS. Nothing here learns
		// whether a mail was actually sent.
		this.showMessageSent();
	}

	public void showMessageSent()
	{
		// showMessageSent and showMessageNoInternet share one pop-up and differ only in the
		// language key of its label.
		this.menuMessageSent.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["messagesent"];
		this.menuMessageSent.SetActive(true);
		this.GlobalMgr.windowAllertActive = true;
	}

	public void showMessageNoInternet()
	{
		this.menuMessageSent.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["messagenointernet"];
		this.menuMessageSent.SetActive(true);
		this.GlobalMgr.windowAllertActive = true;
	}

	public void messageSentOkPressed()
	{
		this.GlobalMgr.windowAllertActive = false;
		this.menuMessageSent.SetActive(false);
		// Closing the sent pop-up also leaves the message panel for the main panel.
		this.swapMenus(this.menuSendMessage, this.menuMain);
	}

	public void disconnectOkPressed()
	{
		this.swapMenus(this.menuDisconnect, this.menuMain);
		// initMainMenu runs again so the double-coins and double-XP badges slide in after a
		// disconnect.
		this.initMainMenu();
	}

	public void enterNameOkPressed()
	{
		// The accepted length is 5 to 14 characters inclusive. For example, "Ace" (3) shows the
		// warning, "Pilot" (5) passes, and a 15-character name is rejected.
		if (this.enterNameInput.inputName.Length < 5 || this.enterNameInput.inputName.Length > 14)
		{
			this.enterNameWarning.SetActive(true);
			// The warning is reset to half size first, so each failed try replays the elastic pop
			// to 1.4 times its size.
			this.enterNameWarning.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			HOTween.To(this.enterNameWarning.transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(1.4f, 1.4f, 1.4f)).Ease(EaseType.EaseOutElastic));
		}
		else
		{
			// The name is stored and saved before routing, so it persists whether the player goes
			// back to settings or into a match.
			this.GlobalMgr.playerName = this.enterNameInput.inputName;
			this.GlobalMgr.nameEntered = true;
			this.GlobalMgr.saveGame();
			if (this.changeNickBySettings)
			{
				this.changeNickBySettings = false;
				this.swapMenus(this.menuEnterName, this.menuSettings);
				this.initSettings();
			}
			else
			{
				this.GlobalMgr.setPlayerProp("heroLevel", this.GlobalMgr.heroLevel);
				this.GlobalMgr.setPlayerProp("heroType", this.GlobalMgr.heroType);
				this.GlobalMgr.loadLevel();
			}
		}
	}

	public void enterCodeOkPressed()
	{
		// The pop-up flag is raised before branching because every branch ends with the modal or a
		// pending store request; promocodeBackPressed clears it.
		this.GlobalMgr.windowAllertActive = true;
		Transform modal = this.menuPromoCode.transform.Find("modal");
		// An empty code sends no request. It shows the same failure modal as
		// promocodeResponseInvalid, with the same label key.
		if (this.enterCodeInput.inputName.Length < 1)
		{
			modal.gameObject.SetActive(true);
			modal.Find("label_invalid").gameObject.SetActive(true);
			modal.Find("label_invalid").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["promocodeused"];
			modal.Find("coins_sprite").gameObject.SetActive(false);
			modal.Find("coins_text").gameObject.SetActive(false);
			modal.Find("label_ok").gameObject.SetActive(false);
		}
		else if (this.GlobalMgr.promocodeTimer >= 300f)
		{
			// The code is sent to the store manager only once promocodeTimer has reached 300.
			// promocodeResponseOk and promocodeResponseInvalid are the public entry points that
			// display a result.
			this.GlobalMgr.storeMgr.checkPromoCode(this.enterCodeInput.inputName);
		}
		else
		{
			// Below 300 the same modal layout shows the wait message instead of a request.
			this.promocodeWait5min();
		}
	}

	public void promocodeResponseOk(string coinsCount)
	{
		// int.Parse throws on a non-numeric coinsCount, so nothing below (modal, coins, save)
		// happens in that case.
		int coinsAdded = int.Parse(coinsCount);
		this.GlobalMgr.windowAllertActive = true;
		Transform modal = this.menuPromoCode.transform.Find("modal");
		modal.gameObject.SetActive(true);
		modal.Find("label_invalid").gameObject.SetActive(false);
		modal.Find("coins_sprite").gameObject.SetActive(true);
		modal.Find("coins_text").gameObject.SetActive(true);
		modal.Find("coins_text").GetComponent<tk2dTextMesh>().text = coinsAdded.ToString();
		modal.Find("label_ok").gameObject.SetActive(true);
		modal.Find("label_ok").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["promocodgot"];
		// Coins are added and saved at once. Resetting promocodeTimer to 0 makes
		// enterCodeOkPressed show the wait message until the timer reaches 300 again.
		this.GlobalMgr.coins += coinsAdded;
		this.GlobalMgr.saveGame();
		this.GlobalMgr.promocodeTimer = 0f;
	}

	public void promocodeResponseInvalid()
	{
		this.GlobalMgr.windowAllertActive = true;
		// Same modal as promocodeResponseOk, but with the coin sprite, coin count and ok label
		// hidden and the invalid label shown.
		Transform modal = this.menuPromoCode.transform.Find("modal");
		modal.gameObject.SetActive(true);
		modal.Find("label_invalid").gameObject.SetActive(true);
		modal.Find("label_invalid").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["promocodeused"];
		modal.Find("coins_sprite").gameObject.SetActive(false);
		modal.Find("coins_text").gameObject.SetActive(false);
		modal.Find("label_ok").gameObject.SetActive(false);
	}

	public void promocodeWait5min()
	{
		this.GlobalMgr.windowAllertActive = true;
		// Identical layout to promocodeResponseInvalid; only the language key of the label
		// differs.
		Transform modal = this.menuPromoCode.transform.Find("modal");
		modal.gameObject.SetActive(true);
		modal.Find("label_invalid").gameObject.SetActive(true);
		modal.Find("label_invalid").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["promocodewait"];
		modal.Find("coins_sprite").gameObject.SetActive(false);
		modal.Find("coins_text").gameObject.SetActive(false);
		modal.Find("label_ok").gameObject.SetActive(false);
	}

	/// <summary>
	/// This is the only method besides Start that changes currentMenu. Pop-ups are toggled without
	/// it, so currentMenu keeps naming the panel underneath, which Update's Escape handling and
	/// showOffer depend on.
	/// </summary>
	public void swapMenus(GameObject menu1, GameObject menu2)
	{
		menu1.SetActive(false);
		menu2.SetActive(true);
		this.currentMenu = menu2;
	}

	/// <summary>
	/// Counts calls only while ads are enabled and asks the store manager for an ad on every third.
	/// For example, counter 0 becomes 1 and 2 with no ad, then 3 triggers the ad and resets to 0.
	/// </summary>
	public void showFullscreenAd()
	{
		if (this.GlobalMgr.adsEnabled)
		{
			this.GlobalMgr.fullscreenAdCounter++;
			if (this.GlobalMgr.fullscreenAdCounter == 3)
			{
				this.GlobalMgr.storeMgr.showFullscreenAd();
				this.GlobalMgr.fullscreenAdCounter = 0;
			}
		}
	}

	/// <summary>
	/// Shows the in-game fullscreen ad panel and raises the pop-up flag. Only the values "pony" and
	/// "crazy" choose a button; any other value shows the panel with both buttons as they were.
	/// </summary>
	public void showSelfFullscreen(string _ad)
	{
		this.GlobalMgr.windowAllertActive = true;
		this.fullscreenAd.SetActive(true);
		if (_ad == "pony")
		{
			this.fullscreenAd.transform.Find("btn_ad_pony").gameObject.SetActive(true);
			this.fullscreenAd.transform.Find("btn_ad_crazy").gameObject.SetActive(false);
		}
		if (_ad == "crazy")
		{
			this.fullscreenAd.transform.Find("btn_ad_pony").gameObject.SetActive(false);
			this.fullscreenAd.transform.Find("btn_ad_crazy").gameObject.SetActive(true);
		}
	}

	public void hideSelfFullscreen()
	{
		// Clears the flag raised in showSelfFullscreen and hides the panel.
		this.GlobalMgr.windowAllertActive = false;
		this.fullscreenAd.SetActive(false);
	}

	/// <summary>
	/// First-time players do not get the badges. For everyone else, the double-coins and double-XP
	/// badges slide to fixed positions after a 0.2 second delay.
	/// </summary>
	public void initMainMenu()
	{
		if (!this.GlobalMgr.firstTimePlay)
		{
			HOTween.To(this.badgeDoubleCoins, 0.3f, new TweenParms().Prop("localPosition", new Vector3(75f, 87f, 0f)).Delay(0.2f));
			HOTween.To(this.badgeDoubleXp, 0.3f, new TweenParms().Prop("localPosition", new Vector3(190f, 87f, 0f)).Delay(0.2f));
		}
	}

	/// <summary>
	/// Does nothing unless one of the two offers is active. With openOfferWindow set, showOffer
	/// runs when the badge tween completes, so the offer window grows out of the badge's final
	/// position.
	/// </summary>
	public void showOfferBadge(bool openOfferWindow)
	{
		if (this.GlobalMgr.offerBonusCoinsActive || this.GlobalMgr.offerX2X2Active)
		{
			this.badgeOfferVisible = true;
			if (openOfferWindow)
			{
				HOTween.To(this.badgeOffer, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-75f, -87f, 0f)).Delay(0.2f).OnComplete(this.showOffer));
			}
			else
			{
				HOTween.To(this.badgeOffer, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-75f, -87f, 0f)).Delay(0.2f));
			}
		}
	}

	public void initSettings()
	{
		// Full alpha marks the chosen option and 0.4 alpha dims the other one; the same pair is
		// used for sound and quality.
		Color colorSelected = new Color(1f, 1f, 1f, 1f);
		Color colorDimmed = new Color(1f, 1f, 1f, 0.4f);
		this.menuSettings.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["settings"];
		this.menuSettings.transform.Find("label_sound").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["setsound"];
		this.menuSettings.transform.Find("label_reset").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["setresetlabel"];
		this.menuSettings.transform.Find("label_quality").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["setqualitylabel"];
		this.menuSettings.transform.Find("label_nickname").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["changenicklabel"];
		this.menuSettings.transform.Find("btn_reset").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["setresetbutton"];
		this.menuSettings.transform.Find("btn_quality_med").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["setqualitymed"];
		this.menuSettings.transform.Find("btn_quality_high").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["setqualityhigh"];
		this.menuSettings.transform.Find("btn_settings_back").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["back"];
		this.menuSettings.transform.Find("btn_changenick").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["changenickbutton"];
		// The promo-code button is hidden every time settings open.
		this.menuSettings.transform.Find("btn_entercode").gameObject.SetActive(false);
		// Only one of the sound on/off buttons is drawn at full alpha, chosen from
		// GlobalMgr.soundEnabled; this method only recolours and does not change the setting.
		if (this.GlobalMgr.soundEnabled)
		{
			this.menuSettings.transform.Find("btn_sound_on").GetComponent<tk2dSlicedSprite>().color = colorSelected;
			this.menuSettings.transform.Find("btn_sound_on").Find("label").GetComponent<tk2dTextMesh>().color = colorSelected;
			this.menuSettings.transform.Find("btn_sound_off").GetComponent<tk2dSlicedSprite>().color = colorDimmed;
			this.menuSettings.transform.Find("btn_sound_off").Find("label").GetComponent<tk2dTextMesh>().color = colorDimmed;
		}
		else
		{
			this.menuSettings.transform.Find("btn_sound_on").GetComponent<tk2dSlicedSprite>().color = colorDimmed;
			this.menuSettings.transform.Find("btn_sound_on").Find("label").GetComponent<tk2dTextMesh>().color = colorDimmed;
			this.menuSettings.transform.Find("btn_sound_off").GetComponent<tk2dSlicedSprite>().color = colorSelected;
			this.menuSettings.transform.Find("btn_sound_off").Find("label").GetComponent<tk2dTextMesh>().color = colorSelected;
		}
		// The quality highlight follows GlobalMgr.slowDevice: medium when true, high when false.
		if (this.GlobalMgr.slowDevice)
		{
			this.menuSettings.transform.Find("btn_quality_high").GetComponent<tk2dSlicedSprite>().color = colorDimmed;
			this.menuSettings.transform.Find("btn_quality_high").Find("label").GetComponent<tk2dTextMesh>().color = colorDimmed;
			this.menuSettings.transform.Find("btn_quality_med").GetComponent<tk2dSlicedSprite>().color = colorSelected;
			this.menuSettings.transform.Find("btn_quality_med").Find("label").GetComponent<tk2dTextMesh>().color = colorSelected;
		}
		else
		{
			this.menuSettings.transform.Find("btn_quality_high").GetComponent<tk2dSlicedSprite>().color = colorSelected;
			this.menuSettings.transform.Find("btn_quality_high").Find("label").GetComponent<tk2dTextMesh>().color = colorSelected;
			this.menuSettings.transform.Find("btn_quality_med").GetComponent<tk2dSlicedSprite>().color = colorDimmed;
			this.menuSettings.transform.Find("btn_quality_med").Find("label").GetComponent<tk2dTextMesh>().color = colorDimmed;
		}
	}

	private void initEnterName()
	{
		this.menuEnterName.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["enternamelabel"];
		this.menuEnterName.transform.Find("warning").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["enternamewarning"];
		// Resets the name field each time the panel opens, so a rejected or old name is not
		// carried over.
		this.enterNameInput.init();
	}

	private void initPromoCode()
	{
		// Hides the result modal left from an earlier attempt before the field is reset.
		this.menuPromoCode.transform.Find("modal").gameObject.SetActive(false);
		this.enterCodeInput.init();
		this.enterCodeInput.initPromoCode();
	}

	private void initSendMessage()
	{
		// Only the two field labels are localised here; the message field has no label set by this
		// method.
		this.menuSendMessage.transform.Find("label_name").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["messagename"];
		this.menuSendMessage.transform.Find("label_email").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["messageemail"];
	}

	public void showSpeedUp()
	{
		// Opens the speed-up pop-up over the current panel and raises the pop-up flag; hideSpeedUp
		// reverses both.
		this.GlobalMgr.windowAllertActive = true;
		this.menuSpeedUp.SetActive(true);
		this.menuSpeedUp.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["speeduplabel"];
		this.menuSpeedUp.transform.Find("slider_item_5/label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["speedupcoins"];
		this.menuSpeedUp.transform.Find("slider_item_6/label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["speedupxp"];
		// Purchases are rechecked through the store manager every time the pop-up opens.
		this.GlobalMgr.storeMgr.wp8customAction("checkPurchases");
		// An inactive boost shows its price from shopPrices[4] and an enabled buy button; an
		// active one shows the remaining time and a disabled button. _enabled is checked first, so
		// enableButton or disableButton is called only when the state changes. Slot 6 does the
		// same with shopPrices[5].
		if (!this.GlobalMgr.doubleCoinsActive)
		{
			this.menuSpeedUp.transform.Find("slider_item_5/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.shopPrices[4];
			if (!this.menuSpeedUp.transform.Find("slider_item_5/btn_slider_buy").GetComponent<Buttons>()._enabled)
			{
				this.menuSpeedUp.transform.Find("slider_item_5/btn_slider_buy").GetComponent<Buttons>().enableButton();
			}
		}
		else
		{
			this.menuSpeedUp.transform.Find("slider_item_5/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.doubleCoinsLeftTime;
			if (this.menuSpeedUp.transform.Find("slider_item_5/btn_slider_buy").GetComponent<Buttons>()._enabled)
			{
				this.menuSpeedUp.transform.Find("slider_item_5/btn_slider_buy").GetComponent<Buttons>().disableButton();
			}
		}
		if (!this.GlobalMgr.doubleExpActive)
		{
			this.menuSpeedUp.transform.Find("slider_item_6/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.shopPrices[5];
			if (!this.menuSpeedUp.transform.Find("slider_item_6/btn_slider_buy").GetComponent<Buttons>()._enabled)
			{
				this.menuSpeedUp.transform.Find("slider_item_6/btn_slider_buy").GetComponent<Buttons>().enableButton();
			}
		}
		else
		{
			this.menuSpeedUp.transform.Find("slider_item_6/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.doubleExpLeftTime;
			if (this.menuSpeedUp.transform.Find("slider_item_6/btn_slider_buy").GetComponent<Buttons>()._enabled)
			{
				this.menuSpeedUp.transform.Find("slider_item_6/btn_slider_buy").GetComponent<Buttons>().disableButton();
			}
		}
		// Both plus1000 markers follow offerBonusCoinsActive, including the one on the double-XP
		// slot.
		this.menuSpeedUp.transform.Find("slider_item_5/plus1000").gameObject.SetActive(this.GlobalMgr.offerBonusCoinsActive);
		this.menuSpeedUp.transform.Find("slider_item_6/plus1000").gameObject.SetActive(this.GlobalMgr.offerBonusCoinsActive);
	}

	public void hideSpeedUp()
	{
		this.GlobalMgr.windowAllertActive = false;
		this.menuSpeedUp.SetActive(false);
	}

	public void showOffer()
	{
		// Does nothing unless the main panel is current, so an offer tween finishing after the
		// player left the main panel opens nothing.
		if (this.currentMenu == this.menuMain)
		{
			this.menuOffer.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["offerlabel"];
			if (this.GlobalMgr.offerBonusCoinsActive)
			{
				this.menuOffer.transform.Find("offer_coins").gameObject.SetActive(true);
				this.menuOffer.transform.Find("offer_x2").gameObject.SetActive(false);
				this.menuOffer.transform.Find("offer_coins/label_1").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["offercoinslabel1"];
				this.menuOffer.transform.Find("offer_coins/label_2").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["offercoinslabel2"];
				this.menuOffer.transform.Find("offer_coins/btn_buy_offer_coins/label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["offercoinsbutton"];
			}
			// If both offers are active, this branch runs second and hides offer_coins, so the x2
			// offer wins.
			if (this.GlobalMgr.offerX2X2Active)
			{
				this.menuOffer.transform.Find("offer_x2").gameObject.SetActive(true);
				this.menuOffer.transform.Find("offer_coins").gameObject.SetActive(false);
				this.menuOffer.transform.Find("offer_x2/label_1").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["offerx2label"];
				this.menuOffer.transform.Find("offer_x2/btn_buy_offer_x2/label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["buy"];
			}
			this.GlobalMgr.windowAllertActive = true;
			// The window starts at a tenth of its size at the badge's position and grows to full
			// size at the centre over 0.12 seconds; hideOffer plays the reverse.
			this.menuOffer.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			this.menuOffer.transform.position = new Vector3(this.badgeOffer.position.x, this.badgeOffer.position.y, this.menuOffer.transform.position.z);
			HOTween.To(this.menuOffer.transform, 0.12f, new TweenParms().Prop("position", new Vector3(0f, 0f, this.menuOffer.transform.position.z)));
			HOTween.To(this.menuOffer.transform, 0.12f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)));
			this.menuOffer.SetActive(true);
		}
	}

	public void hideOffer()
	{
		this.GlobalMgr.windowAllertActive = false;
		HOTween.To(this.menuOffer.transform, 0.1f, new TweenParms().Prop("position", new Vector3(this.badgeOffer.position.x, this.badgeOffer.position.y, this.menuOffer.transform.position.z)));
		// The window is deactivated only when the shrink tween completes, so it stays visible
		// while it animates back to the badge.
		HOTween.To(this.menuOffer.transform, 0.11f, new TweenParms().Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f)).OnComplete(delegate
		{
			this.menuOffer.SetActive(false);
		}));
	}

	public void showNoCoins()
	{
		this.GlobalMgr.windowAllertActive = true;
		this.menuNoCoins.SetActive(true);
		this.menuNoCoins.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["nomoneylabel"];
		this.menuNoCoins.transform.Find("btn_noMoney_back").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["back"];
		// The twitter item is rechecked, then purchases and video-ad availability are refreshed
		// through the store manager.
		this.menuNoCoins.GetComponent<ShopManagerInit>().checkTwitterItem();
		this.GlobalMgr.storeMgr.wp8customAction("checkPurchases");
		this.GlobalMgr.storeMgr.checkVideoAd();
	}

	public void hideNoCoins()
	{
		this.GlobalMgr.windowAllertActive = false;
		this.menuNoCoins.SetActive(false);
		// The upgrades screen is redrawn only when it is the current panel, so a coin change made
		// in the pop-up shows on it; the game is saved in every case.
		if (this.currentMenu == this.menuUpgrades)
		{
			this.setUpgrades();
		}
		this.GlobalMgr.saveGame();
	}

	public void upgradesBlinkCoins()
	{
		// Acts only while the upgrades panel is active. hideNoCoins inside already redraws the
		// coin total before the pop animation.
		if (this.menuUpgrades != null && this.menuUpgrades.activeSelf)
		{
			this.hideNoCoins();
			Transform coinsText = this.menuUpgrades.transform.Find("curr_coins_text");
			coinsText.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			HOTween.To(coinsText, 0.5f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutElastic).Delay(0.2f));
			Transform coinsFlare = this.menuUpgrades.transform.Find("curr_coins_flare");
			coinsFlare.gameObject.SetActive(true);
			// The flare starts seven times wider than it is tall and shrinks to nothing over 0.8
			// seconds after a 0.2 second delay.
			coinsFlare.localScale = new Vector3(7f, 1f, 1f);
			HOTween.To(coinsFlare, 0.8f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Delay(0.2f));
		}
	}

	public void showResetPoints()
	{
		this.menuResetPoints.SetActive(true);
		this.GlobalMgr.windowAllertActive = true;
		this.menuResetPoints.transform.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpointslabel"];
		// Sums the four upgrade levels of the current ship; heroCurrent is 1-based, hence the -1.
		int points = 0;
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][0];
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][1];
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][2];
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][3];
		// Each point costs 200 coins. For example, upgrades [2, 1, 0, 3] give 6 points and cost
		// 1200, so the ok text shows with 1200 coins or more and the no-coins text shows below
		// that.
		int cost = points * 200;
		if (cost <= this.GlobalMgr.coins)
		{
			this.menuResetPoints.transform.Find("reset_noCoins_text").gameObject.SetActive(false);
			this.menuResetPoints.transform.Find("reset_ok_text").gameObject.SetActive(true);
			this.menuResetPoints.transform.Find("reset_ok_text").Find("cost").GetComponent<tk2dTextMesh>().text = cost.ToString();
			this.menuResetPoints.transform.Find("reset_ok_text").Find("points_count").GetComponent<tk2dTextMesh>().text = points.ToString();
			this.menuResetPoints.transform.Find("reset_ok_text/btn_reset_points_ok/label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpointsbtnok"];
			// The language is detected by comparing reference with the English table. English uses
			// only the one/many forms. Other languages use one for 1, twotofour for 2 to 4, and
			// many for everything else, including 0.
			if (this.GlobalMgr._lang == this.GlobalMgr._locManager._en)
			{
				if (points == 1)
				{
					this.menuResetPoints.transform.Find("reset_ok_text").Find("text_part_1").GetComponent<tk2dTextMesh>().text = string.Format(this.GlobalMgr._lang["resetpointsoktext"], this.GlobalMgr._lang["resetpoints_one"]);
				}
				else
				{
					this.menuResetPoints.transform.Find("reset_ok_text").Find("text_part_1").GetComponent<tk2dTextMesh>().text = string.Format(this.GlobalMgr._lang["resetpointsoktext"], this.GlobalMgr._lang["resetpoints_many"]);
				}
			}
			else if (points == 1)
			{
				this.menuResetPoints.transform.Find("reset_ok_text").Find("text_part_1").GetComponent<tk2dTextMesh>().text = string.Format(this.GlobalMgr._lang["resetpointsoktext"], this.GlobalMgr._lang["resetpoints_one"]);
			}
			else if (points > 1 && points < 5)
			{
				this.menuResetPoints.transform.Find("reset_ok_text").Find("text_part_1").GetComponent<tk2dTextMesh>().text = string.Format(this.GlobalMgr._lang["resetpointsoktext"], this.GlobalMgr._lang["resetpoints_twotofour"]);
			}
			else
			{
				this.menuResetPoints.transform.Find("reset_ok_text").Find("text_part_1").GetComponent<tk2dTextMesh>().text = string.Format(this.GlobalMgr._lang["resetpointsoktext"], this.GlobalMgr._lang["resetpoints_many"]);
			}
		}
		else
		{
			// Without enough coins, the no-coins variant shows the same numbers and uses the same
			// plural rule for text_part_3; its button leads to resetPointsAddCoins.
			this.menuResetPoints.transform.Find("reset_noCoins_text").gameObject.SetActive(true);
			this.menuResetPoints.transform.Find("reset_ok_text").gameObject.SetActive(false);
			this.menuResetPoints.transform.Find("reset_noCoins_text").Find("text_part_1").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpointsnopart1"];
			this.menuResetPoints.transform.Find("reset_noCoins_text").Find("text_part_2").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpointsnopart2"];
			this.menuResetPoints.transform.Find("reset_noCoins_text").Find("cost").GetComponent<tk2dTextMesh>().text = cost.ToString();
			this.menuResetPoints.transform.Find("reset_noCoins_text").Find("points_count").GetComponent<tk2dTextMesh>().text = points.ToString();
			if (this.GlobalMgr._lang == this.GlobalMgr._locManager._en)
			{
				if (points == 1)
				{
					this.menuResetPoints.transform.Find("reset_noCoins_text").Find("text_part_3").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpoints_one"];
				}
				else
				{
					this.menuResetPoints.transform.Find("reset_noCoins_text").Find("text_part_3").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpoints_many"];
				}
			}
			else if (points == 1)
			{
				this.menuResetPoints.transform.Find("reset_noCoins_text").Find("text_part_3").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpoints_one"];
			}
			else if (points > 1 && points < 5)
			{
				this.menuResetPoints.transform.Find("reset_noCoins_text").Find("text_part_3").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpoints_twotofour"];
			}
			else
			{
				this.menuResetPoints.transform.Find("reset_noCoins_text").Find("text_part_3").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["resetpoints_many"];
			}
		}
	}

	public void hideResetPoints()
	{
		// Closes the reset pop-up and clears the flag raised by showResetPoints.
		this.menuResetPoints.SetActive(false);
		this.GlobalMgr.windowAllertActive = false;
	}

	/// <summary>
	/// Gives the points of the current ship back and takes 200 coins for each. It does not check
	/// the balance again, so it relies on the pop-up only offering this button when points * 200 &lt;=
	/// coins. setUpgrades saves the result.
	/// </summary>
	public void resetPointsOk()
	{
		int points = 0;
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][0];
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][1];
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][2];
		points += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][3];
		this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][0] = 0;
		this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][1] = 0;
		this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][2] = 0;
		this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][3] = 0;
		// Worked example: upgrades [2, 1, 0, 3] become [0, 0, 0, 0], skillPoints rises by 6 and
		// coins fall by 1200.
		this.GlobalMgr.skillPoints += points;
		this.GlobalMgr.coins -= points * 200;
		this.hideResetPoints();
		this.setUpgrades();
	}

	public void resetPointsAddCoins()
	{
		// Swaps the reset pop-up for the no-coins pop-up so the player can buy coins.
		this.hideResetPoints();
		this.showNoCoins();
	}

	/// <summary>
	/// Steps through twelve ships: level 1 to 3 inside each type, then the next type at level 1. At
	/// type 4 level 3 nothing changes. The caller must redraw, because this method only updates
	/// GlobalManager.
	/// </summary>
	public void nextHero()
	{
		if (this.GlobalMgr.heroLevel < 3)
		{
			this.GlobalMgr.heroLevel++;
		}
		else if (this.GlobalMgr.heroType < 4)
		{
			this.GlobalMgr.heroType++;
			this.GlobalMgr.heroLevel = 1;
		}
		// heroCurrent is the 1-based ship index. For example, type 2 level 3 gives (2-1)*3+3 = 6,
		// and the next step gives type 3 level 1 = 7.
		this.GlobalMgr.heroCurrent = (this.GlobalMgr.heroType - 1) * 3 + this.GlobalMgr.heroLevel;
	}

	public void prevHero()
	{
		// Mirror of nextHero. At type 1 level 1 nothing changes, otherwise it goes back a level or
		// to level 3 of the previous type.
		if (this.GlobalMgr.heroLevel > 1)
		{
			this.GlobalMgr.heroLevel--;
		}
		else if (this.GlobalMgr.heroType > 1)
		{
			this.GlobalMgr.heroType--;
			this.GlobalMgr.heroLevel = 3;
		}
		this.GlobalMgr.heroCurrent = (this.GlobalMgr.heroType - 1) * 3 + this.GlobalMgr.heroLevel;
	}

	/// <summary>
	/// Draws an upgrade bar as usable (full alpha, plus buttons enabled, glow on) or locked (0.45
	/// alpha, plus buttons disabled, glow off). The label, glow and pips p1 to p5 must exist.
	/// </summary>
	private void showHideUpgradeBar(Transform bar, bool show)
	{
		Color color;
		if (show)
		{
			color = new Color(1f, 1f, 1f, 1f);
			// The plus buttons are optional children; Transform's implicit bool skips any that are
			// missing.
			if (bar.Find("plus_1"))
			{
				bar.Find("plus_1").GetComponent<Buttons>().enableButton();
			}
			if (bar.Find("plus_2"))
			{
				bar.Find("plus_2").GetComponent<Buttons>().enableButton();
			}
			if (bar.Find("plus_3"))
			{
				bar.Find("plus_3").GetComponent<Buttons>().enableButton();
			}
			if (bar.Find("plus_4"))
			{
				bar.Find("plus_4").GetComponent<Buttons>().enableButton();
			}
			bar.Find("glow").gameObject.SetActive(true);
		}
		else
		{
			color = new Color(1f, 1f, 1f, 0.45f);
			if (bar.Find("plus_1"))
			{
				bar.Find("plus_1").GetComponent<Buttons>().disableButton();
			}
			if (bar.Find("plus_2"))
			{
				bar.Find("plus_2").GetComponent<Buttons>().disableButton();
			}
			if (bar.Find("plus_3"))
			{
				bar.Find("plus_3").GetComponent<Buttons>().disableButton();
			}
			if (bar.Find("plus_4"))
			{
				bar.Find("plus_4").GetComponent<Buttons>().disableButton();
			}
			bar.Find("glow").gameObject.SetActive(false);
		}
		// The label keeps its own RGB and takes only the new alpha, while the bar and its pips are
		// set to white with that alpha.
		Color labelColor = bar.Find("label").GetComponent<tk2dTextMesh>().color;
		labelColor.a = color.a;
		bar.Find("label").GetComponent<tk2dTextMesh>().color = labelColor;
		bar.GetComponent<tk2dSprite>().color = color;
		bar.Find("p1").GetComponent<tk2dSprite>().color = color;
		bar.Find("p2").GetComponent<tk2dSprite>().color = color;
		bar.Find("p3").GetComponent<tk2dSprite>().color = color;
		bar.Find("p4").GetComponent<tk2dSprite>().color = color;
		bar.Find("p5").GetComponent<tk2dSprite>().color = color;
	}

	/// <summary>
	/// Redraws only while the upgrades panel is current, so it can be called without opening that
	/// screen.
	/// </summary>
	public void trySetUpgrades()
	{
		if (this.currentMenu == this.menuUpgrades)
		{
			this.setUpgrades();
		}
	}

	/// <summary>
	/// Rebuilds the whole upgrades screen from GlobalManager for ship heroCurrent: the open/locked
	/// state, skill points, coins, upgrade pips, hero sprite, level boxes, arrow buttons and stat
	/// bars. It ends by saving the game.
	/// </summary>
	public void setUpgrades()
	{
		Transform paramsRoot = null;
		float barWidthScale = 2f;
		// Owned ships show upgrade bars and enable play. Locked ships show the price and the buy
		// button, disable play, dim the bars and hide the reset button.
		if (this.GlobalMgr.shipsOpened[this.GlobalMgr.heroCurrent - 1])
		{
			paramsRoot = this.menuUpgrades.transform.Find("params");
			barWidthScale = 2f;
			this.menuUpgrades.transform.Find("upgrade_bar_1").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("upgrade_bar_2").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("upgrade_bar_3").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("upgrade_bar_4").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("text_skillp").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("label_skillp").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("price_coin").gameObject.SetActive(false);
			this.menuUpgrades.transform.Find("price_text").gameObject.SetActive(false);
			this.menuUpgrades.transform.Find("btn_buy").gameObject.SetActive(false);
			this.menuUpgrades.transform.Find("btn_play").GetComponent<Buttons>().enableButton();
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_1"), true);
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_2"), true);
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_3"), true);
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_4"), true);
			int pointsSpent = 0;
			pointsSpent += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][0];
			pointsSpent += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][1];
			pointsSpent += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][2];
			pointsSpent += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][3];
			// The reset button appears only when at least one point is spent on this ship.
			if (pointsSpent > 0)
			{
				this.menuUpgrades.transform.Find("btn_reset_points").gameObject.SetActive(true);
			}
			else
			{
				this.menuUpgrades.transform.Find("btn_reset_points").gameObject.SetActive(false);
			}
		}
		else
		{
			paramsRoot = this.menuUpgrades.transform.Find("params");
			barWidthScale = 2f;
			this.menuUpgrades.transform.Find("text_skillp").gameObject.SetActive(false);
			this.menuUpgrades.transform.Find("label_skillp").gameObject.SetActive(false);
			this.menuUpgrades.transform.Find("price_coin").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("price_text").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("btn_buy").gameObject.SetActive(true);
			this.menuUpgrades.transform.Find("btn_play").GetComponent<Buttons>().disableButton();
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_1"), false);
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_2"), false);
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_3"), false);
			this.showHideUpgradeBar(this.menuUpgrades.transform.Find("upgrade_bar_4"), false);
			// This index equals heroCurrent - 1 as long as heroCurrent matches heroType and
			// heroLevel, which nextHero and prevHero keep.
			this.menuUpgrades.transform.Find("price_text").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.shipsPrice[(this.GlobalMgr.heroType - 1) * 3 + this.GlobalMgr.heroLevel - 1].ToString();
			this.menuUpgrades.transform.Find("btn_reset_points").gameObject.SetActive(false);
		}
		this.menuUpgrades.transform.Find("heroName").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.shipsNames[this.GlobalMgr.heroCurrent - 1];
		Transform skillPointsText = this.menuUpgrades.transform.Find("text_skillp");
		// The label's current text is parsed and compared with the new value so the pop animation
		// plays only when skill points changed. The label must already hold an integer, or
		// int.Parse throws.
		if (int.Parse(skillPointsText.GetComponent<tk2dTextMesh>().text) != this.GlobalMgr.skillPoints)
		{
			skillPointsText.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			HOTween.To(skillPointsText, 0.4f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutElastic));
		}
		skillPointsText.GetComponent<tk2dTextMesh>().text = this.GlobalMgr.skillPoints.ToString();
		this.menuUpgrades.transform.Find("curr_coins_text").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.coins.ToString();
		// From 10000 coins the number has five or more digits, so the label's x scale is narrowed
		// from 0.9 to 0.8.
		if (this.GlobalMgr.coins >= 10000)
		{
			this.menuUpgrades.transform.Find("curr_coins_text").GetComponent<tk2dTextMesh>().scale = new Vector3(0.8f, 0.9f, 1f);
		}
		else
		{
			this.menuUpgrades.transform.Find("curr_coins_text").GetComponent<tk2dTextMesh>().scale = new Vector3(0.9f, 0.9f, 1f);
		}
		for (int i = 0; i < 4; i++)
		{
			Transform upgradeBar = this.menuUpgrades.transform.Find("upgrade_bar_" + (i + 1));
			upgradeBar.Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrd" + (i + 1)];
			// A bar's glow blinks only while that stat is below the maximum of 5 and at least one
			// skill point is left.
			if (this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][i] < 5 && this.GlobalMgr.skillPoints > 0)
			{
				upgradeBar.Find("glow").GetComponent<AlphaBlink>().enable();
			}
			else
			{
				upgradeBar.Find("glow").GetComponent<AlphaBlink>().disable();
			}
			for (int j = 0; j < 5; j++)
			{
				Transform pip = upgradeBar.Find("p" + (j + 1));
				// Pip j is green when the stat level is above j. For example, level 3 makes p1 to
				// p3 green and p4 and p5 blue.
				if (this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][i] > j)
				{
					// The sprite id is read before and after SetSprite, so only a pip that has
					// just turned green plays the pop animation.
					int spriteId = pip.GetComponent<tk2dSprite>().spriteId;
					pip.GetComponent<tk2dSprite>().SetSprite("upgrade_green");
					if (spriteId != pip.GetComponent<tk2dSprite>().spriteId)
					{
						pip.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						HOTween.To(pip, 0.4f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutElastic));
					}
				}
				else
				{
					pip.GetComponent<tk2dSprite>().SetSprite("upgrade_blue");
				}
			}
			int pointsSpent = this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][0] + this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][1] + this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][2] + this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][3];
			// 20 means all four stats are at 5. achFullUpgrade takes submitAchievement's result,
			// so a submit that returns false is tried again on a later redraw.
			if (pointsSpent == 20 && !this.GlobalMgr.achFullUpgrade)
			{
				this.GlobalMgr.achFullUpgrade = this.GlobalMgr.submitAchievement("neon_fullupgrade", 100.0);
			}
		}
		if (this.GlobalMgr.heroType == 1)
		{
			// The hero sprite name is a type prefix plus the level, e.g. type 3 level 2 gives
			// "destr_2"; a heroType outside 1 to 4 leaves the old sprite.
			this.menuUpgrades.transform.Find("heroBack/heroHolder/heroSprite").GetComponent<tk2dSprite>().SetSprite("fast_" + this.GlobalMgr.heroLevel);
		}
		if (this.GlobalMgr.heroType == 2)
		{
			this.menuUpgrades.transform.Find("heroBack/heroHolder/heroSprite").GetComponent<tk2dSprite>().SetSprite("ist_" + this.GlobalMgr.heroLevel);
		}
		if (this.GlobalMgr.heroType == 3)
		{
			this.menuUpgrades.transform.Find("heroBack/heroHolder/heroSprite").GetComponent<tk2dSprite>().SetSprite("destr_" + this.GlobalMgr.heroLevel);
		}
		if (this.GlobalMgr.heroType == 4)
		{
			this.menuUpgrades.transform.Find("heroBack/heroHolder/heroSprite").GetComponent<tk2dSprite>().SetSprite("tank_" + this.GlobalMgr.heroLevel);
		}
		for (int k = 1; k < 4; k++)
		{
			// The boxes lvl1 to lvl3 show full up to the current level. For example, level 2 fills
			// lvl1 and lvl2 and leaves lvl3 empty.
			this.menuUpgrades.transform.Find("heroBack/lvl" + k).GetComponent<tk2dSprite>().SetSprite((k > this.GlobalMgr.heroLevel) ? "box_empty" : "box_full");
		}
		// The arrows are disabled at the two ends of the ship list, type 1 level 1 and type 4
		// level 3, which are also the points where prevHero and nextHero stop changing anything.
		if (this.GlobalMgr.heroType == 1 && this.GlobalMgr.heroLevel == 1)
		{
			this.menuUpgrades.transform.Find("btn_prev").GetComponent<Buttons>().disableButton();
			this.menuUpgrades.transform.Find("btn_next").GetComponent<Buttons>().enableButton();
		}
		else if (this.GlobalMgr.heroType == 4 && this.GlobalMgr.heroLevel == 3)
		{
			this.menuUpgrades.transform.Find("btn_prev").GetComponent<Buttons>().enableButton();
			this.menuUpgrades.transform.Find("btn_next").GetComponent<Buttons>().disableButton();
		}
		else
		{
			this.menuUpgrades.transform.Find("btn_prev").GetComponent<Buttons>().enableButton();
			this.menuUpgrades.transform.Find("btn_next").GetComponent<Buttons>().enableButton();
		}
		paramsRoot.Find("param_1").Find("text_params").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrd1"];
		paramsRoot.Find("param_2").Find("text_params").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrd2"];
		paramsRoot.Find("param_3").Find("text_params").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrd3"];
		paramsRoot.Find("param_4").Find("text_params").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrd4"];
		paramsRoot.Find("param_5").Find("text_params").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrd5"];
		paramsRoot.Find("param_6").Find("text_params").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrd6"];
		// Each stat bar is base stat plus upgrades, placed within paramsMinMax as 0 to 100
		// percent, then times barWidthScale (2) for a width of up to 200. Upgrades add 10 per level
		// to stat 1 and 1 per level to stat 4, and take away 0.01 and 0.5 per level from stats 2
		// and 3. Stats 5 and 6 take no upgrades.
		for (int l = 1; l < 7; l++)
		{
			float statValue = this.GlobalMgr.shipsParams[this.GlobalMgr.heroCurrent - 1][l - 1];
			if (l == 1)
			{
				statValue += 10 * this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][0];
			}
			if (l == 2)
			{
				statValue -= 0.01f * this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][1];
			}
			if (l == 3)
			{
				statValue -= 0.5f * this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][2];
			}
			if (l == 4)
			{
				statValue += this.GlobalMgr.upgrades[this.GlobalMgr.heroCurrent - 1][3];
			}
			// Worked example: a range of 100 to 300 and a value of 200 give 50 percent, so the bar
			// is 100 units wide.
			float statPercent = (statValue - this.GlobalMgr.paramsMinMax[l - 1].x) * 100f / (this.GlobalMgr.paramsMinMax[l - 1].y - this.GlobalMgr.paramsMinMax[l - 1].x);
			if (l == 2)
			{
				// For stats 2 and 3 the percentage is flipped, so a lower raw value draws a longer
				// bar. For example, 20 percent becomes 80.
				statPercent = 100f - statPercent;
			}
			if (l == 3)
			{
				statPercent = 100f - statPercent;
			}
			paramsRoot.Find("param_" + l).Find("bar_green").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(statPercent * barWidthScale, 20f);
		}
		this.menuUpgrades.transform.Find("label_upgrades").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["upgrades"];
		this.menuUpgrades.transform.Find("label_skillp").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["skillpoints"];
		this.menuUpgrades.transform.Find("label_ship").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["ship"];
		this.menuUpgrades.transform.Find("btn_play").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["play"];
		this.menuUpgrades.transform.Find("btn_buy").Find("label").GetComponent<tk2dTextMesh>().text = this.GlobalMgr._lang["buy"];
		// Every redraw saves, which is how resetPointsOk and hideNoCoins persist their changes.
		this.GlobalMgr.saveGame();
	}

	/// <summary>
	/// Called from Update about every 0.2 seconds to refresh the badges and any open timed pop-ups
	/// from GlobalManager's timers.
	/// </summary>
	private void UpdateByTimer()
	{
		if (this.GlobalMgr.doubleCoinsActive)
		{
			// An active boost draws its badge at full alpha with the remaining time; an inactive
			// one draws at 0.4 alpha with "00:00". The coin icon keeps its yellow tint in both
			// states.
			this.badgeDoubleCoins.GetComponent<tk2dSlicedSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.badgeDoubleCoins.Find("icon").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 0f, 1f);
			this.badgeDoubleCoins.Find("x2").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.badgeDoubleCoins.Find("time").GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 1f);
			this.badgeDoubleCoins.Find("time").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.doubleCoinsLeftTime;
		}
		else
		{
			this.badgeDoubleCoins.GetComponent<tk2dSlicedSprite>().color = new Color(1f, 1f, 1f, 0.4f);
			this.badgeDoubleCoins.Find("icon").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 0f, 0.4f);
			this.badgeDoubleCoins.Find("x2").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.4f);
			this.badgeDoubleCoins.Find("time").GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 0.4f);
			this.badgeDoubleCoins.Find("time").GetComponent<tk2dTextMesh>().text = "00:00";
		}
		if (this.GlobalMgr.doubleExpActive)
		{
			this.badgeDoubleXp.GetComponent<tk2dSlicedSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.badgeDoubleXp.Find("icon").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.badgeDoubleXp.Find("x2").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.badgeDoubleXp.Find("time").GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 1f);
			this.badgeDoubleXp.Find("time").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.doubleExpLeftTime;
		}
		else
		{
			this.badgeDoubleXp.GetComponent<tk2dSlicedSprite>().color = new Color(1f, 1f, 1f, 0.4f);
			this.badgeDoubleXp.Find("icon").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.4f);
			this.badgeDoubleXp.Find("x2").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.4f);
			this.badgeDoubleXp.Find("time").GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 0.4f);
			this.badgeDoubleXp.Find("time").GetComponent<tk2dTextMesh>().text = "00:00";
		}
		// The offer badge's timer text is updated while either offer is active.
		if (this.GlobalMgr.offerX2X2Active || this.GlobalMgr.offerBonusCoinsActive)
		{
			this.badgeOffer.Find("time").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.offerLeftTime;
		}
		// The x2 price is filled in only while the offer window is open for that offer, from
		// shopPrices[6].
		if (this.menuOffer.activeSelf && this.GlobalMgr.offerX2X2Active)
		{
			this.menuOffer.transform.Find("offer_x2/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.shopPrices[6];
		}
		// While the speed-up pop-up is open, the price labels switch between price and remaining
		// time as boosts start or expire. The buy buttons are left as showSpeedUp set them.
		if (this.menuSpeedUp.activeSelf)
		{
			if (this.GlobalMgr.doubleCoinsActive)
			{
				this.menuSpeedUp.transform.Find("slider_item_5/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.doubleCoinsLeftTime;
			}
			else
			{
				this.menuSpeedUp.transform.Find("slider_item_5/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.shopPrices[4];
			}
			if (this.GlobalMgr.doubleExpActive)
			{
				this.menuSpeedUp.transform.Find("slider_item_6/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.doubleExpLeftTime;
			}
			else
			{
				this.menuSpeedUp.transform.Find("slider_item_6/price").GetComponent<tk2dTextMesh>().text = this.GlobalMgr.shopPrices[5];
			}
		}
	}

	private void Update()
	{
		// Time.deltaTime accumulates until it reaches 0.2 seconds, then UpdateByTimer runs and the
		// sum resets to 0. The remainder past 0.2 is dropped.
		this.menuUpdateTimer += Time.deltaTime;
		if (this.menuUpdateTimer >= 0.2f)
		{
			this.UpdateByTimer();
			this.menuUpdateTimer = 0f;
		}
		// Escape closes the top pop-up or goes back one panel. The main-panel check comes first:
		// credits, settings and upgrades all switch to the main panel when closed, and because the
		// main check has already run, the same key press cannot also open the quit message.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (this.currentMenu == this.menuMain)
			{
				if (this.menuSpeedUp.activeSelf)
				{
					this.hideSpeedUp();
				}
				else if (this.menuOffer.activeSelf)
				{
					this.hideOffer();
				}
				else
				{
					// On the main panel with no pop-up open, Escape asks the store manager to show
					// the quit message.
					this.GlobalMgr.storeMgr.showQuitMessage();
				}
			}
			if (this.currentMenu == this.menuCredits)
			{
				this.creditsBackPressed();
			}
			if (this.currentMenu == this.menuSettings)
			{
				this.settingsBackPressed();
			}
			if (this.currentMenu == this.menuUpgrades)
			{
				if (this.menuNoCoins.activeSelf)
				{
					this.hideNoCoins();
				}
				else if (this.menuResetPoints.activeSelf)
				{
					this.hideResetPoints();
				}
				else
				{
					this.swapMenus(this.menuUpgrades, this.menuMain);
				}
			}
		}
	}

	/// <summary>
	/// Set in Awake to the scene's GlobalManager and used by nearly every method.
	/// </summary>
	public GlobalManager GlobalMgr;

	public GameObject menuMain;

	public GameObject menuUpgrades;

	public GameObject menuCredits;

	public GameObject menuNoCoins;

	public GameObject menuResetPoints;

	public GameObject menuDisconnect;

	public GameObject menuSettings;

	public GameObject menuEnterName;

	public GameObject menuSendMessage;

	public GameObject menuMessageSent;

	public GameObject menuSpeedUp;

	public GameObject menuOffer;

	public GameObject menuPromoCode;

	public GameObject fullscreenAd;

	private GameObject enterNameWarning;

	private GameObject enterCodeWarning;

	private InputText enterNameInput;

	private InputText enterCodeInput;

	/// <summary>
	/// The full-screen panel shown under any pop-ups. It is set in Start and by swapMenus, and read
	/// by showOffer, hideNoCoins, trySetUpgrades and Escape handling.
	/// </summary>
	private GameObject currentMenu;

	private Transform badgeDoubleCoins;

	private Transform badgeDoubleXp;

	private Transform badgeOffer;

	private bool badgeOfferVisible;

	private Transform buttonAch;

	private Transform buttonScores;

	/// <summary>
	/// Seconds accumulated since the last UpdateByTimer call; reset to 0 at each 0.2 second tick.
	/// </summary>
	private float menuUpdateTimer;

	/// <summary>
	/// True only while the name panel was opened from settings; enterNameOkPressed clears it after
	/// a valid name.
	/// </summary>
	private bool changeNickBySettings;
}
