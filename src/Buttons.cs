/*
 * Turns touch callbacks on a sprite into a button press. A press that starts on the object
 * enlarges it, and releasing it there restores the size and runs performAction, which picks its
 * effect from the object's name (and, for store items, from its parent's name). Start finds the
 * global manager and whichever menu, game, room and lobby managers exist in the scene, and
 * performAction calls into them. Update counts frames since the last touch event and cancels a
 * press after a few silent frames.
 */
using UnityEngine;

public class Buttons : MonoBehaviour {

GlobalManager GlobalMgr;
MenuManager MenuMgr;
GameManager GameMgr;
RoomManager RoomMgr;
LobbyManager LobbyMgr;

Vector3 initScale;
Vector3 overScale;

/// <summary>
/// Per-instance toggle used only by the booster buttons, so each booster object remembers whether
/// it has been paid for.
/// </summary>
private bool selected = false;
Color colorBlue = new Color(0,1,1,1);
Color colorGreen = new Color(0,1,0,1);

/// <summary>
/// Set only when a press began on this button while it was enabled; a release without it does
/// nothing, so lifting after dragging onto the button triggers nothing.
/// </summary>
bool startTouhHere = false;
/// <summary>
/// Frames since the last down, move or stationary event; Update cancels the press when this reaches
/// 4.
/// </summary>
int noActionTimer = 0;

	/// <summary>
	/// When false, presses neither enlarge the button nor run its action; changed through
	/// enableButton and disableButton.
	/// </summary>
	public bool _enabled = true;

	void Awake () {
		initScale = transform.localScale;
		// The pressed size is 10% larger on every axis, e.g. (2,1,1) becomes (2.2,1.1,1.1);
		// initScale is the size that cencelHit restores.
		overScale = new Vector3(initScale.x*1.1f,initScale.y*1.1f,initScale.z*1.1f);
	}
	
	void Start () {
		// GlobalManager is looked up unconditionally, while the other managers stay null when
		// their object is absent, so a branch in performAction needs the scene to hold the manager
		// it calls.
		GlobalMgr = GameObject.Find("GlobalManager").GetComponent<GlobalManager>();
		if(GameObject.Find("MenuManager")){
			MenuMgr = GameObject.Find("MenuManager").GetComponent<MenuManager>();
		}
		if(GameObject.Find("GameManager")){
			GameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		}
		if(GameObject.Find("RoomManager")){
			RoomMgr = GameObject.Find("RoomManager").GetComponent<RoomManager>();
		}
		if(GameObject.Find("LobbyManager")){
			LobbyMgr = GameObject.Find("LobbyManager").GetComponent<LobbyManager>();
		}
	}
	
	void OnMouseDownHit () {
		if(_enabled){
			transform.localScale = overScale;
			startTouhHere = true;
		}
		// Resetting the counter keeps Update from cancelling a press that is still being reported.
		noActionTimer = 0;
	}
	
	void OnMouseUpHit () {
		if(startTouhHere){
			// Clears the press flag and restores the scale before acting, so a second release
			// without a new press does nothing.
			cencelHit();
			if(_enabled){
				// _enabled is checked again here, so a button disabled during a press shrinks back
				// without acting.
				performAction();
			}
		}
	}
	
	/// <summary>
	/// Moving or holding still keeps the press alive by resetting the idle counter.
	/// </summary>
	void OnMouseMovedHit () {
		noActionTimer = 0;
	}
	
	void OnMouseStationaryHit () {
		noActionTimer = 0;
	}
	
	void OnMouseCanceledHit () {
		cencelHit();
	}
	
	/// <summary>
	/// Shared reset for release, cancel and idle timeout.
	/// </summary>
	void cencelHit () {
		startTouhHere = false;
		transform.localScale = initScale;
	}
	
