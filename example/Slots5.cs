// The 5-reel line machine's scene (tk2d), built in code with the fields set as Unity's Inspector would have set
// them. Each button and bonus pick has a collider and a tk2dUIItem that names its handler.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host;

/// <summary>
/// Builds the five-reel tk2d scene: a SlotMachine and a Bonus on one object, five Spinner reels,
/// UserData for coins and level, and a ColorChanger over the UI sprites. Buttons are wired by name.
/// Each tk2dUIItem holds a target object and a method name, which it sends when a click ray hits
/// its collider, so each handler string names a method that is called by SendMessage. Details reads
/// the reels' element heights back to print the three visible rows.
/// </summary>
public static class Slots5
{
	/// <summary>
	/// An icon's position in this array is its ID, used both by strips and by the pay values set in
	/// Build.
	/// </summary>
	public static readonly string[] iconNames = { "Cherry", "Bell", "Seven", "Bar", "Scatter", "Bonus" };

	/// <summary>Each reel's strip, as icon indexes, top to bottom of its five slots.</summary>
	public static readonly int[][] strips =
	{
		new[] { 0, 1, 4, 2, 5 }, new[] { 1, 0, 5, 3, 4 }, new[] { 4, 2, 0, 5, 1 }, new[] { 3, 4, 1, 0, 5 }, new[] { 5, 3, 2, 4, 0 },
	};

