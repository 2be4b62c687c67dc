/*
 * Plays the example game end to end: each test opens a fresh Play session with using, so it is
 * disposed when the test ends. It then drives the game through Do with text commands such as tap,
 * type, wait, hold, key and net down. Each test checks the scene name, the texts and objects on
 * screen, the global manager's fields and the values saved in ObscuredPrefs. Do returns the
 * printed output, which several tests search. Relaunch opens a new session that still sees the
 * preferences the earlier one saved, and the launch-count, settings and offer tests rely on that.
 * Some tests set global manager fields directly to reach a state without playing up to it.
 */
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.Storage;
using UnityEngine;
using Xunit;

/// <summary>One short test a job, played as a person would through the example's commands.</summary>
public class JobTests
{
	[Fact]
	public void StartShowsTheMenuWithOneGlobalManagerAndSavesTheLaunch()
	{
		using var game = new Play();
		Assert.Equal("logo", StandIn.SceneName);
		game.Do(Play.Menu);
		Assert.Equal("main_menu", StandIn.SceneName);
		Assert.Single(StandIn.ActiveObjects(), g => g.name == "GlobalManager");
		Assert.Equal(1, ObscuredPrefs.GetInt("appLaunch"));
		// The relaunch keeps the saved prefs, so reaching its menu raises appLaunch from 1 to 2.
		using var again = game.Relaunch();
		again.Do(Play.Menu);
		Assert.Equal(2, ObscuredPrefs.GetInt("appLaunch"));
	}

	[Fact]
	public void SettingsAreLoadedOnTheNextLaunchUntilProgressIsReset()
	{
		// The device's region, and with it the date format, changes between the first two launches.
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		using var game = new Play();
		game.Do(Play.Menu, "tap btn_settings", "tap btn_sound_off", "tap btn_settings_back");
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		using var second = game.Relaunch();
		// The culture is restored only after the second launch is created, so that launch starts
		// under en-US while the saved settings were written under de-DE. Restoring it before any
		// assertion means a failing check cannot leave the test process in another culture.
		CultureInfo.CurrentCulture = culture;
		second.Do(Play.Menu, "tap btn_settings");
		Assert.False(second.Global.soundEnabled);
		Assert.Contains("btn_sound_on/label: ON (dimmed)", second.Screen());
		// btn_reset clears the saved progress, so the third launch has sound on again.
		second.Do("tap btn_reset");
		using var third = second.Relaunch();
		third.Do(Play.Menu);
		Assert.True(third.Global.soundEnabled);
	}

	[Fact]
	public void UpgradesBrowseShipsWithTheirStats()
	{
		using var game = new Play();
		game.Do(Play.Upgrades);
		Assert.Equal("SCOUT I", game.Text("heroName"));
		// The skill points are set directly, and the shown count is checked only after tapping
		// btn_shop.
		game.Global.skillPoints = 2;
		game.Do("tap btn_shop");
		Assert.Equal("2", game.Text("text_skillp"));
		// The same sprite is read again after btn_next, so the bar must be resized in place. Its
		// width is 2 × (stat − 70) × 100 / 300. A stat of 120 gives 2 × 50 × 100 / 300 ≈ 33.333,
		// and 180 gives 2 × 110 × 100 / 300 ≈ 73.333, both checked to three decimals.
		var health = game.Object("param_1/bar_green").GetComponent<tk2dSlicedSprite>();
		Assert.Equal(2 * (120f - 70) * 100 / 300, health.dimensions.x, 3);
		game.Do("tap btn_next");
		Assert.Equal("SCOUT II", game.Text("heroName"));
		Assert.Equal("5000", game.Text("price_text"));
		Assert.Contains("btn_play/label: PLAY (dimmed)", game.Screen());
		Assert.Equal(2 * (180f - 70) * 100 / 300, health.dimensions.x, 3);
	}

