/*
 * Checks the data singleton's rules directly: prices, bug types and pacing, bug stats, damage,
 * targeting, blocking, spending limits and freeze timing, each pinned by exact values. Most tests
 * call MyDataBean without a level; the spell damage test loads the battle level and clones its bug
 * template.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : GameTest
{
	[Fact]
	public void UpgradePricesFollowTheirFormulas()
	{
		MyDataBean data = MyDataBean.getInstance();
		data.setFighterAttackLevel(0, 2);
		Assert.Equal(76, data.getFighterAttackUpgradePrice(0));
		Assert.Equal(10, data.getFighterAttackUpgradePrice(5));
		data.setFighterDefenceLevel(2, 3);
		Assert.Equal(28, data.getFighterDefenceUpgradePrice(2));
		Assert.Equal(68, data.getFighterEnergy(2));
		PlayerPrefs.SetInt("spelldt0/0", 2);
		Assert.Equal(13, data.getSpellUpgradePrice(0, 0));
		PlayerPrefs.SetInt("spelldt1/1", 3);
		Assert.Equal(77, data.getSpellAttribute(1, 1));
	}

	[Fact]
	public void SpawnBugPicksTheTypeAndPacing()
	{
		MyDataBean data = MyDataBean.getInstance();
		// The count passed in picks the type and sets the pacing read next: count 3 gives 9.27,
		// count 7 gives 0.8.
		Assert.Equal(0, data.spawnBug(3));
		Assert.Equal(9.27f, data.getBugGenSpeed(), 2);
		Assert.Equal(1, data.spawnBug(2));
		Assert.Equal(0, data.spawnBug(7));
		Assert.Equal(0.8f, data.getBugGenSpeed());
		data.setLevel(10);
		Assert.Equal(2, data.spawnBug(4));
		data.setLevel(20);
		Assert.Equal(3, data.spawnBug(4));
		data.setLevel(40);
		Assert.Equal(3, data.spawnBug(3));
	}

	[Fact]
	public void BugStatsGrowWithLevelAndBugCount()
	{
		MyDataBean data = MyDataBean.getInstance();
		data.setLevel(10);
		data.spawnBug(8);
		Assert.Equal(20, data.getBugEnergy(0));
		Assert.Equal(9, data.getBugDamage(0));
		Assert.Equal(30, data.getBugEnergy(7));
		Assert.Equal(17, data.getBugDamage(7));
	}

	[Fact]
	public void BugsResistSomeFightersAndAnyHitDealsAtLeastOne()
	{
		MyDataBean data = MyDataBean.getInstance();
		Assert.Equal(3, data.reducedFighterDamage(3, 20, 1));
		Assert.Equal(1, data.reducedFighterDamage(0, 1, 1));
		Assert.Equal(20, data.reducedFighterDamage(3, 20, 10));
	}

	static bug_walk Bug(float x)
	{
		// Clones the level's bug template at x on the ground line and activates it.
		GameObject master = Engine.objects.First(o => o.name == "Bug01Master");
		GameObject bug = (GameObject)Object.Instantiate(master, new Vector3(x, groundY, -10f), Quaternion.identity);
		bug.SetActive(true);
		return bug.GetComponent<bug_walk>();
	}

	[Fact]
	public void SpellDamageFallsOffWithDistanceWithinItsRange()
	{
		Load("bugs");
		// Time is stopped so the bugs hold their places; one frame starts them before the spell.
		Time.timeScale = 0;
		bug_walk near = Bug(3.75f), edge = Bug(4f), far = Bug(5.5f);
		Play.Frame();
		// Cast at x 0, the bug at 3.75 dies and the one at 4 lives; 10 more damage kills it but
		// not the bug at 5.5, so the spell did hurt it.
		MyDataBean.getInstance().doSpellDamage(new Vector3(0, groundY, -10f), 5, 30);
		Assert.False(near.IsAlive());
		Assert.True(edge.IsAlive());
		edge.damage(1, 10);
		far.damage(1, 10);
		Assert.False(edge.IsAlive());
		Assert.True(far.IsAlive());
	}

	[Fact]
	public void BugsPreferTheNearestFighterAhead()
	{
		MyDataBean data = MyDataBean.getInstance();
		Assert.Null(data.getNearestFighter(0));
		data.addFighter(At(3));
		data.addFighter(At(9));
		data.addFighter(At(7));
		// From 5, fighters at 3 and 7 are both two away and 7 wins; from 10, none lies beyond, so
		// the nearest, 9, is chosen.
		Assert.Equal(7f, data.getNearestFighter(5).transform.position.x);
		Assert.Equal(9f, data.getNearestFighter(10).transform.position.x);
	}

	[Fact]
	public void AFighterIsBlockedOnlyByOneCloseOnItsLeft()
	{
		MyDataBean data = MyDataBean.getInstance();
		GameObject me = At(1);
		data.addFighter(me);
		data.addFighter(At(1.05f));
		// A neighbour 0.05 to the right leaves it free, and one 0.05 to the left blocks it.
		Assert.True(data.canFighterMove(me));
		data.addFighter(At(0.95f));
		Assert.False(data.canFighterMove(me));
	}

	[Fact]
	public void GoldAndGemsAreNotSpentBeyondWhatThereIs()
	{
		MyDataBean data = MyDataBean.getInstance();
		// Spending 11 is refused but 1 is taken; the store stays 10, and two income ticks leave
		// gold at its cap of 10.
		Assert.False(data.useGold(11));
		Assert.True(data.useGold(1));
		data.upgradeGoldStore();
		Assert.Equal(10, data.getGoldStore());
		data.incGold();
		data.incGold();
		Assert.Equal(10, data.getGold());
		PlayerPrefs.SetInt("gems", 3);
		// reset reloads the 3 saved gems, so neither a 5-gem spend nor a spell upgrade goes
		// through.
		data.reset();
		Assert.False(data.useGems(5));
		Assert.Equal(3, data.getGems());
		data.upgradeSpell(0, 0);
		Assert.Equal(0, data.getSpellLevel(0, 0));
	}

	[Fact]
	public void FreezeEndsWithItsTimeOrAnotherSpell()
	{
		MyDataBean data = MyDataBean.getInstance();
		data.castSpell(1, Vector3.zero);
		Assert.True(data.isFrozen());
		// Freeze from spell 1 is over after 2.5 seconds of update; casting spell 0 during a freeze
		// ends it too.
		data.update(2.5f);
		Assert.False(data.isFrozen());
		data.castSpell(1, Vector3.zero);
		data.castSpell(0, Vector3.zero);
		Assert.True(data.isActiveSpell());
		Assert.False(data.isFrozen());
	}
}
