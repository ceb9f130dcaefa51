/*
 * Builds physics constructs, cameras and input from plain GameObjects and steps them with
 * PlayerLoop frames and seconds. Force and crawler nodes move Rigidbodies and chain activation to
 * their attached nodes. A flashlight rebuilds a shadow mesh from what its trigger holds. Touches
 * set through Input reach colliders via InputManager and InputCamera, and UIAnchor and
 * ScreenBounds place objects and cameras from orthographic view sizes. Each test resets the loop
 * and touches first.
 */
using UnityEngine;
using Xunit;

// Physics, camera and input through the game's own constructs, input manager and screen framing.
public class PhysicsInputTests
{
	/// <summary>
	/// Frame state and touches from an earlier test would otherwise carry over.
	/// </summary>
	public PhysicsInputTests() { PlayerLoop.Reset(); Input.ClearTouches(); }

	static GameObject Box(string name, Vector3 position, Vector3 size, int layer = 0)
	{
		var g = new GameObject(name);
		g.transform.position = position;
		g.AddComponent<BoxCollider>().size = size;
		g.layer = layer;
		return g;
	}

	[Fact]
	public void ForceNodePushesTheBodiesThatEnteredItsTriggerAndNotThoseThatLeft()
	{
		var vent = Box("vent", Vector3.zero, Vector3.one);
		vent.GetComponent<BoxCollider>().isTrigger = true;
		// The vent spans -0.5..0.5 in x and the crate 0.3..1.3, so they overlap and one frame
		// registers the crate as inside.
		var node = vent.AddComponent<ForceApplicationNode>();
		node.attachedNodes = new ConstructNode[0];
		node.force = new Vector3(0f, 10f, 0f);
		var crate = Box("crate", new Vector3(0.8f, 0.5f, 0f), Vector3.one);
		var body = crate.AddComponent<Rigidbody>();
		body.mass = 2f;

		PlayerLoop.RunFrames(1);
		node.Activate();
		// A force of 10 on a mass of 2 gives a velocity of 10 / 2 = 5.
		Assert.Equal(5f, body.velocity.y, 3);

		// At x 2 the crate spans 1.5..2.5, clear of the vent, so after a frame it has left and the
		// second Activate adds nothing.
		crate.transform.position = new Vector3(2f, 0f, 0f);
		PlayerLoop.RunFrames(1);
		node.Activate();
		Assert.Equal(5f, body.velocity.y, 3);
	}

	[Fact]
	public void ForceNodeWithADurationActivatesItsNodesOnceWhenTheForceEndsAndWithoutOneAtOnce()
	{
		ForceNode Node(float duration, params ConstructNode[] attached)
		{
			var node = new GameObject("node").AddComponent<Rigidbody>().gameObject.AddComponent<ForceNode>();
			node.force = Vector3.up;
			node.forceDuration = duration;
			node.attachedNodes = attached;
			return node;
		}
		// A chain: push lasts 0.5 seconds and then activates kick, whose zero duration activates
		// last at once.
		ForceNode last = Node(0f), kick = Node(0f, last), push = Node(0.5f, kick);

		push.Activate();
		Assert.Equal(0f, kick.GetComponent<Rigidbody>().velocity.y); // not while the force lasts
		PlayerLoop.RunSeconds(1f);
		// A unit force on the default mass gives 1, and exactly 1 means kick fired only once.
		Assert.Equal(1f, kick.GetComponent<Rigidbody>().velocity.y, 3);
		Assert.Equal(1f, last.GetComponent<Rigidbody>().velocity.y, 3);
	}

	[Fact]
	public void WallCrawlerWalksOnTheGroundLayerAndTurnsDownAtItsEdge()
	{
		Box("ground", new Vector3(0f, -0.5f, 0f), new Vector3(4f, 1f, 1f));
		// Glass on layer 8 sits against the ground's edge at x 2, so the crawler treats that edge
		// as the end of the ground.
		Box("glass", new Vector3(4f, -0.5f, 0f), new Vector3(4f, 1f, 1f), 8);
		var crawler = Box("crawler", new Vector3(0f, 0.6f, 0f), Vector3.one).AddComponent<WallCrawlerNode>();
		crawler.attachedNodes = new ConstructNode[0];
		crawler.moveSpeed = 3f;
		crawler.Activate();

		PlayerLoop.RunFrames(2);
		// Dropped from 0.6, the crawler settles with its half height of 0.5 above the ground's top
		// at 0.
		Assert.Equal(0.5f, crawler.transform.position.y, 3);
		// At most 60 frames, stopping as soon as the crawler starts to turn.
		for (int i = 0; i < 60 && crawler.transform.eulerAngles.z == 0f; i++) PlayerLoop.RunFrames(1);
		Assert.Equal(270f, crawler.transform.eulerAngles.z, 2);
		// Turned to 270 at about half its width past the edge at x 2.
		Assert.InRange(crawler.transform.position.x, 2.5f, 2.8f);
	}