	[Fact]
	public void AShipIsBoughtWithEnoughCoinsElseTheShopOpens()
	{
		using var game = new Play();
		game.Do(Play.Upgrades, "tap btn_next", "tap btn_buy");
		Assert.Equal("NOT ENOUGH COINS ?", game.Text("menu_nocoins/label"));
		// The refused purchase leaves the 900 coins untouched. The tweet then brings them to 1000,
		// which is the whole price of the ship at index 3, reached by three btn_next taps, so
		// buying it leaves 0.
		Assert.Equal(900, (int)game.Global.coins);
		game.Do("tap btn_nocoins_tw", "tap btn_noMoney_back", "tap btn_next", "tap btn_next", "tap btn_buy");
		Assert.Equal("PROTECTOR I", game.Text("heroName"));
		Assert.Equal(0, (int)game.Global.coins);
		Assert.True(game.Global.shipsOpened[3]);
		Assert.Contains("btn_play/label: PLAY\n", game.Screen());
	}

	[Fact]
	public void SkillPointsAreSpentAndResetFor200Each()
	{
		using var game = new Play();
		game.Do(Play.Upgrades);
		game.Global.skillPoints = 3;
		// The three points go to upgrade 1 twice and to upgrade 4 once, giving levels 2, 0, 0, 1.
		game.Do("tap plus_1", "tap plus_1", "tap plus_4");
		Assert.Equal(0, (int)game.Global.skillPoints);
		Assert.Equal(new[] { 2, 0, 0, 1 }, game.Global.upgrades[0].Select(u => (int)u));
		game.Do("tap btn_reset_points");
		// A reset costs 200 a point: 3 × 200 = 600. Confirming it takes the coins from 900 to 300
		// and returns all 3 points.
		Assert.Equal("600", game.Text("reset_ok_text/cost"));
		Assert.Equal("3", game.Text("reset_ok_text/points_count"));
		Assert.Equal("POINTS FOR", game.Text("reset_ok_text/text_part_1"));
		game.Do("tap btn_reset_points_ok");
		Assert.Equal(3, (int)game.Global.skillPoints);
		Assert.Equal(300, (int)game.Global.coins);
		Assert.Equal("3", game.Text("text_skillp"));
	}

	[Fact]
	public void ANameIsEnteredBeforeTheFirstMatch()
	{
		using var game = new Play();
		// A three-letter name is refused with the 5-to-14 warning and the menu stays. Typing
		// appends, so adding two letters makes a five-letter name, which is accepted and saved.
		game.Do(Play.Upgrades, "tap btn_play", "type Bob", "tap btn_name_ok");
		Assert.Equal("main_menu", StandIn.SceneName);
		Assert.Equal("NAME SHOULD BE BETWEEN 5 AND 14 CHARACTERS", game.Text("menu_entername/warning").Replace("\n", " "));
		game.Do("type by", "tap btn_name_ok", "wait 1");
		Assert.Equal("lobby", StandIn.SceneName);
		Assert.Equal("Bobby", ObscuredPrefs.GetString("playerName"));
		Assert.True(ObscuredPrefs.GetBool("nameEntered"));
	}

	[Fact]
	public void SettingsChangeSoundQualityNicknameAndShowCredits()
	{
		using var game = new Play();
		// Medium quality sets slowDevice and dims HIGH, and the sound button mutes the
		// GlobalManager's AudioSource at once.
		game.Do(Play.Menu, "tap btn_settings", "tap btn_sound_off", "tap btn_quality_med");
		var screen = game.Screen();
		Assert.Contains("btn_sound_off/label: OFF\n", screen);
		Assert.Contains("btn_quality_high/label: HIGH (dimmed)", screen);
		Assert.True(game.Global.GetComponent<AudioSource>().mute);
		Assert.True(game.Global.slowDevice);
		game.Do("tap btn_changenick", "type Captain", "tap btn_name_ok");
		Assert.Equal("Captain", game.Global.playerName);
		Assert.Equal("SETTINGS", game.Text("menu_settings/label"));
		game.Do("tap btn_credits");
		Assert.Equal("v2.5.0", game.Text("menu_credits/version"));
	}

