/*
 * Plays the slots5 scene: five reels, a stake of bet times lines, line pays, scatters that give
 * free spins, bonus symbols that open a pick round, experience levels, settings links, debug keys
 * and the colour changer. Launch starts the scene and finds its SlotMachine, and it runs again
 * after a quit to reload the player data. Strips fixes each reel's outcome by writing one icon
 * into every slot, so the result no longer depends on where a reel stops. Coins reads the raw
 * prefs value, while Shown gives formatted UI text such as "1,000".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Slots5Tests : Session
{
	/// <summary>
	/// Reassigned by each Launch, because a quit leaves the old machine unusable.
	/// </summary>
	SlotMachine machine;

	void Launch()
	{
		Start("slots5");
		machine = Object.FindObjectOfType<SlotMachine>();
	}

	public Slots5Tests() => Launch();

	/// <summary>Fills every slot of each reel with one icon (by index into Slots5.iconNames).</summary>
	void Strips(params int[] icons)
	{
		foreach (var reel in machine.reels)
			for (int j = 0; j < reel.slotOrder.Length; j++)
			{
				// The icon comes from icons[reel.number], so five entries are needed for the five
				// reels. The slot's ID and the element's object name are set together so they
				// agree.
				reel.slotOrder[j].ID = icons[reel.number];
				reel.reel.elements[j].gameObject.name = Slots5.iconNames[icons[reel.number]];
			}
	}

	float Coins => PlayerPrefs.GetFloat("Coins");

	[Fact]
	public void ASpinCostsBetTimesLinesAndStopsTheReelsLeftToRightOnTheChosenSlots()
	{
		// 1,000 coins less 50 for the default 5 lines means a bet of 10. The 50 staked also
		// appears as experience.
		Assert.Equal("1,000", Shown("Coins"));
		string printed = Run("click SpinButton", "wait 0.5");
		Assert.Equal(950, Coins);
		Assert.Equal("50", Shown("Experience"));
		Assert.Equal(Enumerable.Range(0, 5).Select(n => "Reel" + n + " plays Stop" + n),
			Regex.Matches(printed + Run("wait 6"), @"Reel\d plays Stop\d").Select(m => m.Value));
		// faceIcons holds three faces per reel at r*3 + offset, with 0 at the bottom and 2 at the
		// top. For example, reel 2's middle face is faces[7].
		var faces = Field<int[]>(machine, "faceIcons");
		foreach (var (row, offset) in new[] { ("top", 2), ("middle", 1), ("bottom", 0) })
			Assert.Equal(string.Join(" ", machine.reels.Select(r => Slots5.iconNames[faces[r.number * 3 + offset]])), Shown("row " + row));
	}

	[Fact]
	public void WinningLinesArePaidAndBlink()
	{
		// Icon 1 on reels 0 to 2 wins on all five lines: 500 in all, or 100 per line, and 950 +
		// 500 = 1450.
		Strips(1, 1, 1, 2, 3);
		Run("click SpinButton", "wait 6");
		Assert.Equal("500", Shown("Winnings"));
		Assert.Equal(1450, Coins);
		// Eight samples a quarter second apart must catch the winning lines both all shown and all
		// hidden.
		var shown = Enumerable.Range(0, 8).Select(_ => Run("wait 0.25") + Shown("lines shown")).ToList();
		Assert.Contains("Line1, Line2, Line3, Line4, Line5", shown);
		Assert.Contains("", shown);
	}

	[Theory]
	[InlineData(new[] { 0, 0, 1, 2, 3 }, 50)]
	[InlineData(new[] { 2, 2, 2, 2, 3 }, 1500)]
	[InlineData(new[] { 3, 3, 3, 3, 3 }, 5000)]
	[InlineData(new[] { 2, 2, 2, 0, 0 }, 750)]
	public void ALinePaysItsIconsMultipleOfTheBetForTwoToFiveOfAKind(int[] strips, float pay)
	{
		// With a bet of 10 on 5 lines, two of icon 0 pay 10 per line (1× the bet), three of icon 2
		// pay 150 (15×), four pay 300 (30×), and five of icon 3 pay 1000 (100×). Winnings show
		// without a thousands separator, unlike Coins.
		Strips(strips);
		Run("click SpinButton", "wait 6");
		Assert.Equal(950 + pay, Coins);
		Assert.Equal(pay.ToString(), Shown("Winnings"));
	}

	[Fact]
	public void BetAndLinesWrapAndStayWhileSpinning()
	{
		// The bet goes from 10 up three steps to 25 and then wraps to 1; down from 1 wraps back to
		// 25. Lines fall from 5 to 3, giving a total bet of 25 × 3 = 75, and then wrap between 5
		// and 1.
		Run("click BetUp", "click BetUp", "click BetUp");
		Assert.Equal("25", Shown("Bet"));
		Run("click BetUp");
		Assert.Equal("1", Shown("Bet"));
		Run("click BetDown");
		Assert.Equal("25", Shown("Bet"));
		Run("click LinesDown", "click LinesDown");
		Assert.Equal("3", Shown("Lines"));
		Assert.Equal("Line1, Line2, Line3", Shown("lines shown"));
		Assert.Equal("75", Shown("TotalBet"));
		Run("click LinesUp", "click LinesUp", "click LinesUp");
		Assert.Equal("1", Shown("Lines"));
		Run("click LinesDown");
		Assert.Equal("5", Shown("Lines"));

		// MaxBetButton sets 25 on 5 lines and spins, costing 125 and leaving 875. The bet and line
		// clicks that follow do nothing while the reels run.
		Run("click BetDown", "click MaxBetButton", "click BetUp", "click LinesDown");
		Assert.Equal("25", Shown("Bet"));
		Assert.Equal("5", Shown("Lines"));
		Assert.Equal(875, Coins);
		Run("click PayTableButton");
		Assert.Equal("PayTable", Shown("open"));
		Run("click PayTableButton");
		Assert.Equal("", Shown("open"));
	}

	[Fact]
	public void NoPaidSpinWithoutTheCoinsForIt()
	{
		// With 40 coins, neither the 50 stake nor the max bet's 125 is allowed. Dropping to 4
		// lines makes the stake 40, which is spent exactly.
		PlayerPrefs.SetFloat("Coins", 40);
		Assert.DoesNotContain("plays Spin", Run("click SpinButton", "click MaxBetButton", "wait 1"));
		Assert.Equal(40, Coins);
		Run("click LinesDown", "click SpinButton");
		Assert.Equal(0, Coins);
	}

	[Theory]
	[InlineData(3, 10)]
	[InlineData(4, 30)]
	[InlineData(5, 60)]
	public void ScattersOnALineGiveFreeSpinsSpunEveryTwoIdleSeconds(int scatters, int spins)
	{
		// Icon 4 fills the first `scatters` reels and the rest get n − 3. For example, 3 scatters
		// give strips 4, 4, 4, 0, 1. Each of the 3 lines awards the spins, hence 3 × spins.
		Strips(Enumerable.Range(0, 5).Select(n => n < scatters ? 4 : n - 3).ToArray());
		Run("click LinesDown", "click LinesDown", "click SpinButton", "wait 6");
		Assert.Equal("Free Spins " + 3 * spins, Shown("FreeSpinsText"));
		Strips(0, 1, 2, 3, 5);
		float coins = Coins;
		// The next spin is taken from the free spins, so the coins stay unchanged while the count
		// drops by one.
		Run("click SpinButton", "wait 1");
		Assert.Equal(coins, Coins);
		Run("wait 5");
		Assert.Equal("Free Spins " + (3 * spins - 1), Shown("FreeSpinsText"));
		Assert.Equal(coins, Coins);
	}

	[Fact]
	public void BonusSymbolsStartTheBonusRoundWherePicksRevealPrizesThatArePaid()
	{
		// Three bonus symbols sit on every line, yet the bonus word is shown only once.
		Strips(5, 5, 5, 1, 2);
		Assert.Single(Regex.Matches(Run("click SpinButton", "wait 6"), "BonusWord plays ShowBonusWord"));
		Run("wait 4");
		Assert.Contains("BonusScene", Shown("open"));
		Assert.Equal("3 Choices Left", Shown("ChoicesLeft"));
		// Picking an already chosen box does not use up a choice.
		Run("click Pick1");
		Assert.Equal("2 Choices Left", Shown("ChoicesLeft"));
		Run("click Pick1");
		Assert.Equal("2 Choices Left", Shown("ChoicesLeft"));
		Run("click Pick2", "wait 1");
		Assert.Equal("1 Choice Left", Shown("ChoicesLeft"));
		float prizes = new[] { "Prize1", "Prize2" }.Sum(p => float.Parse(Shown(p)));
		// Once the choices are used up, Pick5 is ignored, so only prizes 1, 2 and 6 are paid. All
		// six prizes are then revealed.
		Run("click Pick6", "click Pick5", "wait 1.5");
		prizes += float.Parse(Shown("Prize6"));
		Assert.All(Enumerable.Range(1, 6), i => Assert.True(float.Parse(Shown("Prize" + i)) % 10 == 0));
		Run("wait 3");
		Assert.DoesNotContain("BonusScene", Shown("open"));
		Assert.Equal(950 + 1500 + prizes, Coins);
	}

	[Fact]
	public void EveryWinningAmountCanBeAPrize()
	{
		var prizes = new HashSet<string>();
		// The prizes are random, so up to 20 debug bonus rounds are played and the loop stops
		// early once 2000 has appeared.
		for (int round = 0; round < 20 && !prizes.Contains("2000"); round++)
		{
			Run("key B", "wait 4.5", "click Pick1", "click Pick2", "click Pick3", "wait 1.5");
			prizes.UnionWith(Enumerable.Range(1, 6).Select(i => Shown("Prize" + i)));
			Run("wait 4");
		}
		Assert.Contains("2000", prizes);
	}

	[Fact]
	public void PlayerDataIsKeptAndALevelUpDoublesTheNextThreshold()
	{
		Strips(0, 1, 2, 3, 4);
		// Key X raises the experience from 0 to 1,000, which reaches level 2. The threshold then
		// doubles to 2,000, and to 4,000 after the next level.
		Run("key X", "wait 0.1");
		Assert.Equal("1,000", Shown("Experience"));
		Assert.Equal("2", Shown("Level"));
		Run("click SpinButton", "wait 6");
		Assert.Equal("2", Shown("Level"));
		Assert.Equal(2000, PlayerPrefs.GetFloat("ExperienceToLevel"));
		Assert.StartsWith("0.05", Shown("experience bar"));
		Run("key X", "wait 0.1", "click SpinButton", "wait 6");
		Assert.Equal("3", Shown("Level"));
		Assert.Equal(4000, PlayerPrefs.GetFloat("ExperienceToLevel"));

		Strips(1, 1, 1, 2, 3);
		// Coins go from 850 to 1350 after the 500 win and are shown counting strictly between the
		// two.
		string counting = Run("click SpinButton", "wait 6");
		Assert.Contains("Audio3 plays CoinsCount", counting);
		Assert.Contains("coin particles: on", Shown("experience bar"));
		Assert.InRange(float.Parse(Shown("Coins")), 851, 1349);
		Run("wait 6");
		Assert.Equal("1,350", Shown("Coins"));

		// After the quit, the relaunch reads the same prefs file and shows the saved coins and
		// level.
		host.Quit();
		PlayerPrefs.file = PlayerPrefs.file;
		Launch();
		Assert.Equal("1,350", Shown("Coins"));
		Assert.Equal("3", Shown("Level"));
	}

	[Fact]
	public void TheSettingsPanelTogglesAndItsLinksOpen()
	{
		Run("click SettingsButton");
		Assert.Equal("SettingsPanel", Shown("open"));
		Assert.Contains("[open url] https://slots.example/", Run("click HomeButton"));
		Assert.Contains("[open url] https://slots.example/more", Run("click MoreProductsButton"));
		Assert.Contains("[open url] https://slots.example/comment", Run("click CommentButton"));
		Run("click SettingsButton");
		Assert.Equal("", Shown("open"));
	}

	[Fact]
	public void DebugKeysAddCoinsAndExperienceResetAndSpeedUp()
	{
		// Alpha8 adds 20 coins and R resets to 1,000 coins and 0 experience. O toggles the time
		// scale between 5 and 1.
		Run("key Alpha8", "key X", "wait 0.1");
		Assert.Equal(1020, Coins);
		Assert.Equal("1,000", Shown("Experience"));
		Run("key R", "wait 0.1");
		Assert.Equal("1,000", Shown("Coins"));
		Assert.Equal("0", Shown("Experience"));
		Run("key O");
		Assert.EndsWith("time scale: 5", Shown("experience bar"));
		Run("key O");
		Assert.EndsWith("time scale: 1", Shown("experience bar"));
		// Space speeds play up and spins at the max bet, so 125 is spent.
		Run("key Space");
		Assert.EndsWith("time scale: 5", Shown("experience bar"));
		Assert.Equal("25", Shown("Bet"));
		Assert.Equal(875, Coins);
	}

	[Fact]
	public void DebugKeysStartTheBonusRound()
	{
		Strips(0, 1, 2, 3, 4);
		// Alpha9 during a spin brings up the bonus round after the reels stop, even without bonus
		// symbols.
		Run("click SpinButton", "key Alpha9", "wait 10");
		Assert.Equal("3 Choices Left", Shown("ChoicesLeft"));
		Run("click Pick1", "click Pick2", "click Pick3", "wait 5");
		Assert.Null(Shown("ChoicesLeft"));
		Run("key B", "wait 4.5");
		Assert.Equal("3 Choices Left", Shown("ChoicesLeft"));
	}

	[Fact]
	public void TheColourChangerTintsSpritesRedAndFramedOnesAndTheFontWithTheOppositeHue()
	{
		const string red = "RGBA(1.000, 0.000, 0.000, 1.000)", cyan = "RGBA(0.000, 1.000, 1.000, 1.000)", white = "RGBA(1.000, 1.000, 1.000, 1.000)";
		// Plain sprites turn red and framed ones cyan. The logo and reel window stay white, and
		// the font is tinted towards cyan with red at 0.5.
		Assert.Equal($"Background {red}, BetUp {red}, BetDown {red}, LinesUp {red}, LinesDown {red}, Frame {red}, Panel {red}, " +
			$"FramedSprite {cyan}, Logo {white}, ReelWindow {white}, font RGBA(0.500, 1.000, 1.000, 1.000)", Shown("colours"));
	}
}