	public static Scene Build()
	{
		// the scripts take the first four AudioSources by index, so these come first
		var sounds = Enumerable.Range(0, 4).Select(i => Add<AudioSource>(Obj("Audio" + i))).ToArray();
		// The MainCamera tag makes this Camera.main, which tk2dUIItem casts its click ray from.
		var mainCamera = Obj("Main Camera", null, 0, 0, -10);
		mainCamera.tag = "MainCamera";
		Add<Camera>(mainCamera);

		// The settings panel starts inactive, and HomeButton, MoreProductsButton and CommentButton
		// are made under it later.
		var settingsPanel = Obj("SettingsPanel", null, 0, 6);
		settingsPanel.SetActive(false);
		var user = Add<UserData>(Obj("UserData"), u =>
		{
			// UserData's readouts sit in a row at y 5, and the coin particles share the Coins
			// readout's position.
			u.coinsReadout = Text("Coins", null, -6, 5);
			u.levelReadout = Text("Level", null, -4, 5);
			u.levelExpReadout = Text("Experience", null, -2, 5);
			u.levelExpProgress = Add<tk2dUIProgressBar>(Obj("ExperienceBar", null, -2, 4.5f));
			u.settingsPanel = settingsPanel;
			u.coinsParticles = Add<ParticleSystem>(Obj("CoinParticles", null, -6, 5));
			u.audioInfo = new[] { new AudioInfo { clipName = "Coins", audioClip = Clip("CoinsCount"), audioVolume = 0.8f } };
			u.settings = new SettingsInfo
			{
				officialWebsite = "https://slots.example/",
				moreProductsLink = "https://slots.example/more",
				commentLink = "https://slots.example/comment",
			};
		});

		var machineObject = Obj("SlotMachine");
		var machine = Add<SlotMachine>(machineObject, m =>
		{
			// reelSize 5 matches the five entries in each strip.
			m.reelSize = 5;
			m.maxSpinSpeed = 3;
			// Payouts grow with the icon index. For example, Seven (index 2) pays 15, 30 and 75
			// for three, four and five, and only Cherry pays for two.
			m.icons = iconNames.Select((n, i) => new IconInfo { Name = n, xTwo = i == 0 ? 1 : 0, xThree = 5 * (i + 1), xFour = 10 * (i + 1), xFive = 25 * (i + 1) }).ToArray();
			// Select passes each index 0 to 4 to Reel.
			m.reels = Enumerable.Range(0, 5).Select(Reel).ToArray();
			// Each line's parent is named Line1 to Line5 and sits at z -1; Details lists those
			// whose parent is active.
			m.lines = new[] { new[] { 0, 3, 6, 9, 12 }, new[] { 1, 4, 7, 10, 13 }, new[] { 2, 5, 8, 11, 14 }, new[] { 0, 4, 8, 10, 12 }, new[] { 2, 4, 6, 10, 14 } }
				.Select((l, i) => new LineInfo { lineParent = Obj("Line" + (i + 1), null, 0, 0, -1), lineNumbers = l }).ToArray();
			// The pay table starts inactive and is one of Scene.panels.
			m.payTable = Obj("PayTable", null, 0, 0, -2);
			m.payTable.SetActive(false);
			m.audioInfo = new[] { "Spin", "ReelStop", "SpinButton", "FreeSpins", "BonusWord" }
				.Select(n => new AudioInfo { clipName = n, audioClip = Clip(n), audioVolume = 1 }).ToArray();
			m.bonusWord = Obj("BonusWord", null, 0, 2);
			Add<Animation>(m.bonusWord).AddClip(new AnimationClip(), "ShowBonusWord");
			m.freeSpinsGui = Obj("FreeSpins", null, 0, 3);
			m.freeSpinsReadout = Text("FreeSpinsText", m.freeSpinsGui.transform);
			m.betsReadout = Text("Bet", null, -6, -5);
			m.linesReadout = Text("Lines", null, -2, -5);
			m.totalBetsReadout = Text("TotalBet", null, 0, -5);
			m.winingsReadout = Text("Winnings", null, 3, -5);
		});

		var bonusScene = Obj("BonusScene", null, 0, 10);
		var bonusAnimation = Add<Animation>(bonusScene);
		bonusAnimation.AddClip(new AnimationClip(), "BonusStart");
		bonusAnimation.AddClip(new AnimationClip(), "BonusEnd");
		// Bonus goes on the machine's own object, so a message sent to that object, such as a
		// pick's BonusClick, reaches both the Bonus and the SlotMachine.
		Add<Bonus>(machineObject, b =>
		{
			b.bonusScene = bonusScene;
			// The six picks sit at x -5, -3, -1, 1, 3 and 5 (2i - 7) inside the bonus scene.
			b.clickableObjects = Enumerable.Range(1, 6).Select(i => new BonusItemInfo { obj = Pick(i, bonusScene.transform, machineObject) }).ToArray();
			b.winningAmounts = new float[] { 5, 10, 20, 30, 50, 100, 200 };
			b.audioInfo = new[] { "BonusAmbience", "BonusStart", "BonusEnd", "BonusPick" }
				.Select(n => new AudioInfo { clipName = n, audioClip = Clip(n), audioVolume = 0.7f }).ToArray();
			b.choicesLeftReadout = Text("ChoicesLeft", null, 0, 8);
		});
		// From here on the bonus scene and its six picks are inactive.
		bonusScene.SetActive(false);

		// These buttons sit one row above the readouts at y -5, and the first four sit above Bet
		// and Lines.
		Button("BetDown", null, -6, -4, machineObject, "DecreaseBet");
		Button("BetUp", null, -4, -4, machineObject, "IncreaseBet");
		Button("LinesDown", null, -2, -4, machineObject, "DecreaseLines");
		Button("LinesUp", null, 0, -4, machineObject, "IncreaseLines");
		Button("SpinButton", null, 3, -4, machineObject, "SpinButton");
		Button("MaxBetButton", null, 5, -4, machineObject, "MaxBetButton");
		Button("PayTableButton", null, 7, -4, machineObject, "PayTableButton");
		// The settings buttons send to UserData rather than to the machine.
		Button("SettingsButton", null, 7, 4, user.gameObject, "SettingsClick");
		Button("HomeButton", settingsPanel.transform, -2, 0, user.gameObject, "ButtonHomeClick");
		Button("MoreProductsButton", settingsPanel.transform, 0, 0, user.gameObject, "ButtonUnityClick");
		Button("CommentButton", settingsPanel.transform, 2, 0, user.gameObject, "ButtonHereClick");

		var ui = Obj("UI");
		var colors = Add<ColorChanger>(ui, c =>
		{
			// These five sprites are children of UI, which is how Details picks them up through
			// GetComponentsInChildren.
			foreach (var (name, id) in new[] { ("Frame", 1), ("Panel", 2), ("FramedSprite", 3), ("Logo", 26), ("ReelWindow", 4) })
				Add<tk2dSprite>(Obj(name, ui.transform), s => s.spriteId = id);
			// The background sprite has no parent, so Details reads it through its field instead.
			c.backgroundSprite = Add<tk2dSprite>(Obj("Background", null, 0, 0, 10), s => s.spriteId = 0);
			(c.plusBut, c.minusBut, c.plusBut2, c.minusBut2) =
				(Sprite("BetUp"), Sprite("BetDown"), Sprite("LinesUp"), Sprite("LinesDown"));
			c.fontMat = new Material { name = "Font" };
		});

		return new Scene
		{
			panels = new[] { "PayTable", "SettingsPanel", "FreeSpins", "BonusScene" },
			details = () => Details(machine, user, colors),
		};
	}