	[Fact]
	public void FeedbackOpensTheMailAppAndThanks()
	{
		using var game = new Play();
		// The form's fields are percent-encoded into the mail body: a colon becomes %3A, a space
		// %20, a line break %0A and @ becomes %40. The message ends the printed line.
		var output = game.Do(Play.Menu, "tap btn_settings", "tap btn_send_message", "tap input_name", "type Ann",
			"tap input_email", "type ann@example.org", "tap input_message", "type Great game", "tap btn_message_send");
		Assert.Contains("OpenURL: mailto:office@studio.example?subject=", output);
		Assert.Contains("&body=Name%3A%20Ann%0AEmail%3A%20ann%40example.org%0AGreat%20game\n", output);
		Assert.Equal("THANK YOU!", game.Text("menu_messagesent/label"));
		game.Do("tap btn_message_ok");
		Assert.NotNull(game.Object("menu_main"));
	}

	[Fact]
	public void TheShopShowsPricesRefusesPurchasesHasNoVideoAndRewardsATweet()
	{
		using var game = new Play();
		// The store never initializes, since UnityPurchasing.Initialize always reports failure, so
		// a purchase prints the Not Initialized failure. Item 7's buy button is disabled and no
		// video ad is available.
		game.Do(Play.Upgrades, "tap btn_upgrd_addCoins", "wait 0.1");
		Assert.Equal("$0.99", game.Text("slider_item_1/price"));
		Assert.Contains("BuyProductID FAIL. Not Initialized", game.Do("tap slider_item_1/btn_slider_buy"));
		Assert.False(game.Object("slider_item_7/btn_slider_buy").GetComponent<Buttons>()._enabled);
		Assert.False(game.Global.videoAdAvailable);
		// The tweet adds 100 coins, taking 900 to 1000. It is saved as postedTwitter, and shop
		// item 8 disappears.
		Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=Amazing+online", game.Do("tap btn_nocoins_tw"));
		Assert.Equal(1000, (int)game.Global.coins);
		Assert.Null(game.Object("slider_item_8"));
		Assert.True(ObscuredPrefs.GetBool("postedTwitter"));
	}

	[Fact]
	public void SpeedUpShowsPricesThenTheTimeLeftOfABoughtBoost()
	{
		using var game = new Play();
		game.Do(Play.Menu, "tap doubleCoins");
		Assert.Equal("$4.99", game.Text("menu_speedup/slider_item_5/price"));
		Assert.Contains("BuyProductID FAIL", game.Do("tap menu_speedup/slider_item_5/btn_slider_buy"));
		Assert.Equal("00:00", game.Text("doubleCoins/time"));
		// Calling buyDoubleCoinsCallback with "YES" grants the boost without the store.
		game.Global.storeMgr.buyDoubleCoinsCallback("YES");
		game.Do("tap btn_speedup_back", "tap doubleCoins", "wait 1");
		// A fresh boost shows about a day left, such as 23:59, in both the timer and the price
		// slot. The separator may be a colon or a space.
		Assert.Matches("^2[34][: ][0-5][0-9]$", game.Text("doubleCoins/time"));
		Assert.Equal(game.Text("doubleCoins/time"), game.Text("menu_speedup/slider_item_5/price"));
		Assert.Equal(1f, game.Object("doubleCoins").GetComponent<tk2dSlicedSprite>().color.a);
		Assert.False(game.Object("menu_speedup/slider_item_5/btn_slider_buy").GetComponent<Buttons>()._enabled);
	}

	[Fact]
	public void TheLimitedTimeOfferStartsOnTheSeventhLaunch()
	{
		var game = new Play();
		// The loop makes launches 2 to 6, so the offer is still off on the sixth launch and must
		// start on the seventh.
		for (int launch = 2; launch <= 6; launch++) game = game.Relaunch();
		Assert.False(game.Global.offerX2X2Active || game.Global.offerBonusCoinsActive);
		using var seventh = game.Relaunch();
		seventh.Do(Play.Menu, "tap badgeOffer", "wait 0.5");
		Assert.Equal("LIMITED TIME OFFER!", seventh.Text("menu_offer/label"));
		Assert.Equal("$6.99", seventh.Text("offer_x2/price"));
		// The badge timer must show between 20 and 23 full hours left.
		Assert.Matches("^2[0-3][: ][0-5][0-9]$", seventh.Text("badgeOffer/time"));
		Assert.Contains("BuyProductID FAIL", seventh.Do("tap btn_buy_offer_x2"));
	}

