/*
 * Drives each screen and the battle level through scripted taps, key presses and waits, then
 * checks the loaded level, label texts, saved preferences and objects found by name. Preferences
 * set before a load act as saved progress on top of the fresh state. Store and offer-wall payouts
 * are raised by reading the plug-ins' private event fields through reflection and invoking them.
 */
using System;
using System.IO;
using System.Reflection;
using SponsorPay;
using UnityEngine;
using Xunit;

// One test a job, through the levels as the play host builds them.
public class JobTests : GameTest
{
	[Fact]
	public void IntroShowsTheMenuAfterFiveSeconds()
	{
		// Waits of 4.9 and then 0.2 seconds bracket the switch: still the intro before five
		// seconds, the menu by 5.1.
		Load("intro");
		Run("wait 4.9");
		Assert.Equal("intro", Level);
		Run("wait 0.2");
		Assert.Equal("menu", Level);
	}

	[Fact]
	public void MenuStartsTheHighestLevelOpensUpgradesAndQuits()
	{
		PlayerPrefs.SetInt("MaxLevel", 2);
		Load("menu");
		// A tap right after loading does nothing, so each later tap follows a 0.6-second wait.
		Run("tap startButton");
		Assert.Equal("menu", Level);
		Run("wait 0.6", "tap startButton");
		Assert.Equal("bugs", Level);
		Assert.Equal("Lvl 3", Text("levelNumber"));
		Load("menu");
		Run("wait 0.6", "tap upgradesButton");
		Assert.Equal("selectLevel", Level);
		Load("menu");
		Run("wait 0.6", "tap closeButton");
		Assert.True(Application.quitRequested);
		// The quit flag is cleared so that the Escape check can only pass on its own request.
		Application.quitRequested = false;
		Load("menu");
		Run("wait 0.6", "key Escape");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void MenuWarriorWalksTowardItsEndPoint()
	{
		Load("menu");
		Run("wait 2");
		Assert.InRange(GameObject.Find("warrior1").transform.position.x, -2.1f, -2f);
	}

	[Fact]
	public void TestForcePushesTheCrateAndRemovesItself()
	{
		Load("menu");
		// At 4.9 seconds the crate still sits at 12; by 5.2 it has been pushed past 12.1 and the
		// force object is gone.
		Run("wait 4.9");
		Assert.Equal(12f, GameObject.Find("crate").transform.position.x);
		Run("wait 0.3");
		Assert.True(GameObject.Find("crate").transform.position.x > 12.1f);
		Assert.Null(GameObject.Find("testForce"));

		// It explodes once: a crate that comes within reach later is not pushed.
		Load("menu");
		Transform crate = GameObject.Find("crate").transform;
		crate.position = new Vector3(100, 0, 0);
		Run("wait 5.2");
		crate.position = new Vector3(12, 0, 0);
		Run("wait 0.2");
		Assert.Equal(12f, crate.position.x);
	}

	[Fact]
	public void FighterUpgradesSpendGemsAndAreRefusedWhenGemsAreShort()
	{
		PlayerPrefs.SetInt("gems", 100);
		Load("selectLevel");
		// With 100 gems the knight attack upgrade costs 40, leaving 60, and the paladin defence
		// upgrade costs 16, leaving 44; the archer upgrade then changes neither its attack nor the
		// gems.
		Run("tap knightAtkUpgradeBut");
		Assert.Equal("7", Text("knightAtk"));
		Assert.Equal("52", Text("knightAtkPrice"));
		Assert.Equal("60", Text("showGems"));
		Run("tap paladinDefUpgradeBut");
		Assert.Equal("66", Text("paladinDef"));
		Assert.Equal("18", Text("paladinDefPrice"));
		Assert.Equal(44, PlayerPrefs.GetInt("gems"));
		Run("tap archerAtkUpgradeBut");
		Assert.Equal("3", Text("archerAtk"));
		Assert.Equal("44", Text("showGems"));
	}

	[Fact]
	public void SelectLevelLeadsToGemsMenuAndSpells()
	{
		PlayerPrefs.SetInt("MaxLevel", 3);
		Load("selectLevel");
		Run("tap getGemsBut");
		Assert.Equal("getgems", Level);
		Load("selectLevel");
		Run("tap backButton");
		Assert.Equal("menu", Level);
		Load("selectLevel");
		Run("key Escape");
		Assert.Equal("menu", Level);
		Load("selectLevel");
		Run("tap playButton");
		Assert.Equal("selectSpell", Level);
		Assert.Equal(3, PlayerPrefs.GetInt("LevelToLoad"));
	}

	[Fact]
	public void SpellChoiceAndUpgradesThenNextGetMoreAndBack()
	{
		PlayerPrefs.SetInt("gems", 50);
		Load("selectSpell");
		Run("tap spell2But");
		Assert.Equal(1, PlayerPrefs.GetInt("spell"));
		Run("tap spell1UpgBut");
		// The upgrade raises damage to 31 for 10 gems (50 to 40), and the next one is priced 11.
		Assert.Equal("31", Text("spell1dmg"));
		Assert.Equal("11 buy", Text("spell1dmgPrc"));
		Assert.Equal("40", Text("gemsAmnt"));
		Run("tap nextBut");
		Assert.Equal("bugs", Level);
		Load("selectSpell");
		Run("tap getMoreBut");
		Assert.Equal("getgems", Level);
		Load("selectSpell");
		Run("tap backBut");
		Assert.Equal("selectLevel", Level);
	}

	[Fact]
	public void GoldComesInEverySecondAndAFullStoreCanBeEnlarged()
	{
		Load("bugs");
		Assert.Equal("10/10", Text("goldAmount"));
		// The store starts full at 10/10; enlarging it takes the ten gold, so after one second of
		// income the label reads 1/20, and the next enlargement costs 20.
		Run("tap upgradeGoldStore");
		Assert.Equal("20", Text("goldUpgradePrice"));
		Run("wait 1");
		Assert.Equal("1/20", Text("goldAmount"));
	}

	[Fact]
	public void FightersSpawnForTheirPriceAfterTheirCooldown()
	{
		Load("bugs");
		Run("tap butSpawnFigher1");
		// A tap at load spawns nothing; five seconds later the Z key spawns Warrior1 near x 64.5
		// to 65 for all ten gold.
		Assert.Null(GameObject.Find("Warrior1"));
		Run("wait 5", "key Z");
		Assert.InRange(GameObject.Find("Warrior1").transform.position.x, 64.5f, 65f);
		Assert.Equal("0/10", Text("goldAmount"));
		// Neither the X key straight after nor a tap five seconds on brings a second fighter; a
		// tap five seconds after that does.
		Run("key X");
		Assert.Null(GameObject.Find("Warrior2"));
		Run("wait 5", "tap butSpawnFigher1");
		Assert.Null(GameObject.Find("Warrior2"));
		Run("wait 5", "tap butSpawnFigher1");
		Assert.NotNull(GameObject.Find("Warrior2"));
	}

	[Fact]
	public void BugsComeFightAndDieForAGem()
	{
		Load("bugs");
		// A warrior goes out first; the first bug is still there 13 seconds in and is dead by 21,
		// leaving explosion and blood effects and one gem.
		Run("wait 5", "key Z", "wait 8");
		Assert.NotNull(GameObject.Find("bug1"));
		Run("wait 8");
		Assert.Null(GameObject.Find("bug1"));
		Assert.NotNull(GameObject.Find("explosionBug(Clone)"));
		Assert.NotNull(GameObject.Find("bugblood(Clone)"));
		Assert.Equal("1", Text("gemsAmount"));
	}

	[Fact]
	public void SpellsAreCastAfterTheirCooldown()
	{
		PlayerPrefs.SetInt("spelldt0/1", 78);
		Load("bugs");
		// A cast at load is refused; 17 seconds in, the first spell kills the first bug within a
		// second and earns a gem.
		Run("tap castSpellBut1");
		Assert.Null(GameObject.Find("explosion(Clone)"));
		Run("wait 17", "tap castSpellBut1", "wait 1");
		Assert.Null(GameObject.Find("bug1"));
		Assert.Equal("1", Text("gemsAmount"));

		PlayerPrefs.SetInt("spell", 1);
		PlayerPrefs.SetInt("spelldt1/1", 78);
		Load("bugs");
		// Spell index 1 is cast 14 seconds in: the bug holds its x for a second and has moved on
		// 1.5 seconds later.
		Run("wait 14", "tap castSpellBut2");
		Transform bug = GameObject.Find("bug1").transform;
		float x = bug.position.x;
		Run("wait 1");
		Assert.Equal(x, bug.position.x);
		Run("wait 1.5");
		Assert.True(bug.position.x > x);
	}

	[Fact]
	public void PauseResumesExitsAndEscapeLeavesTheGameUnpaused()
	{
		Load("bugs");
		// While paused, neither the spawn button nor the Z key brings a warrior, time stands at 0
		// and the exit button shows.
		Run("wait 6", "tap pauseBut", "tap butSpawnFigher1", "key Z");
		Assert.Null(GameObject.Find("Warrior1"));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("exitBut").GetComponent<GUITexture>().enabled);
		Run("tap unpauseBut");
		Assert.Equal(1f, Time.timeScale);
		Run("tap pauseBut", "tap exitBut");
		Assert.Equal("menu", Level);
		Load("bugs");
		// One Escape pauses and a second goes to the menu, whose start button then works after a
		// 0.6-second wait.
		Run("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Run("key Escape");
		Assert.Equal("menu", Level);
		Run("wait 0.6", "tap startButton");
		Assert.Equal("bugs", Level);
	}

	[Fact]
	public void AWonLevelUnlocksTheNextAndShowsVictory()
	{
		Load("bugs");
		// Thirty rounds of five seconds with a Z spawn bound the fight, so a level that never ends
		// fails instead of looping.
		for (int i = 0; i < 30 && Level == "bugs"; i++)
			Run("wait 5", "key Z");
		Assert.Equal("Victory", Level);
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
		Assert.True(PlayerPrefs.GetInt("gems") > 0);
	}

	[Fact]
	public void ALostLevelSavesGemsAndShowsLost()
	{
		Load("bugs");
		Run("wait 5", "key Z");
		for (int i = 0; i < 20 && Level == "bugs"; i++)
			Run("wait 5");
		Assert.Equal("lost", Level);
		Assert.True(PlayerPrefs.GetInt("gems") > 0);
		Assert.Equal(0, PlayerPrefs.GetInt("MaxLevel"));
	}

	[Fact]
	public void VictoryOffersNextAfterFiveSeconds()
	{
		Load("Victory");
		// The next label starts hidden, and a tap on next is ignored until five seconds have
		// passed.
		Assert.False(GameObject.Find("nextText").GetComponent<GUIText>().enabled);
		Run("tap nextBut");
		Assert.Equal("Victory", Level);
		Run("wait 5", "tap nextBut");
		Assert.Equal("selectLevel", Level);
	}

	[Fact]
	public void LostOffersNextAfterOneAndAHalfSeconds()
	{
		Load("lost");
		Run("tap nextBut");
		Assert.Equal("lost", Level);
		Run("wait 1.5", "tap nextBut");
		Assert.Equal("selectLevel", Level);
	}

	[Fact]
	public void OfferWallCoinsAreCreditedAndKept()
	{
		Load("getgems");
		// After a second visit, the credit raises the plug-in's private event with 25 coins and an
		// id; the saved total is 25, not twice that.
		Load("getgems");
		// The offer wall credits through the plug-in's event; only this visit's screen is subscribed.
		FieldInfo credit = typeof(SponsorPayPlugin).GetField("OnDeltaOfCoinsReceived", BindingFlags.Instance | BindingFlags.NonPublic);
		((Action<double, string>)credit.GetValue(SponsorPayPluginMonoBehaviour.PluginInstance))(25, "t1");
		Run("wait 0.1");
		Assert.Equal("25", Text("gemsAmount"));
		Assert.Equal(25, PlayerPrefs.GetInt("gems"));
		Run("tap backBut");
		Assert.Equal("selectLevel", Level);
		Load("getgems");
		Run("key Escape");
		Assert.Equal("selectLevel", Level);

		// With no plug-in instance, the screen still loads and its back button still works.
		SponsorPayPluginMonoBehaviour.PluginInstance = null;
		Load("getgems");
		Run("tap backBut");
		Assert.Equal("selectLevel", Level);
	}

	[Fact]
	public void GemPacksAddGemsOnlyWhenPaid()
	{
		Load("getgems");
		// Console output is captured around the tap to find the failure message, and it is
		// restored before the asserts.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		Run("tap buy100gems");
		Console.SetOut(console);
		Assert.Contains("Purchase failed", log.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("gems"));
		// Only the test pays: it raises the store's success event itself.
		FieldInfo paid = typeof(AmazonIAPManager).GetField("purchaseSuccessfulEvent", BindingFlags.Static | BindingFlags.NonPublic);
		AmazonReceipt receipt = new AmazonReceipt();
		receipt.sku = "com.fendavo.bugsinvasion.250c";
		((Action<AmazonReceipt>)paid.GetValue(null))(receipt);
		// The raised success event saves the pack's 250 gems at once, and the label follows after
		// 0.1 seconds.
		Assert.Equal(250, PlayerPrefs.GetInt("gems"));
		Run("wait 0.1");
		Assert.Equal("250", Text("gemsAmount"));
	}
}
