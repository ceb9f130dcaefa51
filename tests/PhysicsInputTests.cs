using UnityEngine;
using Xunit;

// Physics, camera and input through the game's own constructs, input manager and screen framing.
public class PhysicsInputTests
{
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
		var node = vent.AddComponent<ForceApplicationNode>();
		node.attachedNodes = new ConstructNode[0];
		node.force = new Vector3(0f, 10f, 0f);
		var crate = Box("crate", new Vector3(0.8f, 0.5f, 0f), Vector3.one);
		var body = crate.AddComponent<Rigidbody>();
		body.mass = 2f;

		PlayerLoop.RunFrames(1);
		node.Activate();
		Assert.Equal(5f, body.velocity.y, 3);

		crate.transform.position = new Vector3(2f, 0f, 0f);
		PlayerLoop.RunFrames(1);
		node.Activate();
		Assert.Equal(5f, body.velocity.y, 3);
	}

	[Fact]
	public void WallCrawlerWalksOnTheGroundLayerAndTurnsDownAtItsEdge()
	{
		Box("ground", new Vector3(0f, -0.5f, 0f), new Vector3(4f, 1f, 1f));
		Box("glass", new Vector3(4f, -0.5f, 0f), new Vector3(4f, 1f, 1f), 8);
		var crawler = Box("crawler", new Vector3(0f, 0.6f, 0f), Vector3.one).AddComponent<WallCrawlerNode>();
		crawler.attachedNodes = new ConstructNode[0];
		crawler.moveSpeed = 3f;
		crawler.Activate();

		PlayerLoop.RunFrames(2);
		Assert.Equal(0.5f, crawler.transform.position.y, 3);
		for (int i = 0; i < 60 && crawler.transform.eulerAngles.z == 0f; i++) PlayerLoop.RunFrames(1);
		Assert.Equal(270f, crawler.transform.eulerAngles.z, 2);
		Assert.InRange(crawler.transform.position.x, 2.5f, 2.8f);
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
		inputCamera.collisionLayers = 1;
		inputCamera.allowedInputs = 1;
		var toggle = Box("toggle", new Vector3(1f, 2f, 0f), Vector3.one).AddComponent<UIToggleButton>();
		PlayerLoop.RunFrames(1);

		Vector2 onButton = new Vector2(706f, 1293f), offButton = new Vector2(540f, 960f);
		Input.SetTouch(onButton, TouchPhase.Began);
		PlayerLoop.RunFrames(2);
		Assert.Same(toggle.GetComponent<Collider>(), InputManager.inputs[0].selectionInfo.collider);
		Input.SetTouch(onButton, TouchPhase.Ended);
		PlayerLoop.RunFrames(2);
		Assert.True(toggle.selected);

		Input.SetTouch(onButton, TouchPhase.Began);
		PlayerLoop.RunFrames(1);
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
			inputCamera.collisionLayers = name == "worldCamera" ? 1 : 1 << 8; // the popup camera, first, takes only layer 8
			inputCamera.catchAllInputs = name == "worldCamera";
			inputCamera.depth = name == "worldCamera" ? 0 : 1;
		}
		var button = Box("button", new Vector3(1f, 2f, 0f), Vector3.one).GetComponent<Collider>();
		var crate = Box("crate", new Vector3(-1f, -2f, 0f), Vector3.one).GetComponent<Collider>();
		PlayerLoop.RunFrames(1);

		Vector2 onButton = new Vector2(706f, 1293f), onCrate = new Vector2(374f, 627f);
		Input.SetTouch(onButton, TouchPhase.Began);
		PlayerLoop.RunFrames(2);
		Assert.Same(button, InputManager.inputs[0].selectionInfo.collider);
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
		badge.SetActive(false);
		badge.transform.position = new Vector3(0f, 0f, 3f);
		var anchor = badge.AddComponent<UIAnchor>();
		anchor.cam = eye;
		anchor.anchor = UIAnchorPoint.TOPRIGHT;
		badge.SetActive(true);
		Assert.True(Vector3.Distance(new Vector3(5f * 1080f / 1920f, 5f, 3f), badge.transform.position) < 1e-4f);
	}
}