	[Fact]
	public void TheLobbyListsCreatesJoinsAndGoesBack()
	{
		using var game = new Play();
		// Two letters are too short for a room name and bring up the warning. Typing appends, so
		// the room becomes abcdef.
		game.Do(Play.Menu, "tap btn_play_big", "wait 1", "tap btn_lobby_create", "tap inputText", "type ab", "tap btn_create_create");
		Assert.Equal("lobby", StandIn.SceneName);
		Assert.NotNull(game.Object("menu_create/warning"));
		game.Do("type cdef", "tap btn_create_create", "wait 1");
		Assert.Equal("room", StandIn.SceneName);
		Assert.Equal("abcdef", PhotonNetwork.room.name);
		game.Do("tap btn_room_menu", "wait 1", "tap btn_play_big", "wait 2");
		// Two seconds back in the lobby, the list shows the created room as a cloned tabItemLobby
		// row.
		Assert.Equal("abcdef", game.Text("tabItemLobby(Clone)/name"));
		game.Do("tap btn_lobby_join_room", "wait 1");
		Assert.Equal("abcdef", PhotonNetwork.room.name);
		game.Do("tap btn_room_menu", "wait 1", "tap btn_play_big", "wait 1", "tap btn_lobby_random", "wait 1");
		Assert.True(PhotonNetwork.inRoom);
		game.Do("tap btn_room_upgrades", "wait 1", "tap btn_next", "tap btn_prev", "tap btn_play", "type Pilot", "tap btn_name_ok", "wait 1", "tap btn_lobby_back", "wait 1");
		Assert.Equal("main_menu", StandIn.SceneName);
		Assert.Equal("SCOUT I", game.Text("heroName"));
	}

	[Fact]
	public void TheRoomConnectsCountsDownWithBotsAndFallsBackOffline()
	{
		using var game = new Play();
		game.Do(Play.Menu, "tap btn_play_big", "wait 1", "tap btn_lobby_random", "wait 0.1");
		// The label is split over lines, so line breaks become spaces before comparing. Two
		// seconds later the countdown starts at 3.
		Assert.Equal("CONNECTING ...", game.Text("startIn").Replace("\n", " "));
		game.Do("wait 2");
		Assert.Equal("START IN 3", game.Text("startIn").Replace("\n", " "));
		// There are six rows: the player first, then the fake players in order, so fakePlayers
		// must hold five.
		var names = StandIn.ActiveObjects().Where(g => StandIn.PathOf(g).EndsWith("tabItem(Clone)/name")).Select(g => g.GetComponent<tk2dTextMesh>().text).ToList();
		Assert.Equal(6, names.Count);
		Assert.Equal(game.Global.playerName, names[0]);
		Assert.Equal(game.Global.fakePlayers.Select(f => f.name), names.Skip(1));
		game.Do("tap btn_room_upgrades", "wait 1");
		Assert.NotNull(game.Object("menu_upgrades"));
		Assert.False(PhotonNetwork.connected);
		// With the network down, the game switches to offline mode within 4 seconds. A random room
		// then starts an offline level within 6 seconds.
		game.Do("net down", "tap btn_play", "type Pilot", "tap btn_name_ok", "wait 4");
		Assert.True(game.Global.offlineMode);
		game.Do("tap btn_lobby_random", "wait 1");
		Assert.Equal("room", StandIn.SceneName);
		game.Do("wait 6");
		Assert.StartsWith("level_", StandIn.SceneName);
		Assert.True(PhotonNetwork.offlineMode);
	}

