// The 3-reel machine's scene, built in code with the fields set as Unity's Inspector would have set them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host;

/// <summary>
/// Builds the three-reel scene as named GameObjects with every script field wired directly, and
/// returns a Scene for the host's show command. The machine, the GUI manager, the customizer, the
/// speech manager and the web service refer to each other before the first frame runs. Details
/// later reads the same objects back, partly by the child names that Build gives them, so renaming
/// a child in Build means renaming it in Details as well.
/// </summary>
public static class Slots3d
{
	public static Scene Build(string server)
	{
		// The main camera starts where CamPosFar stands, at (0, 1, -20), and CamPosClose is 10
		// units nearer at z -10. The MainCamera tag is what Camera.main, and so the camera line of
		// show, finds.
		var mainCamera = Obj("Main Camera", null, 0, 1, -20);
		mainCamera.tag = "MainCamera";
		Add<Camera>(mainCamera);
		var far = Obj("CamPosFar", null, 0, 1, -20);
		var close = Obj("CamPosClose", null, 0, 1, -10);

		// GUI, created before the machine so that a click reaches the machine's Update in the same frame
		var guiCamera = Obj("GUI Camera", null, 0, 0, -5);
		// The GUI camera's transform is the parent of the buttons and panes below. With the camera
		// at z -5 and the children at local z 5, for example AboutButton ends up at world (8, 4,
		// 0), which is where a click on it lands.
		var gui = Add<GUIManager>(Obj("GUIManager"), g => g.guiCam = Add<Camera>(guiCamera));
		gui.aboutButton = Obj("AboutButton", guiCamera.transform, 8, 4, 5);
		Box(gui.aboutButton, 2, 1);
		gui.aboutButtonText = Text("AboutButtonText", gui.aboutButton.transform, "About");
		// No field holds CLEARBUTTON, so it can only be reached by its name.
		Box(Obj("CLEARBUTTON", guiCamera.transform, 8, -4, 5), 2, 1);
		gui.incentivizedPane = Obj("IncentivizedPanel", guiCamera.transform, -10, 0, 5);
		Box(gui.incentivizedPane, 4, 4);
		Text("IncentivizedText", gui.incentivizedPane.transform, "Out of coins! Watch a video for 250 coins");
		// AboutPane has no collider; its text child is created later by the customizer as
		// AboutText.
		gui.aboutPane = Obj("AboutPane", guiCamera.transform, -10, 3, 5);

		// the machine and the children that its Start looks up by name
		var machineObject = Obj("SlotMachine");
		// The machine and the GUI manager are linked both ways, gui.slotMachine and
		// machine.guimanager, before either script runs.
		var machine = Add<SlotMachineProgram>(machineObject);
		gui.slotMachine = machine;
		machine.guimanager = gui;
		Add<AudioSource>(machineObject);
		var lever = new AnimationClip { name = "PullLever" };
		// The PullLever clip is both the Animation's default clip and added under its own name, so
		// it can be played either way.
		Add<Animation>(machineObject, a => a.clip = lever).AddClip(lever, lever.name);
		machine.leverPullClip = Clip("LeverPull");
		machine.buttonPress1Clip = Clip("ButtonPress1");
		machine.buttonPress2Clip = Clip("ButtonPress2");
		machine.rollStopClip = Clip("RollStop");
		machine.lose1Clip = Clip("Lose1");
		machine.lose2Clip = Clip("Lose2");
		machine.freeGameClip = Clip("FreeGame");
		machine.winClip = Clip("Win");
		machine.resetMachineClip = Clip("ResetMachine");
		// Every object parented to parts becomes a direct child of the machine, and Details finds
		// those children by name.
		var parts = machineObject.transform;
		Mesh(Obj("arrow_board", parts, 0, -2), new Material { name = "Arrow" });
		// The buttons and reels sit at x -1, 0 and 1 (i - 2). Reel i starts with the i-th asset
		// loaded from Slot_Icons, so that folder needs at least three, or the index throws.
		for (int i = 1; i <= 3; i++)
		{
			Mesh(Obj("button_" + i, parts, i - 2, -3), new Material { name = "Button" });
			Mesh(Obj("roll_" + i, parts, i - 2, 0), new Material { name = "Roll" + i, mainTexture = (Texture)Resources.LoadAll("Slot_Icons")[i - 1] });
		}
		var speed = new Material { name = "SpeedStrip" };
		// All three strips share one material, so Details reads a single texture offset for them
		// from speed. Each strip sits at z -0.1, just in front of its reel.
		for (int i = 1; i <= 3; i++) Add<SlotSpeedFlow>(Mesh(Obj("speed_" + i, parts, i - 2, 0, -0.1f), speed).gameObject);
		Mesh(Obj("flashLight", parts, 0, 3), new Material { name = "Light" });
		// nr_1 to nr_4 get only a position, at x -1.5, -0.5, 0.5 and 1.5, with no renderer or
		// text.
		for (int i = 1; i <= 4; i++) Obj("nr_" + i, parts, i - 2.5f, 2);
		Mesh(Obj("nr_board", parts, 1.5f, 2), new Material { name = "NumberBoard" });
		Mesh(Obj("slotM_back", parts, 0, 0, 1), new Material { name = "Back" });
		machine.coinsText = Text("CoinsText", parts, "", 0, -4);
		machine.coinsText2 = Text("CoinsText2", parts, "", 0, 4);
		machine.bottomTitle = Text("BottomTitle", parts, "Lucky Slots", 0, -5);
		machine.twoInARowMat = new Material { name = "TwoInARow" };
		machine.threeInARowMat = new Material { name = "ThreeInARow" };
		// The combo sign has no parent, so Details reaches it through the machine's field rather
		// than the children dictionary. It starts with the two-in-a-row material.
		machine.twoInARow = Obj("twoInARow", null, 10, 2.130238f, 2.993574f).transform;
		Mesh(machine.twoInARow.gameObject, machine.twoInARowMat);
		var notification = Obj("Notification");
		var notifyText = Text("NotificationText", notification.transform, "");
		// The notification's only renderer is its text's, which is the one whose alpha Details
		// prints.
		Add<Notification>(notification, n => (n.textM, n.renderers) = (notifyText, new Renderer[] { notifyText.renderer }));
		// The machine keeps what PlayerLoop.Prefab returns for the notification object; Details
		// finds live notifications by type, not through this field.
		machine.notifyPrefab = PlayerLoop.Prefab(notification);
		machine.notifyStartPoint = Obj("NotifyStart", null, 0, 1).transform;

		// the camera's scripts, and an obscuring object on layer 8 that fades under the pointer
		Add<CameraManager>(mainCamera, c => (c.camPosFar, c.camPosClose) = (far.transform, close.transform));
		Add<MouseTransparency>(mainCamera);
		var glass = Obj("Glass", null, 0, -7, -1);
		// At z -1 the glass lies in front of the machine, and its 2 by 2 box gives hover Glass a
		// point to aim at.
		glass.layer = 8;
		Mesh(glass, new Material { name = "Glass" });
		Box(glass, 2, 2);
		Add<AutoTransparency>(glass);

		// the build tools' customizer, speech, ads, analytics and effects
		var title = Text("Title", null, "Lucky", 0, 5);
		var customizer = Add<SlotsCustomizer>(Obj("AppCustomizer"), c =>
		{
			(c.mainCamera, c.guiCam, c.titleMesh, c.keyword, c.storeTitle) = (mainCamera, guiCamera, title, "Lucky", "Lucky Slots");
			c.titleShadow = Text("TitleShadow", null, "Lucky", 0.1f, 4.9f);
			c.about = Text("AboutText", gui.aboutPane.transform, "Lucky Slots: pull the lever!");
			// The customizer's default view is the same transform that CameraManager uses as its
			// close position.
			c.transformDefault = close.transform;
			c.transformIcon = Obj("IconShot", null, 0, 0, -6).transform;
			c.transformScreenshot1 = Obj("Screenshot1", null, 0, 1, -12).transform;
			c.transformScreenshot2 = Obj("Screenshot2", null, 2, 1, -12).transform;
		});
		// The machine and Analytics are both given the same customizer as app.
		machine.app = customizer;
		var speech = Obj("SpeechManager");
		Add<SpeechManager>(speech, s =>
		{
			s.url = server + "/translate_tts";
			s.src = Add<AudioSource>(Obj("Speech", speech.transform));
			s.srcIntro = Add<AudioSource>(Obj("SpeechIntro", speech.transform));
			s.musicSrc = Add<AudioSource>(Obj("Music", speech.transform), m => m.clip = Clip("AmazingMusic"));
			s.dynamicTextMesh = title;
		});
		var ads = Obj("AdManager");
		Add<AdManager>(ads);
		Add<PlayHavenContentRequester>(ads);
		Add<Analytics>(Obj("Analytics"), a => a.app = customizer);
		// This single background material is used by the Background mesh, by BackgroundManager and
		// by the sorted list. Offsets and queue changes made through any of them therefore show up
		// in Details.
		var background = new Material { name = "Background" };
		Mesh(Obj("Background", null, 0, 0, 10), background);
		Add<BackgroundManager>(Obj("BackgroundManager"), b => b.backgroundMat = background);
		var wheel = Obj("Wheel", null, -6, 5);
		Add<Rotate>(wheel);
		var sorted = new[] { machine.twoInARowMat, machine.threeInARowMat, background };
		// There is one group, queue 3100, over the two combo materials and the background; Details
		// prints each one's renderQueue.
		Add<RenderQueueSorter>(Obj("RenderQueueSorter"), r => r.queueGroups = new[] { new RenderQueueSorter.QueueGroup { queue = 3100, materials = sorted } });
		Add<MeshSwapExample>(Obj("MeshSwap", null, 0, -10), m =>
		{
			// Details lists objects whose names end in PolyModel(Clone), that is, copies made from
			// these two prefabs.
			m.highPolyObject = PlayerLoop.Prefab(Obj("HighPolyModel"));
			m.lowPolyObject = PlayerLoop.Prefab(Obj("LowPolyModel"));
		});
		// The URL ends in a slash, matching the /goose/ route that the local server maps.
		Add<GooseWebservice>(Obj("GooseWebservice"), g => (g.debug, g.url) = (true, server + "/goose/"));

		// Show counts a panel as open when GameObject.Find returns something for its name. details
		// is re-run on every show, so its values are current.
		return new Scene
		{
			panels = new[] { "AboutPane", "IncentivizedPanel" },
			details = () => Details(machine, glass, background, speed, wheel.transform, sorted),
		};
	}