	[Fact]
	public void WallCrawlerWithADistanceCrawlsItAgainEachTimeItIsActivated()
	{
		Box("ground", new Vector3(0f, -0.5f, 0f), new Vector3(20f, 1f, 1f));
		var crawler = Box("crawler", new Vector3(0f, 0.6f, 0f), Vector3.one).AddComponent<WallCrawlerNode>();
		crawler.attachedNodes = new ConstructNode[0];
		crawler.moveSpeed = 3f;
		// A distance of 1 at speed 3 needs about a third of a second, so one second covers a whole
		// crawl and each Activate adds one unit.
		crawler.distance = 1f;

		crawler.Activate();
		PlayerLoop.RunSeconds(1f);
		float x = crawler.transform.position.x;
		Assert.InRange(x, 1f, 1.2f);
		crawler.Activate();
		PlayerLoop.RunSeconds(1f);
		Assert.InRange(crawler.transform.position.x, x + 1f, x + 1.2f);
	}

	[Fact]
	public void FlashlightDropsTheShadowOfABoxSwitchedOffOrDestroyedInItsLight()
	{
		var light = new GameObject("light");
		light.AddComponent<SphereCollider>().isTrigger = true;
		light.GetComponent<SphereCollider>().radius = 5f;
		// The kinematic Rigidbody lets the trigger sphere get enter and exit events.
		light.AddComponent<Rigidbody>().isKinematic = true;
		light.AddComponent<Flashlight>();
		var crate = Box("crate", new Vector3(2f, 0f, 0f), Vector3.one);
		// A shadow shows as any vertex away from the origin in the mesh the flashlight builds.
		bool Shadowed() { return System.Array.Exists(light.GetComponent<MeshFilter>().sharedMesh.vertices, v => v != Vector3.zero); }

		PlayerLoop.RunFrames(2);
		Assert.True(Shadowed());
		crate.SetActive(false);
		PlayerLoop.RunFrames(2);
		Assert.False(Shadowed());
		crate.SetActive(true);
		PlayerLoop.RunFrames(2);
		Assert.True(Shadowed());
		// Destroy takes effect at the end of the frame, so two frames run before the check.
		Object.Destroy(crate);
		PlayerLoop.RunFrames(2);
		Assert.False(Shadowed());
	}

	[Fact]
	public void TouchOnAButtonPressesItAndReleasingOnItClicksButDraggingOffDoesNot()
	{
		InputManager.Initialize(1);
		if (!Object.FindObjectOfType<InputManager>()) new GameObject("_inputManager").AddComponent<InputManager>();
		var eye = new GameObject("camera");
		eye.transform.position = new Vector3(0f, 0f, -10f);
		eye.AddComponent<Camera>();
		var inputCamera = eye.AddComponent<InputCamera>();
		// Mask 1 is layer 0, the toggle's layer.
		inputCamera.collisionLayers = 1;
		inputCamera.allowedInputs = 1;
		var toggle = Box("toggle", new Vector3(1f, 2f, 0f), Vector3.one).AddComponent<UIToggleButton>();
		PlayerLoop.RunFrames(1);

		// offButton is the screen's middle, which lands on no collider.
		Vector2 onButton = new Vector2(706f, 1293f), offButton = new Vector2(540f, 960f);
		Input.SetTouch(onButton, TouchPhase.Began);
		PlayerLoop.RunFrames(2);
		Assert.Same(toggle.GetComponent<Collider>(), InputManager.inputs[0].selectionInfo.collider);
		Input.SetTouch(onButton, TouchPhase.Ended);
		PlayerLoop.RunFrames(2);
		Assert.True(toggle.selected);

		Input.SetTouch(onButton, TouchPhase.Began);
		PlayerLoop.RunFrames(1);
		// Dragging off clears the selection, and releasing there must not click, so the toggle
		// stays selected.
		Input.SetTouch(offButton, TouchPhase.Moved);
		PlayerLoop.RunFrames(1);
		Assert.Null(InputManager.inputs[0].selectionInfo.collider);
		Input.SetTouch(offButton, TouchPhase.Ended);
		PlayerLoop.RunFrames(2);
		Assert.True(toggle.selected);
	}