	[Fact]
	public void AMatchRunsFromBoostersToResultsAndBackToTheRoom()
	{
		using var game = new Play();
		game.Do(Play.Match, "tap btn_booster_2");
		Assert.Equal(600, (int)game.Global.coins);
		int coins = game.Global.coins;
		Assert.StartsWith("MATCH BEGINS IN", game.Text("start_text").Replace("\n", " "));
		Assert.Contains("Booster: FireSpeed", game.Do("wait 10"));
		var gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		Assert.True(gm.roundStarted && gm.preRoundMenuClosed);
		var hero = GameObject.Find("hero");
		var start = hero.transform.position;
		// The hero must spawn within 120 units of some spawn point on both x and y.
		Assert.Contains(gm.spawnPoints, p => Mathf.Abs(p.x - start.x) <= 120 && Mathf.Abs(p.y - start.y) <= 120);
		// Holding joyPos at (60, 0) for one second must move the hero more than 50 units right.
		game.Do("hold joyPos 60 0 1");
		Assert.True(hero.transform.position.x > start.x + 50);
		game.Do("tap btn_pause");
		Assert.NotNull(game.Object("pauseMenu"));
		game.Do("tap btn_pause_back");
		Assert.False(gm.paused);
		for (int i = 0; i < 50; i++)
		{
			// Each pass picks the nearest Enemy again and holds joyRot toward it for half a
			// second, using a unit vector times 60 rounded to whole numbers. Fifty passes give 25
			// seconds of aiming.
			var near = StandIn.ActiveObjects().Where(g => g.name == "Enemy").OrderBy(g => (g.transform.position - hero.transform.position).magnitude).First();
			var aim = (near.transform.position - hero.transform.position).normalized * 60;
			game.Do($"hold joyRot {aim.x:0} {aim.y:0} 0.5");
		}
		Assert.True(game.Global.kills + game.Global.death > 0);
		game.Do("wait 3");
		Assert.Equal("MATCH RESULT", game.Text("postRoundMenu/label"));
		Assert.Equal(game.Global.kills + " / " + game.Global.death, game.Text("kills_text"));
		int matchCoins = GameObject.Find("hero").GetComponent<Hero>().coins;
		Assert.Equal(matchCoins.ToString(), game.Text("coinsmatch_text"));
		// The total is the coins before the match, plus the hero's match coins, plus 100 more. For
		// example, 600 before and 40 earned must give 740.
		Assert.Equal(coins + matchCoins + 100, (int)game.Global.coins);
		Assert.Equal(game.Global.coins.ToString(), game.Text("coinstotal_text"));
		Assert.Equal("DAILY BONUS", game.Text("bonusdaily/label"));
		Assert.Equal(1, ObscuredPrefs.GetInt("roundsPlayed"));
		Assert.False(ObscuredPrefs.GetBool("firstTimePlay"));
		// Ten more seconds on the results screen lead back to the room.
		game.Do("wait 10");
		Assert.Equal("room", StandIn.SceneName);
	}

	[Fact]
	public void InactivityAndALostConnectionDisconnect()
	{
		using var game = new Play();
		// Sixty-one idle seconds in the lobby must bring the inactivity notice. Later, eleven
		// seconds in a room with the network down bring the connection-lost notice.
		game.Do(Play.Menu, "tap btn_play_big", "wait 61");
		Assert.Equal("DISCONNECTED DUE TO INACTIVITY", game.Text("menu_disconnect/label").Replace("\n", " "));
		game.Do("tap btn_disconnect_ok", "tap btn_play_big", "wait 1", "tap btn_lobby_random", "wait 1", "net down", "wait 11");
		Assert.Equal("...CONNECTION LOST...", game.Text("menu_disconnect/label"));
	}

	[Fact]
	public void LeaderboardAndAchievementsAskForASignInThatIsRefused()
	{
		using var game = new Play();
		var output = game.Do(Play.Menu);
		Assert.Contains("Social Authentication failed", output);
		Assert.Contains("not signed in", game.Do("tap btn_scores"));
		Assert.Contains("not signed in", game.Do("tap btn_ach"));
		Assert.Equal(-320f, game.Object("btn_ach").transform.localPosition.x);
		Assert.Equal(-300f, game.Object("btn_ach").transform.localPosition.y);
	}