	static IEnumerable<string> Details(SlotMachineProgram machine, GameObject glass, Material background, Material speed, Transform wheel, Material[] sorted)
	{
		// Enumerating a Transform yields only its direct children, and ToDictionary throws on a
		// repeated name, so the machine's children must keep unique names.
		var parts = machine.transform.Cast<Transform>().ToDictionary(t => t.name);
		// A reel whose material has no texture prints an empty name.
		yield return "reels: " + string.Join(" ", Enumerable.Range(1, 3).Select(i => parts["roll_" + i].renderer.sharedMaterial.mainTexture?.name));
		yield return "spinning: " + string.Join(" ", Enumerable.Range(1, 3).Select(i => parts["speed_" + i].gameObject.activeSelf ? "yes" : "no"));
		yield return "flash light: " + parts["flashLight"].renderer.sharedMaterial.color + ", arrow board: " + parts["arrow_board"].gameObject.activeSelf +
			", number board: " + (parts["nr_board"].gameObject.activeSelf ? parts["nr_board"].position.ToString() : "off");
		yield return "combo sign: " + machine.twoInARow.renderer.sharedMaterial.name + " at " + machine.twoInARow.position;
		foreach (var n in Object.FindObjectsOfType<Notification>())
			yield return "notification " + n.textM.text + " at " + n.transform.position + ", alpha " + n.renderers[0].material.color.a.ToString("0.00");
		yield return "effects: background offset " + background.mainTextureOffset + ", back colour " + parts["slotM_back"].renderer.sharedMaterial.color +
			", speed strips " + speed.mainTextureOffset + ", wheel turned " + wheel.rotation.eulerAngles.z.ToString("0.00");
		yield return "glass alpha: " + glass.renderer.sharedMaterial.color.a.ToString("0.00");
		yield return "render queues: " + string.Join(", ", sorted.Select(m => m.name + " " + m.renderQueue));
		yield return "models: " + string.Join(", ", PlayerLoop.Objects.Where(g => g.name.EndsWith("PolyModel(Clone)")).Select(g => g.name));
	}

	/// <summary>
	/// Each text gets its own material, named after the object.
	/// </summary>
	static TextMesh Text(string name, Transform parent, string text, float x = 0, float y = 0)
	{
		var g = Obj(name, parent, x, y);
		Mesh(g, new Material { name = name });
		return Add<TextMesh>(g, t => t.text = text);
	}
}
