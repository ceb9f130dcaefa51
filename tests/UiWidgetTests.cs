/*
 * Tests UI widgets by tapping them through the event system, or by calling their methods directly.
 * It checks a button's pressed text colour and click count, a toggle's sprite swap, a pooled
 * animation freeing itself, a framed billboard mesh, a sliced mesh's edges and a countdown label.
 * Each test resets the player loop first and builds its objects by hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiWidgetTests
{
	// Notes the label's colour when the pointer goes up, between the button's press and its click.
	class UpProbe : MonoBehaviour, IPointerUpHandler
	{
		public Text label;
		public List<Color> seen = new List<Color>();
		public void OnPointerUp(PointerEventData eventData) { seen.Add(label.color); }
	}

	static Button MakeButton(out Text label)
	{
		// Resets the loop, then builds a button with a white child label that turns red while
		// pressed.
		PlayerLoop.Reset();
		var go = new GameObject("button", typeof(RectTransform));
		Button button = go.AddComponent<Button>();
		go.AddComponent<UIButtonChangeTextColor>().pressedColor = Color.red;
		label = new GameObject("label", typeof(RectTransform)).AddComponent<Text>();
		label.transform.SetParent(go.transform);
		label.color = Color.white;
		go.AddComponent<UpProbe>().label = label;
		// One frame lets the new components start before the tap.
		PlayerLoop.RunFrames(1);
		return button;
	}

	[Fact]
	public void TapOnButton_PressesItsLabelThenClicksOnce()
	{
		Text label;
		Button button = MakeButton(out label);
		int clicks = 0;
		button.onClick.AddListener(() => clicks++);

		EventSystem.Tap(button.gameObject);

		Assert.Equal(1, clicks);
		// Red at pointer-up shows the label was still pressed then. White afterwards shows the
		// colour was put back after the click.
		Assert.Equal(new[] { Color.red }, button.GetComponent<UpProbe>().seen);
		Assert.Equal(Color.white, label.color);
	}

	[Fact]
	public void TapOnDisabledButton_NeitherPressesNorClicks()
	{
		Text label;
		Button button = MakeButton(out label);
		int clicks = 0;
		button.onClick.AddListener(() => clicks++);
		button.interactable = false;

		// The tap lands on the child label, and the probe on the disabled button still gets the
		// pointer-up. It sees white, so no pressed colour was applied.
		EventSystem.Tap(label.gameObject);

		Assert.Equal(0, clicks);
		Assert.Equal(new[] { Color.white }, button.GetComponent<UpProbe>().seen);
	}

	[Fact]
	public void TapOnToggle_SwapsItsSpriteEachTime()
	{
		PlayerLoop.Reset();
		var go = new GameObject("sound", typeof(RectTransform));
		Toggle toggle = go.AddComponent<Toggle>();
		UISpriteSwap swap = go.AddComponent<UISpriteSwap>();
		swap.toggleImage = go.AddComponent<Image>();
		swap.onSprite = Sprite.Create(null, default(Rect), Vector2.zero, 1f);
		swap.offSprite = Sprite.Create(null, default(Rect), Vector2.zero, 1f);
		toggle.onValueChanged.AddListener(swap.SwapSprite);
		PlayerLoop.RunFrames(1);

		// The first tap turns the toggle on, and the on sprite is shown.
		EventSystem.Tap(go);
		Assert.True(toggle.isOn);
		Assert.Same(swap.onSprite, swap.toggleImage.sprite);

		EventSystem.Tap(go);
		Assert.False(toggle.isOn);
		Assert.Same(swap.offSprite, swap.toggleImage.sprite);
	}

	[Fact]
	public void RecycledAnimation_FreesItselfWhenItsStateHasPlayed()
	{
		PlayerLoop.Reset();
		var prefab = new GameObject("explosion");
		prefab.AddComponent<Animator>();
		var anim = prefab.AddComponent<RecycleableAnimation>();
		anim.animationName = "Explode";
		// A pool of one recycled copy.
		anim.CreateRecycler(1);
		PlayerLoop.RunFrames(1);

		anim.GetNext();
		// Halfway through the state's length, the copy is still in use.
		PlayerLoop.RunSeconds(Animator.stateLength * 0.5f);
		Assert.Equal(1, anim.recycler.activeObjectCount);
		// Once the full length has passed, the copy has returned to the pool.
		PlayerLoop.RunSeconds(Animator.stateLength);
		Assert.Equal(0, anim.recycler.activeObjectCount);
	}

	[Fact]
	public void Billboard_FrameMeshIsAssembledAroundItsSize()
	{
		PlayerLoop.Reset();
		// A unit piece whose bounds run from -0.5 to 0.5, used for every edge and corner.
		Mesh unit = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) }, triangles = new int[0] };
		var billboard = new GameObject("billboard").AddComponent<Billboard>();
		billboard.meshesTop = billboard.meshesBottom = billboard.meshesLeft = billboard.meshesRight = new[] { unit, unit, unit, unit };
		billboard.meshTopLeft = billboard.meshTopRight = billboard.meshBottomLeft = billboard.meshBottomRight = unit;

		Mesh mesh = billboard.GenerateMesh(false);

		// The assembled frame is 5 by 5, centred 10 units out on z, and has one second UV for each
		// vertex.
		Assert.Equal(new Vector3(0f, 0f, 10f), mesh.bounds.center);
		Assert.Equal(new Vector3(5f, 5f, 0f), mesh.bounds.size);
		Assert.Equal(mesh.vertices.Length, mesh.uv2.Length);
	}

	[Fact]
	public void SlicedMultiMesh_MovesTheEdgesOfAnOffsetPartBySlicesOfTheWhole()
	{
		PlayerLoop.Reset();
		var frame = new GameObject("frame");
		frame.SetActive(false);
		var part = new GameObject("part").AddComponent<MeshFilter>();
		part.transform.SetParent(frame.transform, false);
		part.transform.localPosition = new Vector3(2f, 0f, 0f); // its edges at 1 and 3 of the whole
		part.sharedMesh = new Mesh { vertices = new[] { new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f) }, triangles = new int[0] };
		var sliced = frame.AddComponent<SlicedMultiMesh>();
		sliced.filters = new[] { part };
		// The slices fall at 1.5 and 2.5 of the whole, between the part's two edges.
		sliced.left = 1.5f;
		sliced.right = 2.5f;
		frame.SetActive(true);

		// With offsets of -1 and 1, the left edge moves from 1 to 0 of the whole, which is -2 in
		// the part. The right edge moves from 3 to 4, which is 2 in the part.
		sliced.SetOffsets(0f, 0f, -1f, 1f);
		Assert.True(Vector3.Distance(new Vector3(-2f, 0f, 0f), part.mesh.vertices[0]) < 1e-4f);
		Assert.True(Vector3.Distance(new Vector3(2f, 0f, 0f), part.mesh.vertices[1]) < 1e-4f);
	}

	[Fact]
	public void CountdownLabel_ShowsHoursMinutesAndSecondsAfterItsPrefix()
	{
		PlayerLoop.Reset();
		var timer = new GameObject("timer", typeof(RectTransform)).AddComponent<UIDateTime>();
		timer.time = timer.gameObject.AddComponent<Text>();
		timer.precision = UIDateTimePrecision.Hours;
		timer.SetPrefix("in ");

		// One hour, two minutes and five seconds, at hour precision, give two digits per field
		// after the prefix.
		timer.UpdateTime(new TimeSpan(0, 1, 2, 5));

		Assert.Equal("in 01:02:05", timer.time.text);
	}
}