	[Fact]
	public void RussianTextsComeFromTheDeviceLanguage()
	{
		using var game = new Play("ru");
		game.Do(Play.Menu, "tap btn_settings");
		Assert.Equal("НАСТРОЙКИ", game.Text("menu_settings/label"));
		Assert.Equal("НАЗАД", game.Text("btn_settings_back/label"));
	}

	[Fact]
	public void TheBackKeyClosesPopUpsAndGoesBackAScreen()
	{
		using var game = new Play();
		// The first Escape closes only the no-coins pop-up, and the second returns to the main
		// menu. Escape from settings still saves the sound choice. In the lobby it closes the
		// create form, and from a room it leads to menu_upgrades.
		game.Do(Play.Upgrades, "tap btn_upgrd_addCoins", "key Escape");
		Assert.Null(game.Object("menu_nocoins"));
		game.Do("key Escape");
		Assert.NotNull(game.Object("menu_main"));
		game.Do("tap btn_settings", "tap btn_sound_off", "key Escape");
		Assert.NotNull(game.Object("menu_main"));
		Assert.False(ObscuredPrefs.GetBool("soundEnabled"));
		game.Do("tap btn_play_big", "wait 1", "tap btn_lobby_create", "key Escape");
		Assert.Null(game.Object("menu_create"));
		Assert.NotNull(game.Object("btn_lobby_create"));
		game.Do("tap btn_lobby_random", "wait 1", "key Escape", "wait 1");
		Assert.NotNull(game.Object("menu_upgrades"));
	}

	[Fact]
	public void MessagesFromTheNativeSideSetPricesPromoCodesVideoRewardsAndBackground()
	{
		using var game = new Play();
		game.Do(Play.Upgrades, "tap btn_upgrd_addCoins");
		var global = GameObject.Find("GlobalManager");
		// The seven prices are joined by '|', one per shop item in order, so the fourth goes to
		// slider_item_4. Coins then go from 900 to 1150 with the valid code, the error changes
		// nothing, and the video reward adds 50 for 1200, saved at once.
		global.SendMessage("setLocalizedPrices", "1,00 €|2,00 €|3,00 €|4,00 €|5,00 €|6,00 €|7,00 €", SendMessageOptions.DontRequireReceiver);
		game.Do("wait 0.5");
		Assert.Equal("4,00 €", game.Text("slider_item_4/price"));
		global.SendMessage("promocodeValid", "250", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(1150, (int)game.Global.coins);
		global.SendMessage("promocodeError", "used", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(1150, (int)game.Global.coins);
		global.SendMessage("rewardVideoAd", "YES", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(1200, (int)game.Global.coins);
		Assert.Equal(1200, ObscuredPrefs.GetInt("coins"));
		game.Do("tap btn_noMoney_back", "key Escape", "tap btn_play_big", "wait 1", "tap btn_lobby_random", "wait 1");
		// Going to the background while in a room must show the connection-lost notice.
		global.SendMessage("iosAppEnterBackground", "", SendMessageOptions.DontRequireReceiver);
		game.Do("wait 0.1");
		Assert.Equal("...CONNECTION LOST...", game.Text("menu_disconnect/label"));
	}

	[Fact]
	public void EveryThirdMenuScreenShowsAFullscreenAd()
	{
		using var game = new Play();
		var output = game.Do(Play.Upgrades);
		Assert.DoesNotContain("UNITY: SHOW AD", output);
		// No ad appears on the way to Upgrades, and the next trip through the lobby back to the
		// menu shows exactly one.
		output = game.Do("tap btn_play", "type Pilot", "tap btn_name_ok", "wait 1", "tap btn_lobby_back", "wait 1");
		Assert.Single(output.Split('\n'), l => l == "UNITY: SHOW AD");
	}
}