	public void enableButton () {
		_enabled = true;
		// Full opacity on whichever sprite types and "label" text child exist; disableButton
		// applies the same tint at 45% alpha.
		if(gameObject.GetComponent<tk2dSprite>())
			gameObject.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
		if(gameObject.GetComponent<tk2dSlicedSprite>())
			gameObject.GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,1);
		if(transform.Find("label"))
			transform.Find("label").GetComponent<tk2dTextMesh>().color = new Color(1,1,1,1);
	}

	public void disableButton () {
		_enabled = false;
		if(gameObject.GetComponent<tk2dSprite>())
			gameObject.GetComponent<tk2dSprite>().color = new Color(1,1,1,0.45f);
		if(gameObject.GetComponent<tk2dSlicedSprite>())
			gameObject.GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,0.45f);
		if(transform.Find("label"))
			transform.Find("label").GetComponent<tk2dTextMesh>().color = new Color(1,1,1,0.45f);
	}	
	
	public void performAction(){
		// Every press first resets the disconnect timer. The checks below are independent ifs, so
		// the name is compared against all of them, and a name matching none does nothing more.
		GlobalMgr.disconnectTimer = 0f;
		if(this.gameObject.name == "btn_play_big"){
			MenuMgr.playPressed();
		}
		if(this.gameObject.name == "btn_play"){
			MenuMgr.playUpgradesPressed();			
		}
		if(this.gameObject.name == "btn_lobby_random"){
			GlobalMgr.loadLevelRoom();
		}
		if(this.gameObject.name == "btn_lobby_join_room"){	
			// The room name is read from a "name" text object under the button's parent, so the
			// button must share a parent with that label.
			LobbyMgr.JoinRoomPressed(this.gameObject.transform.parent.Find("name").GetComponent<tk2dTextMesh>().text);
		}
		if(this.gameObject.name == "btn_lobby_create"){
			LobbyMgr.CreateRoomPressed();
		}
		if(this.gameObject.name == "btn_lobby_back"){
			LobbyMgr.DisconnectToUpgrades();
		}
		if(this.gameObject.name == "btn_create_create"){
			LobbyMgr.CreateCreate();
		}
		if(this.gameObject.name == "btn_create_back"){
			LobbyMgr.CreateBack();
		}
		if(this.gameObject.name == "btn_credits"){
			MenuMgr.creditsPressed();
		}
		if(this.gameObject.name == "btn_scores"){
			GlobalMgr.showLeaderboardNative();
		}
		if(this.gameObject.name == "btn_ach"){
			GlobalMgr.showAchievementsNative();
		}
		if(this.gameObject.name == "btn_credits_back"){
			MenuMgr.creditsBackPressed();
		}
		if(this.gameObject.name == "btn_settings"){
			MenuMgr.settingsPressed();
		}
		if(this.gameObject.name == "btn_settings_back"){
			MenuMgr.settingsBackPressed();
		}
		if(this.gameObject.name == "btn_moregames"){
			GlobalMgr.storeMgr.showMoreGames();
		}
		if(this.gameObject.name == "btn_changenick"){
			MenuMgr.changeNickNamePressed();
		}
		if(this.gameObject.name == "btn_entercode"){
			MenuMgr.enterPromoCodePressed();
		}
		if(this.gameObject.name == "btn_promocode_back"){
			MenuMgr.promocodeBackPressed();
		}
		if(this.gameObject.name == "btn_promocode_ok"){
			MenuMgr.enterCodeOkPressed();
		}
		if(this.gameObject.name == "btn_promocode_modal"){
			MenuMgr.promocodeBackPressed();
		}
		if(this.gameObject.name == "btn_name_ok"){
			MenuMgr.enterNameOkPressed();
		}
		if(this.gameObject.name == "btn_send_message"){
			MenuMgr.showSendMessage();
		}
		if(this.gameObject.name == "btn_message_back"){
			MenuMgr.messageBack();
		}
		if(this.gameObject.name == "btn_message_send"){
			MenuMgr.messageSend();
		}
		if(this.gameObject.name == "btn_message_ok"){
			MenuMgr.messageSentOkPressed();
		}
		// Each sound button acts only when it changes state, e.g. sound_on while sound is already
		// enabled does nothing. The menu variants refresh the settings screen; the pause variants
		// mute or unmute enemies through GameMgr instead.
		if(this.gameObject.name == "btn_sound_on" || this.gameObject.name == "btn_sound_off" || this.gameObject.name == "btn_sound_on_pause" || this.gameObject.name == "btn_sound_off_pause"){
			if(this.gameObject.name == "btn_sound_on" && !GlobalMgr.soundEnabled){
				GlobalMgr.soundEnabled = !GlobalMgr.soundEnabled;
				GlobalMgr.GetComponent<AudioSource>().mute = false;
				GlobalMgr.SoundMgr.GetComponent<AudioSource>().mute = false;
				MenuMgr.initSettings();
			}
			if(this.gameObject.name == "btn_sound_off" && GlobalMgr.soundEnabled){
				GlobalMgr.soundEnabled = !GlobalMgr.soundEnabled;
				GlobalMgr.GetComponent<AudioSource>().mute = true;
				GlobalMgr.SoundMgr.GetComponent<AudioSource>().mute = true;
				MenuMgr.initSettings();
			}
			if(this.gameObject.name == "btn_sound_on_pause" && !GlobalMgr.soundEnabled){
				GlobalMgr.soundEnabled = !GlobalMgr.soundEnabled;
				GlobalMgr.GetComponent<AudioSource>().mute = false;
				GlobalMgr.SoundMgr.GetComponent<AudioSource>().mute = false;
				GameMgr.setSoundMuteForEnemise(false);
			}
			if(this.gameObject.name == "btn_sound_off_pause" && GlobalMgr.soundEnabled){
				GlobalMgr.soundEnabled = !GlobalMgr.soundEnabled;
				GlobalMgr.GetComponent<AudioSource>().mute = true;
				GlobalMgr.SoundMgr.GetComponent<AudioSource>().mute = true;
				GameMgr.setSoundMuteForEnemise(true);
			}
		}
		// Quality buttons also flip slowDevice only when it differs from the requested setting:
		// high clears it, med sets it.
		if(this.gameObject.name == "btn_quality_high" || this.gameObject.name == "btn_quality_med"){
			if(this.gameObject.name == "btn_quality_high" && GlobalMgr.slowDevice){
				GlobalMgr.slowDevice = !GlobalMgr.slowDevice;
				MenuMgr.initSettings();
			}
			if(this.gameObject.name == "btn_quality_med" && !GlobalMgr.slowDevice){
				GlobalMgr.slowDevice = !GlobalMgr.slowDevice;
				MenuMgr.initSettings();
			}
		}
		if(this.gameObject.name == "btn_reset"){
			GlobalMgr.resetGameSaves();
		}
		if(this.gameObject.name == "btn_shop"){
			MenuMgr.setUpgrades();
		}
		if(this.gameObject.name == "btn_disconnect_ok"){
			MenuMgr.disconnectOkPressed();
		}
		if(this.gameObject.name == "btn_room_upgrades"){
			RoomMgr.leaveRoomToUpgrades();
		}
		if(this.gameObject.name == "btn_room_menu"){
			RoomMgr.leaveRoomToMenu();
		}
		// plus_N spends one skill point to raise upgrade N-1 in the current hero's row,
		// heroCurrent-1, capped at 5. E.g. heroCurrent 2 with plus_3 raises upgrades[1][2] from 4
		// to 5, after which further presses do nothing.
		if(this.gameObject.name == "plus_1" && GlobalMgr.skillPoints>0 && GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][0]<5){
			GlobalMgr.skillPoints--;
			GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][0]++;
			MenuMgr.setUpgrades();
		}
		if(this.gameObject.name == "plus_2" && GlobalMgr.skillPoints>0 && GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][1]<5){
			GlobalMgr.skillPoints--;
			GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][1]++;
			MenuMgr.setUpgrades();
		}
		if(this.gameObject.name == "plus_3" && GlobalMgr.skillPoints>0 && GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][2]<5){
			GlobalMgr.skillPoints--;
			GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][2]++;
			MenuMgr.setUpgrades();
		}
		if(this.gameObject.name == "plus_4" && GlobalMgr.skillPoints>0 && GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][3]<5){
			GlobalMgr.skillPoints--;
			GlobalMgr.upgrades[GlobalMgr.heroCurrent-1][3]++;
			MenuMgr.setUpgrades();
		}
		if(this.gameObject.name == "btn_next"){
			MenuMgr.nextHero();
			MenuMgr.setUpgrades();
		}
		if(this.gameObject.name == "btn_prev"){
			MenuMgr.prevHero();
			MenuMgr.setUpgrades();
		}
		if(this.gameObject.name == "btn_pause" || this.gameObject.name == "btn_pause_back"){
			GameMgr.setPause();
		}
		if(this.gameObject.name == "btn_pause_menu"){
			GlobalMgr.disconnectPhoton(1);
		}
		if(this.gameObject.name == "btn_pause_upgrades"){
			GlobalMgr.disconnectPhoton(2);
		}
		if(this.gameObject.name == "btn_buy"){
			// Prices are stored three levels per hero type at (heroType-1)*3 + heroLevel-1, e.g.
			// type 2 level 3 reads index 5. On success the ship is marked opened under
			// heroCurrent, not under the price index.
			if((int)GlobalMgr.coins >= (int)GlobalMgr.shipsPrice[(GlobalMgr.heroType-1)*3+GlobalMgr.heroLevel-1]){
				Debug.Log("Buy ship. Pre coins: " + GlobalMgr.coins.ToString());
				GlobalMgr.coins -= (int)GlobalMgr.shipsPrice[(GlobalMgr.heroType-1)*3+GlobalMgr.heroLevel-1];
				Debug.Log("Buy ship. Post coins: " + GlobalMgr.coins.ToString());
				GlobalMgr.shipsOpened[GlobalMgr.heroCurrent-1] = true;
				GlobalMgr.storeMgr.parseAnalyticsTrackEvent("shipOpened_" + GlobalMgr.heroCurrent);
				MenuMgr.setUpgrades();
			}else{
				MenuMgr.showNoCoins();
			}
		}
		if(this.gameObject.name == "btn_upgrd_addCoins"){
			MenuMgr.showNoCoins();
		}
		if(this.gameObject.name == "btn_reset_points"){
			MenuMgr.showResetPoints();
		}
		if(this.gameObject.name == "btn_reset_points_back"){
			MenuMgr.hideResetPoints();
		}
		if(this.gameObject.name == "btn_reset_points_ok"){
			MenuMgr.resetPointsOk();
		}
		if(this.gameObject.name == "btn_reset_points_add"){
			MenuMgr.resetPointsAddCoins();
		}
		if(this.gameObject.name == "btn_slider_buy"){
			// The store product is chosen by the name of the parent slider item; any other parent
			// name makes the press do nothing beyond the timer reset.
			if(this.gameObject.transform.parent.name == "slider_item_1"){
				GlobalMgr.storeMgr.buy500Coins();
			}
			if(this.gameObject.transform.parent.name == "slider_item_2"){
				GlobalMgr.storeMgr.buy2000Coins();
			}
			if(this.gameObject.transform.parent.name == "slider_item_3"){
				GlobalMgr.storeMgr.buy5000Coins();
			}
			if(this.gameObject.transform.parent.name == "slider_item_4"){
				GlobalMgr.storeMgr.buy15000Coins();
			}
			if(this.gameObject.transform.parent.name == "slider_item_5"){
				GlobalMgr.storeMgr.buyDoubleCoins();
			}
			if(this.gameObject.transform.parent.name == "slider_item_6"){
				GlobalMgr.storeMgr.buyDoubleXp();
			}
			if(this.gameObject.transform.parent.name == "slider_item_7"){
				GlobalMgr.storeMgr.showVideAd();
			}
		}
		if(this.gameObject.name == "btn_nocoins_tw"){
			// Awards 100 coins and saves before opening the share link, then hides that store
			// item.
			GlobalMgr.coins += 100;
			GlobalMgr.postedTwitter = true;
			GlobalMgr.saveGame();
			MenuMgr.menuNoCoins.GetComponent<ShopManagerInit>().hideTwitterItem();
			MenuMgr.upgradesBlinkCoins();
			Application.OpenURL("http://twitter.com/intent/tweet?text="+WWW.EscapeURL("Amazing online multiplayer shooter #NeonBattleground check it out http://sylelia.example/neon_battleground.html")+"&lang=en"); 
		}
		if(this.gameObject.name == "btn_nocoins_fb"){
		}
		if(this.gameObject.name == "btn_noMoney_back"){
			MenuMgr.hideNoCoins();
		}
		if(this.gameObject.name == "doubleCoins" || this.gameObject.name == "doubleExp"){
			MenuMgr.showSpeedUp();
		}
		if(this.gameObject.name == "btn_speedup_back"){
			MenuMgr.hideSpeedUp();
		}
		if(this.gameObject.name == "badgeOffer"){
			MenuMgr.showOffer();
		}
		if(this.gameObject.name == "btn_offer_back"){
			MenuMgr.hideOffer();
		}	
		if(this.gameObject.name == "btn_buy_offer_coins"){
			MenuMgr.hideOffer();
			MenuMgr.showNoCoins();
		}
		if(this.gameObject.name == "btn_buy_offer_x2"){
			MenuMgr.hideOffer();
			GlobalMgr.storeMgr.buyDoubleCoinsAndXp();
		}		
		if(this.gameObject.name == "btn_booster_1" || this.gameObject.name == "btn_booster_2" || this.gameObject.name == "btn_booster_3"){		
			// Boosters are a per-button toggle costing 300 coins: selecting charges the coins and
			// adds one to boostersSelected, and deselecting refunds them. With fewer than 300
			// coins an unselected booster stays off. Slot type 1 picks the first booster of each
			// pair; any other value picks the second.
			if(!selected){
				if((int)GlobalMgr.coins>=300){
					GameMgr.boostersSelected++;
					GlobalMgr.coins -= 300;
					transform.Find("sprite").GetComponent<tk2dSprite>().color = colorGreen;
					transform.Find("glow").GetComponent<tk2dSprite>().color = new Color(colorGreen.r,colorGreen.g,colorGreen.b,0.68f);
					selected = true;
					if(this.gameObject.name == "btn_booster_1"){
						if(GameMgr.boosterSlot1Type == 1){
							GameMgr.boosterShield = true;
						}else{
							GameMgr.boosterRecovery = true;
						}
					}
					if(this.gameObject.name == "btn_booster_2"){
						if(GameMgr.boosterSlot2Type == 1){
							GameMgr.boosterFireSpeed = true;
						}else{
							GameMgr.boosterDoubleLife = true;
						}
					}
					if(this.gameObject.name == "btn_booster_3"){
						if(GameMgr.boosterSlot3Type == 1){
							GameMgr.boosterSniper = true;
						}else{
							GameMgr.boosterSpeed = true;
						}
					}
				}
			}else{
				GameMgr.boostersSelected--;
				GlobalMgr.coins += 300;
				transform.Find("sprite").GetComponent<tk2dSprite>().color = colorBlue;
				transform.Find("glow").GetComponent<tk2dSprite>().color = new Color(colorBlue.r,colorBlue.g,colorBlue.b,0.68f);
				selected = false;
				if(this.gameObject.name == "btn_booster_1"){
					if(GameMgr.boosterSlot1Type == 1){
						GameMgr.boosterShield = false;
					}else{
						GameMgr.boosterRecovery = false;
					}
				}
				if(this.gameObject.name == "btn_booster_2"){
					if(GameMgr.boosterSlot2Type == 1){
						GameMgr.boosterFireSpeed = false;
					}else{
						GameMgr.boosterDoubleLife = false;
					}
				}
				if(this.gameObject.name == "btn_booster_3"){
					if(GameMgr.boosterSlot3Type == 1){
						GameMgr.boosterSniper = false;
					}else{
						GameMgr.boosterSpeed = false;
					}
				}
			}
			// The pre-screen is refreshed after every booster press, including one rejected for
			// lack of coins.
			GameMgr.reInitPreScreen();
			GameMgr.preScreenConsAnimate();
		}	
		if(this.gameObject.name == "btn_addCoins_preRound"){
			// Refunds 300 coins per selected booster before disconnecting, e.g. two selected
			// return 600.
			GlobalMgr.coins += (int)GameMgr.boostersSelected*300;
			GlobalMgr.disconnectPhoton(5);
		}
		if(this.gameObject.name == "doubleCoinsPre" || this.gameObject.name == "doubleExpPre"){
			// Refunds the boosters and disconnects only when the chosen bonus is not already
			// active; otherwise the press does nothing.
			if((this.gameObject.name == "doubleCoinsPre" && !GlobalMgr.doubleCoinsActive) || (this.gameObject.name == "doubleExpPre" && !GlobalMgr.doubleExpActive)){
				GlobalMgr.coins += (int)GameMgr.boostersSelected*300;
				GlobalMgr.disconnectPhoton(6);
			}
		}
		if(this.gameObject.name == "btn_beetle" || this.gameObject.name == "btn_beetle_big"){
			Application.OpenURL("http://sylelia.example/?utm_source=Android&utm_medium=NeonBattleground"); 
		}
		if(this.gameObject.name == "btn_ad_close"){
			MenuMgr.hideSelfFullscreen();
		}
	}

	/// <summary>
	/// Counts frames, not time. Four frames without a touch event cancel the press; the counter
	/// then drops to -200, so unless a touch event resets it, the next timeout fires 204 frames
	/// later.
	/// </summary>
	void Update () {
		noActionTimer++;
		if(noActionTimer>=4){
			cencelHit();
			noActionTimer = -200;
		}
	}
}
