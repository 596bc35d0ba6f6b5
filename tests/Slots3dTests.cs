/*
 * Plays the slots3d scene with no server through host commands and `show` output, covering lever
 * pulls, payouts, combos, ads, panels, the camera, effects, debug keys, the build customizer and
 * components that act at start. The constructor keeps the startup printout, the machine singleton
 * and its original icon array. Tests force outcomes by swapping machine.icons for strips that
 * repeat one icon. Spin stops reels 1 and 2 early and lets reel 3 run until running3 clears. Many
 * asserts depend on the timed waits between commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Slots3dTests : Session
{
	readonly string started;
	readonly SlotMachineProgram machine;
	/// <summary>
	/// The original icons are kept because tests overwrite machine.icons. Icon numbers are 1-based,
	/// so Icon(1) is loaded[0].
	/// </summary>
	readonly Texture[] loaded;

	public Slots3dTests()
	{
		Start("slots3d");
		started = output.ToString();
		machine = SlotMachineProgram.singleton;
		loaded = machine.icons;
	}

	Texture Icon(int number) => loaded[number - 1];

	/// <summary>A reel strip of one icon only.</summary>
	Texture[] Only(int number) => Enumerable.Repeat(Icon(number), loaded.Length).ToArray();

	/// <summary>Pulls with reel 1 on icon a: reels 1 and 2 are stopped early, reel 2 shows b, reel 3 runs on to c.</summary>
	string Spin(int a, int b, int c)
	{
		// The first click pulls the lever, and the next two stop reels 1 and 2. Reel 2's texture
		// is overwritten after it has stopped, so it keeps showing b. The strip is then swapped so
		// that reel 3, still running, lands on c.
		machine.icons = Only(a);
		string printed = Run("click SlotMachine", "wait 0.1", "click SlotMachine", "click SlotMachine");
		GameObject.Find("roll_2").renderer.sharedMaterial.mainTexture = Icon(b);
		machine.icons = Only(c);
		while (machine.running3) printed += Run("wait 0.1");
		return printed;
	}

	[Fact]
	public void PullingTheLeverCostsACoinStakeSpinsTheReelsAndPaysTheJackpot()
	{
		// Starting with 250 coins, a 25-coin stake leaves 225. Three Icon_005 pay 5000, so the
		// count climbs to 225 + 5000 = 5225, and after one second it is somewhere strictly between
		// the two.
		Assert.Equal("250 Coins", Shown("CoinsText"));
		machine.icons = Only(5);
		string printed = Run("click SlotMachine", "wait 0.5");
		Assert.Contains("[analytics] event Lucky Slots: PullLever", printed);
		Assert.Contains("SlotMachine plays PullLever", printed);
		Assert.Equal("225 Coins", Shown("CoinsText"));
		Assert.Equal("yes yes yes", Shown("spinning"));
		while (machine.running3) printed += Run("wait 0.1");
		Assert.Contains("JACKPOT!", printed);
		Assert.Equal("Icon_005 Icon_005 Icon_005", Shown("reels"));
		Assert.StartsWith("RGBA(1.000, 1.000, 1.000", Shown("flash light"));
		Assert.Equal("+5000", Shown("NotificationText"));
		// The CoinsText line reads like "CoinsText: 1234 Coins", so word 1 after splitting on
		// spaces is the number.
		var counting = int.Parse(Run("wait 1", "show").Split('\n').First(l => l.StartsWith("CoinsText:")).Split(' ')[1]);
		Assert.InRange(counting, 226, 5224);
		Assert.Contains("alpha", Run("show").Split('\n').First(l => l.StartsWith("notification +5000")));
		Run("wait 3");
		Assert.Equal("5225 Coins", Shown("CoinsText"));
		Assert.Equal("5225 Coins", Shown("CoinsText2"));
		Assert.Null(Shown("NotificationText"));
	}

	[Theory]
	[InlineData(1, 30)]
	[InlineData(7, 1000)]
	[InlineData(9, 10)]
	public void AJackpotPaysTheValueOfItsIcon(int icon, int value)
	{
		// Four seconds lets the count finish. For example, icon 7 gives 225 + 1000 = 1225 coins.
		Spin(icon, icon, icon);
		Run("wait 4");
		Assert.Equal(225 + value + " Coins", Shown("CoinsText"));
	}

	[Fact]
	public void TwoMatchingReelsGiveAFreeGameAndNoMatchLoses()
	{
		// Reels 1 and 2 match, which shows +25 and then a free game that returns the stake,
		// bringing the coins back to 250.
		Spin(3, 3, 6);
		Assert.Equal("+25", Shown("NotificationText"));
		Assert.Contains("FREE GAME", Run("wait 3.5"));
		Assert.Equal("250 Coins", Shown("CoinsText"));

		// Reels 2 and 3 match here but reel 1 does not, and the spin still counts as a loss.
		string printed = Spin(3, 6, 6) + Run("wait 2");
		Assert.DoesNotContain("FREE GAME", printed);
		Assert.Contains("Combo: 0", printed);
		Assert.Contains("SlotMachine plays Lose", printed);
		Assert.Equal("225 Coins", Shown("CoinsText"));
	}

	[Fact]
	public void ClicksWhileTheReelsRunStopThemOneByOne()
	{
		Run("click SlotMachine", "wait 0.1", "click SlotMachine");
		Assert.Equal("no yes yes", Shown("spinning"));
		Run("click SlotMachine");
		Assert.Equal("no no yes", Shown("spinning"));
		Run("click SlotMachine");
		Assert.Equal("no no no", Shown("spinning"));
	}

	[Fact]
	public void ASecondWinInARowPaysTheComboAndSlidesTheSign()
	{
		// The first win gives 225 + 30 = 255 coins. The second costs 25 and ends at 310, which is
		// 80 more than 230, above icon 1's 30. The combo sign slides from x 10 to -10 while shown
		// and back afterwards.
		Spin(1, 1, 1);
		Run("wait 3.5");
		Assert.Equal("255 Coins", Shown("CoinsText"));
		Assert.StartsWith("TwoInARow at (10.00", Shown("combo sign"));
		Assert.Contains("Combo: 2", Spin(1, 1, 1));
		Run("wait 0.5");
		Assert.StartsWith("TwoInARow at (-10.00", Shown("combo sign"));
		Run("wait 3");
		Assert.StartsWith("TwoInARow at (10.00", Shown("combo sign"));
		Assert.Equal("310 Coins", Shown("CoinsText"));
		// A two-reel match continues the streak, making it the third win in a row.
		Assert.Contains("Combo: 3", Spin(2, 2, 6));
		Run("wait 0.5");
		Assert.StartsWith("ThreeInARow at (-10.00", Shown("combo sign"));
	}

	[Fact]
	public void OutOfCoinsTheIncentivePanelPlaysAVideoAndRestores250Coins()
	{
		Run("key I", "wait 1.5");
		Assert.Equal("10 Coins", Shown("CoinsText"));
		Spin(3, 6, 6);
		Run("wait 2");
		Assert.Equal("0 Coins", Shown("CoinsText"));
		Assert.Equal("IncentivizedPanel", Shown("open"));
		Assert.DoesNotContain("PullLever", Run("click SlotMachine"));
		Assert.Contains("[Vungle] display video ad", Run("click IncentivizedPanel"));
		Assert.Equal("", Shown("open"));
		Run("wait 2");
		Assert.Equal("250 Coins", Shown("CoinsText"));
	}

	[Fact]
	public void InterstitialsComeAfterLossesAtMostEvery30Seconds()
	{
		// The two ad networks must be initialised in the startup printout. A loss inside the first
		// 30 seconds logs the Show Ad event without showing anything.
		Assert.Contains("[Chartboost] init", started);
		Assert.Contains("[Vungle] init", started);
		string early = Spin(3, 6, 6) + Run("wait 1");
		Assert.Contains("[analytics] event Lucky Slots: Show Ad", early);
		Assert.DoesNotContain("show interstitial", early);
		Run("wait 30");
		// After 30 seconds a loss shows an interstitial. An immediate second loss does not,
		// because it falls within the next 30 seconds.
		Assert.Contains("[Chartboost] show interstitial interstitial", Spin(3, 6, 6) + Run("wait 1"));
		Assert.DoesNotContain("show interstitial", Spin(3, 6, 6) + Run("wait 1"));
	}

	[Fact]
	public void TheAboutButtonOpensAndClosesTheAboutPane()
	{
		Run("click AboutButton");
		Assert.Equal("AboutPane", Shown("open"));
		Assert.Equal("Close", Shown("AboutButtonText"));
		// While the pane is open, a click on the machine does not pull the lever.
		Assert.DoesNotContain("PullLever", Run("click SlotMachine"));
		Run("click AboutButton");
		Assert.Equal("", Shown("open"));
		Assert.Equal("About", Shown("AboutButtonText"));
	}

	[Fact]
	public void TheClearButtonSetsTheCoinsTo10()
	{
		Run("click CLEARBUTTON", "wait 1.5");
		Assert.Equal("10 Coins", Shown("CoinsText"));
	}

	[Fact]
	public void CoinsAreSavedAtQuitAndShownAtTheNextLaunch()
	{
		Run("key I", "wait 1.5");
		// Unknown object names and key names print an error message instead of throwing.
		Assert.Equal("nothing named Foo on screen\nRequested value 'Q' was not found.\n", Run("click Foo", "key Q").Replace("\r", ""));
		host.Quit();
		// The relaunch uses the same prefs file, so reading 10 coins shows they were written at
		// quit.
		PlayerPrefs.file = PlayerPrefs.file;
		Start("slots3d");
		Assert.Equal("10 Coins", Shown("CoinsText"));
	}

	[Fact]
	public void TheCameraZoomsInOnTheFirstClick()
	{
		// The camera starts at z -20. It is partway to -10 after half a second and has arrived
		// after one and a half seconds.
		Assert.Equal("(0.00, 1.00, -20.00)", Shown("camera"));
		Run("click AboutButton", "wait 0.5");
		Assert.InRange(Camera.main.transform.position.z, -19.9f, -10.1f);
		Run("wait 1");
		Assert.Equal("(0.00, 1.00, -10.00)", Shown("camera"));
	}

	[Fact]
	public void TheEffectsRunWhileIdleAndWhileSpinning()
	{
		var background = GameObject.Find("Background").renderer.sharedMaterial;
		var wheel = GameObject.Find("Wheel").transform;
		// Ten samples half a second apart must catch the arrow board both on and off.
		var arrow = Enumerable.Range(0, 10).Select(_ => Run("wait 0.5") + Shown("flash light")).ToList();
		Assert.Contains(arrow, l => l.Contains("arrow board: True"));
		Assert.Contains(arrow, l => l.Contains("arrow board: False"));
		// While idle the background scrolls only along x. The y offset moves only once the reels
		// spin.
		Assert.Equal(0f, background.mainTextureOffset.y);
		Assert.True(background.mainTextureOffset.x > 0);
		Assert.True(wheel.rotation.eulerAngles.z > 0);
		Assert.NotEqual(Color.white, GameObject.Find("slotM_back").renderer.sharedMaterial.color);

		// During a spin, the board lights and the effect strips must change within 0.4 seconds.
		Run("click SlotMachine", "wait 0.2");
		var board = Shown("flash light");
		var strips = Shown("effects");
		Run("wait 0.4");
		Assert.True(background.mainTextureOffset.y > 0);
		Assert.NotEqual(board, Shown("flash light"));
		Assert.NotEqual(strips, Shown("effects"));
	}

	[Fact]
	public void DebugKeysGiveAJackpotTheIncentivePanelAnd10Coins()
	{
		Assert.Contains("JACKPOT!", Run("wait 0.1", "key C"));
		Run("key Alpha8", "wait 1.3");
		Assert.Equal("IncentivizedPanel", Shown("open"));
		Assert.Contains("Score to 10", Run("key I"));
	}

	[Fact]
	public void TheBuildToolsCustomizeTheStoreBuild()
	{
		// The store title replaces the default prefix of analytics events, and the about text is
		// wrapped, its break appearing as an escaped \n in the show line.
		Run("send AppCustomizer SetKeyword Golden", "send AppCustomizer SetStoreTitle Golden Slots",
			"send AppCustomizer SetAboutText Golden Slots: the best free slot machine game");
		Assert.Equal("Golden", Shown("Title"));
		Assert.Equal("Golden", Shown("TitleShadow"));
		Assert.Contains("event Golden Slots: PullLever", Run("click SlotMachine"));
		Run("click AboutButton", "wait 1.5");
		Assert.Equal("Golden Slots: the best\\nfree slot machine game", Shown("AboutText"));

		// Each Pre step moves the camera for a store shot, and PreScreenshot1 hides the about
		// button's text. ResetForBuild restores the camera to (0, 1, -10) and the text Close,
		// because the about pane was left open.
		Run("send AppCustomizer PreIconshot");
		Assert.Equal("(0.00, 0.00, -6.00)", Shown("camera"));
		Run("send AppCustomizer PreScreenshot1");
		Assert.Equal("(0.00, 1.00, -12.00)", Shown("camera"));
		Assert.Null(Shown("AboutButtonText"));
		Run("send AppCustomizer PreScreenshot2");
		Assert.Equal("(2.00, 1.00, -12.00)", Shown("camera"));
		Run("send AppCustomizer ResetForBuild");
		Assert.Equal("(0.00, 1.00, -10.00)", Shown("camera"));
		Assert.Equal("Close", Shown("AboutButtonText"));
	}

	[Fact]
	public void AnObscuringObjectFadesUnderThePointerAndBackWhenLeft()
	{
		// Five seconds of hovering fades the glass to 0.61. Five seconds after leaving, it is back
		// only to 0.99.
		Run("hover Glass", "wait 5");
		Assert.Equal("0.61", Shown("glass alpha"));
		Run("hover", "wait 5");
		Assert.Equal("0.99", Shown("glass alpha"));
	}

	[Fact]
	public void TheRenderQueueSorterSetsTheQueuesOnceAndGoes()
	{
		Assert.Equal("TwoInARow 3100, ThreeInARow 3100, Background 3100", Shown("render queues"));
		// The three renderers get queue 3100, and the sorter component is removed once it has done
		// so.
		Assert.Null(GameObject.Find("RenderQueueSorter").GetComponent<RenderQueueSorter>());
	}

	[Fact]
	public void TheMeshSwapMakesTheLowPolyModelOnIPhoneOnly()
	{
		Assert.Equal("HighPolyModel(Clone)", Shown("models"));
		host.Quit();
		// Application.platform is static. It is restored in finally so that later tests in the run
		// start as Linux players again.
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			Start("slots3d");
			Assert.Equal("LowPolyModel(Clone)", Shown("models"));
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}
}