	static IEnumerable<string> Details(SlotMachine machine, UserData user, ColorChanger colors)
	{
		// a row shows, from each reel, the element that its offset has brought to that height
		foreach (var (row, y) in new[] { ("top", 1), ("middle", 0), ("bottom", -1) })
			yield return "row " + row + ": " + string.Join(" ", machine.reels.Select(r =>
				r.reel.elements.First(e => ((int)Math.Round(e.localPosition.y) - y + 10) % 5 == 0).name));
		yield return "lines shown: " + string.Join(", ", machine.lines.Where(l => l.lineParent.activeSelf).Select(l => l.lineParent.name));
		yield return "experience bar: " + user.levelExpProgress.Value.ToString("0.00") + ", coin particles: " + (user.coinsParticles.isPlaying ? "on" : "off") +
			", time scale: " + Time.timeScale;
		// The tinted list is the background and the four bet and line buttons, followed by the UI
		// children.
		var tinted = new[] { colors.backgroundSprite, colors.plusBut, colors.minusBut, colors.plusBut2, colors.minusBut2 }.Concat(colors.GetComponentsInChildren<tk2dSprite>());
		yield return "colours: " + string.Join(", ", tinted.Select(s => s.name + " " + s.color)) + ", font " + colors.fontMat.color;
	}

	/// <summary>
	/// Reel n stands at x 2n - 4, that is -4 to 4. Its element j is named after icon strips[n][j]
	/// and sits at local y j, and its stop clip is Stop0 to Stop4.
	/// </summary>
	static ReelInfo Reel(int n)
	{
		var reel = Obj("Reel" + n, null, 2 * n - 4, 0);
		var spinner = Add<Spinner>(reel, s => s.elements = strips[n].Select((icon, j) => Obj(iconNames[icon], reel.transform, 0, j).transform).ToArray());
		Add<Animation>(reel).AddClip(new AnimationClip(), "Stop" + n);
		return new ReelInfo { reel = spinner, number = n, slotOrder = strips[n].Select((icon, j) => new SlotInfo { ID = icon, offsetID = j }).ToArray() };
	}

	/// <summary>
	/// Picks use a Collider2D and send BonusClick to the target. Each pick's prize text starts
	/// hidden, with its renderer off.
	/// </summary>
	static GameObject Pick(int i, Transform parent, GameObject target)
	{
		var pick = Button("Pick" + i, parent, 2 * i - 7, 0, target, "BonusClick", true);
		Mesh(pick, new Material { name = "Chest" });
		Add<BonusObjectValue>(pick);
		Text("Prize" + i, pick.transform).renderer.enabled = false;
		return pick;
	}

	static GameObject Button(string name, Transform parent, float x, float y, GameObject target, string handler, bool collider2D = false)
	{
		var button = Obj(name, parent, x, y);
		if (collider2D) Add<Collider2D>(button, c => c.size = new Vector3(1.5f, 1, 1));
		else Box(button, 1.5f, 1);
		// Every button uses sprite 12.
		Add<tk2dSprite>(button, s => s.spriteId = 12);
		Add<tk2dUIItem>(button, item => (item.sendMessageTarget, item.SendMessageOnClickMethodName) = (target, handler));
		return button;
	}

	static tk2dSprite Sprite(string name) => GameObject.Find(name).GetComponent<tk2dSprite>();

	/// <summary>
	/// Each text gets its own material named after the object; it has no text until a script sets
	/// one.
	/// </summary>
	static tk2dTextMesh Text(string name, Transform parent, float x = 0, float y = 0)
	{
		var g = Obj(name, parent, x, y);
		Mesh(g, new Material { name = name });
		return Add<tk2dTextMesh>(g);
	}
}