	[Fact]
	public void ATouchGoesToTheCameraWhoseLayersItHitsAndACancelledTouchLetsTheNextTouchPress()
	{
		InputManager.Initialize(1);
		if (!Object.FindObjectOfType<InputManager>()) new GameObject("_inputManager").AddComponent<InputManager>();
		foreach (string name in new[] { "popupCamera", "worldCamera" })
		{
			var eye = new GameObject(name);
			eye.transform.position = new Vector3(0f, 0f, -10f);
			eye.AddComponent<Camera>();
			var inputCamera = eye.AddComponent<InputCamera>();
			inputCamera.allowedInputs = 1;
			// The popup camera, with depth 1, does not take layer 0, so a touch on a layer 0 box
			// reaches the catch-all world camera.
			inputCamera.collisionLayers = name == "worldCamera" ? 1 : 1 << 8; // the popup camera, first, takes only layer 8
			inputCamera.catchAllInputs = name == "worldCamera";
			inputCamera.depth = name == "worldCamera" ? 0 : 1;
		}
		var button = Box("button", new Vector3(1f, 2f, 0f), Vector3.one).GetComponent<Collider>();
		var crate = Box("crate", new Vector3(-1f, -2f, 0f), Vector3.one).GetComponent<Collider>();
		PlayerLoop.RunFrames(1);

		// onCrate mirrors onButton about the screen's middle: 706 - 540 = 540 - 374 = 166 and 1293
		// - 960 = 960 - 627 = 333, as the crate mirrors the button about the origin.
		Vector2 onButton = new Vector2(706f, 1293f), onCrate = new Vector2(374f, 627f);
		Input.SetTouch(onButton, TouchPhase.Began);
		PlayerLoop.RunFrames(2);
		Assert.Same(button, InputManager.inputs[0].selectionInfo.collider);
		// A cancelled touch must free the input, or the next Began could not select the crate.
		Input.SetTouch(onButton, TouchPhase.Canceled);
		PlayerLoop.RunFrames(2);

		Input.SetTouch(onCrate, TouchPhase.Began);
		PlayerLoop.RunFrames(2);
		Assert.Same(crate, InputManager.inputs[0].selectionInfo.collider);
	}

	[Fact]
	public void AnchorPlacesItsObjectAtTheCornerOfTheOrthographicView()
	{
		var eye = new GameObject("uiCamera").AddComponent<Camera>();
		eye.orthographic = true;
		eye.orthographicSize = 5f;
		var badge = new GameObject("badge");
		// Kept inactive while cam and anchor are set, so the anchor positions the badge on
		// activation.
		badge.SetActive(false);
		badge.transform.position = new Vector3(0f, 0f, 3f);
		var anchor = badge.AddComponent<UIAnchor>();
		anchor.cam = eye;
		anchor.anchor = UIAnchorPoint.TOPRIGHT;
		badge.SetActive(true);
		// With an orthographic size of 5, the view's half height is 5 and its half width 5 ×
		// 1080/1920 = 2.8125; the badge keeps its z of 3.
		Assert.True(Vector3.Distance(new Vector3(5f * 1080f / 1920f, 5f, 3f), badge.transform.position) < 1e-4f);
	}

	[Fact]
	public void ScreenBoundsOfTheEditedSpawnsFrameTheCameraAndPanItToAFiringPoint()
	{
		LevelBaseSettings settings = LevelBaseSettings.LoadSettings("Areas_2");
		var screen = new ScreenBounds(new LevelSpawns(settings), settings.segmentWidth, 0);
		var eye = new GameObject("camera").AddComponent<Camera>();
		Transform rig = new GameObject("cameraParent").transform;
		screen.FrameCamera(1, eye, rig);
		// The orthographic size is half the view's height, so the half width is size × aspect = 33
		// and the view is 66 units across.
		Assert.Equal(33f / eye.aspect, eye.orthographicSize, 3); // three sections of 11 tiles of 2 units, across

		screen.AnimateToFiringPoint(rig, 12, 1f, GoKitLiteEasing.Linear.EaseNone, null);
		// The animation lasts 1 second, and 1.5 seconds lets it finish before the rig is compared
		// with the bounds.
		PlayerLoop.RunSeconds(1.5f);
		screen.FrameFiringPoint(12);
		Assert.Equal(screen.bounds.center.x, rig.position.x, 3);
	}
}
