/*
 * Launches the game through Play, drives it with taps, waits and direct calls, then checks rules
 * by reading GlobalManager and GameManager fields, text meshes and saved prefs. Each test opens
 * its own Play on a fresh save and disposes it when the test ends. Some tests set fields directly,
 * such as skill points, coins or earned XP, to reach a branch quickly, then tap or wait so the
 * game's own code reacts. The bot test steps StandIn.Frame itself to measure speeds and count new
 * bullets frame by frame.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.Storage;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
	/// <summary>
	/// Looked up by name on every access, so it returns the GameManager active at that moment
	/// rather than one cached from an earlier scene.
	/// </summary>
	static GameManager Manager => GameObject.Find("GameManager").GetComponent<GameManager>();

	/// <summary>
	/// Builds a consumable product whose id and store id are both the given id, priced 1, so
	/// ProcessPurchase can be fed without a real store.
	/// </summary>
	static UnityEngine.Purchasing.PurchaseEventArgs Purchase(string id) =>
		new UnityEngine.Purchasing.PurchaseEventArgs(new Product(new ProductDefinition(id, id, ProductType.Consumable), new ProductMetadata(1m), true));

	[Fact]
	public void NamesAreCutToFourteenAndRoomNamesNeedThree()
	{
		using var game = new Play();
		// "Astronaut_Wanderer" has 18 characters, and only its first 14, "Astronaut_Wand", are
		// kept.
		game.Do(Play.Upgrades, "tap btn_play", "type Astronaut_Wanderer", "tap btn_name_ok", "wait 1");
		Assert.Equal("Astronaut_Wand", game.Global.playerName);
		// "abc" has three characters, the shortest room name this test expects to be accepted.
		game.Do("tap btn_lobby_create", "tap inputText", "type abc", "tap btn_create_create", "wait 1");
		Assert.Equal("abc", PhotonNetwork.room.name);
	}

	[Fact]
	public void AnUpgradeStopsAtFiveAndAResetShortOfCoinsShowsItsCost()
	{
		using var game = new Play();
		game.Do(Play.Upgrades);
		// Six points and six taps: the sixth tap finds the upgrade at 5 and is refused, so one
		// point is left.
		game.Global.skillPoints = 6;
		game.Do(Enumerable.Repeat("tap plus_2", 6).ToArray());
		Assert.Equal(5, (int)game.Global.upgrades[0][1]);
		Assert.Equal(1, (int)game.Global.skillPoints);
		// 999 coins is one short of the 1000 reset cost, so the short-of-coins panel shows instead
		// of the confirm text.
		game.Global.coins = 999;
		game.Do("tap btn_reset_points");
		Assert.Null(game.Object("reset_ok_text"));
		Assert.Equal("1000", game.Text("reset_noCoins_text/cost"));
		Assert.Equal("POINTS", game.Text("reset_noCoins_text/text_part_3"));
		game.Do("tap btn_reset_points_add", "wait 0.1");
		Assert.NotNull(game.Object("menu_nocoins"));
		Assert.Equal(5, (int)game.Global.upgrades[0][1]);
	}

	[Fact]
	public void ShipsRunFromScoutOneToTitanThreeAndStopAtTheEnds()
	{
		using var game = new Play();
		// Tapping prev on the first ship leaves heroCurrent at 1 and disables the button.
		game.Do(Play.Upgrades, "tap btn_prev");
		Assert.Equal(1, game.Global.heroCurrent);
		Assert.False(game.Object("btn_prev").GetComponent<Buttons>()._enabled);
		// Eleven taps reach ship 12 (type 4, level 3); the twelfth is refused at the end.
		game.Do(Enumerable.Repeat("tap btn_next", 12).ToArray());
		Assert.Equal("TITAN III", game.Text("heroName"));
		Assert.Equal((4, 3, 12), (game.Global.heroType, game.Global.heroLevel, game.Global.heroCurrent));
		Assert.False(game.Object("btn_next").GetComponent<Buttons>()._enabled);
		game.Do("tap btn_prev");
		Assert.Equal("TITAN II", game.Text("heroName"));
	}

	[Fact]
	public void ThePingIsTheMeanOfTheLastFiveSamplesAndANoneCountsAs600()
	{
		using var game = new Play();
		// After 1.5 s only one real sample exists and the other four count as 600, so a ping of
		// 110 gives (2400 + 110) / 5 = 502.
		game.Do(Play.Menu, "tap btn_play_big", "wait 1.5");
		int ping = PhotonNetwork.GetPing();
		Assert.InRange(ping, 100, 120);
		Assert.Equal(Mathf.RoundToInt((4 * 600 + ping) / 5f), game.Global.averagePing);
		// After four more seconds all five samples are real, so the mean equals the ping.
		game.Do("wait 4");
		Assert.Equal(ping, game.Global.averagePing);
		Assert.True(game.Global.pingCounter >= 5);
		// Leaving the lobby restarts the counter at 1, so the mean holds four real samples and one
		// 600, e.g. (440 + 600) / 5 = 208.
		game.Do("tap btn_lobby_back", "wait 1");
		Assert.Equal(1, game.Global.pingCounter);
		Assert.Equal(Mathf.RoundToInt((4 * ping + 600) / 5f), game.Global.averagePing);
	}

	[Fact]
	public void TheRoomPlaysOfflineWhenNoRoomIsJoinedWithinSixSeconds()
	{
		using var game = new Play();
		// The network goes down before joining; five seconds later the room scene is still
		// waiting.
		game.Do(Play.Menu, "tap btn_play_big", "wait 2", "net down", "tap btn_lobby_random", "wait 5");
		Assert.Equal("room", StandIn.SceneName);
		// At eight seconds, past the six-second limit, a level scene has loaded in offline mode.
		game.Do("wait 3");
		Assert.StartsWith("level_", StandIn.SceneName);
		Assert.True(PhotonNetwork.offlineMode);
	}

	[Fact]
	public void TheDailyRewardComesOnceADayAfterTheNextDayOrAGap()
	{
		// Each case gets its own save with the last reward date set 0, 1 or 5 days back, then
		// relaunches so the game reads it.
		foreach (var (daysAgo, reward) in new[] { (0, false), (1, true), (5, true) })
		{
			using var first = new Play();
			first.Do(Play.Menu);
			// Written with the invariant culture, so the stored text does not depend on the
			// machine's locale.
			ObscuredPrefs.SetString("lastRewardDate", DateTime.Now.AddDays(-daysAgo).ToString(System.Globalization.CultureInfo.InvariantCulture));
			using var game = first.Relaunch();
			Assert.Equal(reward, game.Global.checkDailyReward());
			// A second check in the same launch finds the reward already given.
			Assert.False(game.Global.checkDailyReward());
		}
	}

	[Fact]
	public void XpOfAMatchRaisesLevelsWithASkillPointEachAndTheFirstOneIsCelebrated()
	{
		using var game = new Play();
		game.Do(Play.Match, "wait 15");
		// 230 XP covers level 1 (90) and level 2 (90 × 1.2 = 108), leaving 32 toward the next
		// level's 129.6, with one skill point per level.
		Manager.expEarned = 230;
		game.Do("hold joyPos 1 0 0.1", "wait 30");
		Assert.Equal(3, (int)game.Global.level);
		Assert.Equal(2, (int)game.Global.skillPoints);
		Assert.Equal(90f * 1.2f * 1.2f, (float)game.Global.expLevel, 3);
		Assert.Equal(230f - 90 - 108, (float)game.Global.expCurrent, 3);
		Assert.Equal("SKILL POINT EARNED!", game.Text("bonusexp/label"));
		Assert.True(ObscuredPrefs.GetBool("firstTimeLevelUp"));
		game.Do("hold joyPos 1 0 0.1", "wait 25");
		Manager.expEarned = 140;
		game.Do("hold joyPos 1 0 0.1", "wait 28");
		// This later level-up is not the first, so the results show only the post-round menu, with
		// neither the bonus-XP nor the daily panel.
		Assert.Equal(4, (int)game.Global.level);
		Assert.NotNull(game.Object("postRoundMenu"));
		Assert.Null(game.Object("bonusexp"));
		Assert.Null(game.Object("bonusdaily"));
	}

	[Fact]
	public void ASaveIsLoadedWholeAndAnOlderSaveKeepsTheDefaultsOfWhatItLacks()
	{
		using var first = new Play();
		first.Do(Play.Menu);
		first.Global.coins = 1234;
		first.Global.upgrades[2][1] = 4;
		first.Global.shipsOpened[5] = true;
		first.Global.soundEnabled = false;
		first.Global.saveGame();
		// Without this key the save reads as an older one: shared values load, soundEnabled keeps
		// its default true, and the key is written back.
		PlayerPrefs.DeleteKey("saveExist104");
		using var game = first.Relaunch();
		Assert.Equal(1234, (int)game.Global.coins);
		Assert.Equal(4, (int)game.Global.upgrades[2][1]);
		Assert.True(game.Global.shipsOpened[5]);
		Assert.True(game.Global.soundEnabled);
		Assert.True(PlayerPrefs.HasKey("saveExist104"));
		Assert.True(ObscuredPrefs.GetBool("soundEnabled"));
	}

	[Fact]
	public void PurchasesAreCreditedOnlyByTheStoresCallbacks()
	{
		using var game = new Play();
		game.Do(Play.Menu);
		var store = game.Global.storeMgr;
		// Calling the buy method alone credits nothing; coins stay at the starting 900.
		store.buy500Coins();
		Assert.Equal(900, (int)game.Global.coins);
		// Only the store callback credits: 900 + 500 = 1400, and ads are turned off.
		store.ProcessPurchase(Purchase("500coins"));
		Assert.Equal(1400, (int)game.Global.coins);
		Assert.False(game.Global.adsEnabled);
		game.Global.offerBonusCoinsActive = true;
		// With the bonus offer active, the 2000 pack credits 3000: 1400 to 4400.
		store.ProcessPurchase(Purchase("2000coins"));
		Assert.Equal(4400, (int)game.Global.coins);
		// A failed WP8 result and an unknown product id both credit nothing.
		store.wp8PurchaseCallback(null, new PurchaseEventArgs("5000coins", "NO"));
		store.ProcessPurchase(Purchase("gems"));
		Assert.Equal(4400, (int)game.Global.coins);
		game.Global.offerX2X2Active = true;
		store.ProcessPurchase(Purchase("x2coinsandxp"));
		Assert.True(game.Global.doubleCoinsActive && game.Global.doubleExpActive);
		Assert.False(game.Global.offerX2X2Active);
		Assert.Equal(3, game.Global.purchasesCount);
	}

	[Fact]
	public void APromoCodeNeedsFiveMinutesAfterTheLastOneAndSomeText()
	{
		using var game = new Play();
		game.Do(Play.Menu, "tap btn_settings");
		game.Global.MenuMgr.enterPromoCodePressed();
		game.Do("tap btn_promocode_ok");
		Assert.Equal("THIS CODE ALREADY USED OR INVALID", game.Text("modal/label_invalid").Replace("\n", " "));
		// A valid code worth 300 credits it: 900 to 1200.
		game.Global.storeMgr.promocodeValid("300");
		Assert.Equal("300", game.Text("modal/coins_text"));
		Assert.Equal(1200, (int)game.Global.coins);
		game.Do("tap btn_promocode_modal");
		game.Global.MenuMgr.enterPromoCodePressed();
		// Within five minutes of the last valid code, even non-empty text gets the wait message.
		game.Do("tap inputText", "type SPACE", "tap btn_promocode_ok");
		Assert.Equal("TO ENTER A NEW CODE WAIT 5 MINUTES", game.Text("modal/label_invalid").Replace("\n", " "));
	}

	[Fact]
	public void ABotMakesRoomForAJoiningPlayerAndComesBackWhenTheyLeave()
	{
		using var game = new Play();
		game.Do(Play.Match, "wait 10");
		var global = GameObject.Find("GlobalManager");
		// Reports a joining player to the GlobalManager, using the local player as the joiner.
		global.SendMessage("OnPhotonPlayerConnected", PhotonNetwork.player, SendMessageOptions.DontRequireReceiver);
		game.Do("wait 0.1");
		// The fifth bot steps aside and is parked at x = 5000.
		Assert.Equal(new[] { true, true, true, true, false }, Manager.enemies.Select(e => e._active));
		Assert.Equal(5000f, Manager.enemies[4].transform.position.x);
		// A disconnect brings all five bots back at once, without waiting a frame.
		global.SendMessage("OnPhotonPlayerDisconnected", PhotonNetwork.player, SendMessageOptions.DontRequireReceiver);
		Assert.All(Manager.enemies, e => Assert.True(e._active));
	}

	[Fact]
	public void BulletsHitOtherShipsButNeverTheirShooter()
	{
		using var game = new Play();
		game.Do(Play.Match);
		// Removing every bot leaves the hero alone, so only the test's bullets can touch it.
		for (int i = 0; i < 5; i++) Manager.removeEnemy();
		game.Do("wait 14");
		var hero = Manager.hero;
		int strength = hero.life + hero.shield;
		var p = hero.transform.position;
		Manager.BulletsMgr.fireBullet(p, Quaternion.identity, 30, false);
		game.Do("wait 0.1");
		Assert.Equal(strength, hero.life + hero.shield);
		// An enemy bullet starting 100 units to the hero's left reaches it and removes 30 from
		// life plus shield.
		Manager.BulletsMgrEne.fireBullet(new Vector3(p.x - 100, p.y, p.z), Quaternion.identity, 30, false, 0);
		game.Do("wait 0.2");
		Assert.Equal(strength - 30, hero.life + hero.shield);
	}

	[Fact]
	public void CoinsAndPowerUpsArePickedUpByTheHero()
	{
		using var game = new Play();
		game.Do(Play.Match);
		for (int i = 0; i < 5; i++) Manager.removeEnemy();
		game.Do("wait 11");
		var hero = Manager.hero;
		var p = hero.transform.position;
		Manager.CoinsMgr.addCoins(3, p.x, p.y);
		game.Do("wait 2");
		Assert.Equal(3, (int)hero.coins);
		var shield = GameObject.Find("shield_1");
		// The shield pickup is moved onto the hero, keeping its own depth.
		shield.transform.position = new Vector3(p.x, p.y, shield.transform.position.z);
		string shown = game.Do("wait 0.1") + game.Screen();
		Assert.Equal(hero.maxShield, hero.shield);
		Assert.Contains(": +" + (int)hero.maxShield + " SHIELD", shown);
		Manager.doubleDamageObject.transform.position = new Vector3(p.x, p.y, 500);
		game.Do("wait 0.1");
		Assert.Contains(": DOUBLE DAMAGE", game.Screen());
		// The hero flies off and pauses: without its pings the pickup comes back, and is live when
		// the hero, still with double damage, is shot down.
		game.Do("hold joyPos 60 0 1", "tap btn_pause", "wait 4", "tap btn_pause_back");
		Assert.True(Manager.doubleDamageAvailable);
		p = hero.transform.position;
		// 1000 damage shoots the hero down; the death is counted and double damage stays
		// available.
		Manager.BulletsMgrEne.fireBullet(new Vector3(p.x - 100, p.y, p.z), Quaternion.identity, 1000, false, 0);
		game.Do("wait 0.5");
		Assert.Equal(1, (int)game.Global.death);
		Assert.True(Manager.doubleDamageAvailable);
	}

	[Fact]
	public void BotsFlyFireAndComeBackWithTheValuesOfTheirLevels()
	{
		using var game = new Play();
		game.Do(Play.Match, "wait 10");
		var bots = Manager.enemies;
		// Levels are capped at 40 for the speed and fire-rate formulas.
		int Level(Enemy e) => Math.Min(game.Global.fakePlayers[e.FakePlayerIndex].level, 40);
		var top = new float[5];
		// 180 frames are three seconds at the 60 frames per second the fire-gap bound below
		// assumes.
		for (int f = 0; f < 180; f++)
		{
			StandIn.Frame();
			for (int i = 0; i < 5; i++) top[i] = Math.Max(top[i], bots[i].GetComponent<Rigidbody>().velocity.magnitude);
		}
		// The top speed follows the level's speed, 60 to 95.
		var perSpeed = bots.Select((e, i) => top[i] / (60 + 35 * Level(e) / 40f)).ToArray();
		// Levels must differ, or equal ratios would prove nothing about the formula.
		Assert.True(bots.Select(Level).Distinct().Count() > 1);
		Assert.InRange(perSpeed.Max() / perSpeed.Min(), 1f, 1.02f);
		// The strongest bot alone: it fires every 0.5 to 0.2 s by level, and comes back with its full life.
		var bot = bots.OrderBy(Level).Last();
		foreach (var other in bots.Where(e => e != bot)) other.disableEnemy();
		var shots = new System.Collections.Generic.List<int>();
		GameObject[] Flying() => StandIn.ActiveObjects().Where(g => g.name == "bullet(Clone)").ToArray();
		var flying = Flying();
		for (int f = 0; f < 600; f++)
		{
			StandIn.Frame();
			var now = Flying();
			// Any bullet present now but not in the previous frame counts as a shot in this frame.
			if (now.Except(flying).Any()) shots.Add(f);
			flying = now;
		}
		Assert.True(shots.Count > 3);
		// The gap bound in frames is (0.5 − 0.3 × level / 40) × 60: 12 frames at level 40, 21 at
		// level 20.
		Assert.True(shots.Zip(shots.Skip(1), (a, b) => b - a).Min() >= (int)((0.5f - 0.3f * Level(bot) / 40) * 60));
		// Above level 1 a bot has more than 101 life.
		Assert.True(Level(bot) > 1);
		int kills = game.Global.kills;
		Manager.BulletsMgr.fireBullet(bot.transform.position, Quaternion.identity, 1000, false);
		game.Do("wait 0.1");
		// The 1000 bullet kills the bot; once it comes back, 101 damage does not, so kills rise by
		// only one.
		Manager.BulletsMgr.fireBullet(bot.transform.position, Quaternion.identity, 101, false);
		game.Do("wait 0.1");
		Assert.Equal(kills + 1, (int)game.Global.kills);
	}
}
