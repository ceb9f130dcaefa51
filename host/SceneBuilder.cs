// The scenes the game asks for, built in code as Unity would load them: a root object per scene
// object with the project's components and the values the jobs use; every other serialized reference
// to a Component or GameObject gets a blank placeholder child of that type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class SceneBuilder
{
	public const string firstScene = "start";
	const int maxDepth = 4;

	static readonly List<GameObject> _roots = new List<GameObject>();
	static readonly List<TweenVisibleBase> _hidden = new List<TweenVisibleBase>();
	static readonly List<TweenVisibleBase> _posed = new List<TweenVisibleBase>();
	static readonly Dictionary<Type, Type> _concrete = new Dictionary<Type, Type>();
	static readonly Assembly _game = typeof(Initializer).Assembly;

	/// <summary>Hands the builder to the engine, so Application.LoadLevel(name) builds that scene.</summary>
	public static void Register()
	{
		Application.sceneBuilder = Build;
	}

	public static void Build(string scene)
	{
		_roots.Clear();
		switch (scene)
		{
			case firstScene: BuildStart(); break;
			case "menu": BuildMenu(); break;
			case "game": BuildGame(); break;
			case levelEditor: BuildLevelEditor(); break;
			default: Debug.LogError("Scene '" + scene + "' couldn't be loaded: it isn't in the build."); return;
		}
		// placeholders first, then wake the scene up root by root, as a loaded scene wakes
		foreach (GameObject root in _roots)
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
				Fill(c, c.gameObject, 0);
		foreach (GameObject root in _roots)
			root.SetActive(true);
		foreach (TweenVisibleBase t in _hidden)
			t.visible = false;
		foreach (TweenVisibleBase t in _posed)
			t.gameObject.SetActive(true);
		_roots.Clear();
		_hidden.Clear();
		_posed.Clear();
	}

	// ---- building blocks ----

	/// <summary>A scene root, inactive until the scene is complete.</summary>
	static GameObject Root(string name, bool ui = false)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (ui)
		{
			Rect(go);
			go.AddComponent<Canvas>();
		}
		_roots.Add(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent.GetComponent<RectTransform>() != null)
			Rect(go);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return (T)Add(Child(parent, name), typeof(T));
	}

	static RectTransform Rect(GameObject go)
	{
		return go.AddComponent<RectTransform>();
	}

	/// <summary>A holder for prefabs: its children are templates that never wake (as assets never do).</summary>
	static GameObject Prefabs(GameObject parent)
	{
		GameObject holder = Child(parent, "prefabs");
		holder.SetActive(false);
		return holder;
	}

	static Button ButtonOn(GameObject parent, string name, UnityAction onClick)
	{
		Button b = Child<Button>(parent, name);
		if (onClick != null)
			b.onClick.AddListener(onClick);
		return b;
	}

	static Text TextOn(GameObject parent, string name, string text)
	{
		Text t = Child<Text>(parent, name);
		t.text = text;
		return t;
	}

	static Component Add(GameObject go, Type type)
	{
		Component existing = go.GetComponent(type);
		if (existing != null)
			return existing;
		// a scrolling list comes with its scroll rect and content, as its prefab has them
		for (Type t = type; t != null; t = t.BaseType)
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(UIList<>) && go.GetComponent<ScrollRect>() == null)
				go.AddComponent<ScrollRect>().content = Rect(Child(go, "content"));
		if (!typeof(Selectable).IsAssignableFrom(type))
			return go.AddComponent(type);
		// a button or toggle draws with the image beside it, as the editor sets it up
		Image image = go.GetComponent<Image>() ?? go.AddComponent<Image>();
		Selectable selectable = (Selectable)go.AddComponent(type);
		selectable.targetGraphic = image;
		return selectable;
	}

	// ---- placeholders ----

	static bool Serialized(FieldInfo f)
	{
		if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
			return false;
		if (f.IsDefined(typeof(HideInInspector), true))
			return false;
		return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
	}

	/// <summary>Gives every null serialized reference of the game's own object a blank placeholder.</summary>
	static void Fill(object owner, GameObject go, int depth)
	{
		for (Type t = owner.GetType(); t != null && t.Assembly == _game; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!Serialized(f))
					continue;
				Type ft = f.FieldType;
				object value = f.GetValue(owner);
				if (ft == typeof(GameObject))
				{
					if (value == null && depth < maxDepth)
						f.SetValue(owner, Child(go, f.Name));
				}
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					if (value == null && depth < maxDepth)
						f.SetValue(owner, Placeholder(ft, f.Name, go, depth));
				}
				else if (ft == typeof(string))
				{
					if (value == null)
						f.SetValue(owner, "");
				}
				else if (ft.IsArray)
				{
					if (value == null)
						f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (value == null)
						f.SetValue(owner, Activator.CreateInstance(ft));
				}
				else if (ft.IsClass && !ft.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
					&& (ft.IsSerializable && ft.Assembly == _game || ft.Assembly == typeof(UnityEngine.Object).Assembly) && depth < maxDepth)
				{
					if (value == null)
					{
						value = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
							? Activator.CreateInstance(ft, true)
							: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft);
						f.SetValue(owner, value);
					}
					Fill(value, go, depth + 1);
				}
			}
		}
	}

	/// <summary>Saved hidden in the scene: it wakes, then shows only when the game shows it.</summary>
	static T Hidden<T>(T t) where T : TweenVisibleBase
	{
		_hidden.Add(t);
		return t;
	}

	/// <summary>Saved hidden by its pose alone (scaled to nothing, still active), so its Start runs with the scene: for a
	/// popup that shows itself there.</summary>
	static T HiddenByPose<T>(T t) where T : TweenVisibleBase
	{
		_posed.Add(Hidden(t));
		return t;
	}

	static Component Placeholder(Type type, string name, GameObject parent, int depth)
	{
		Type concrete = Concrete(type);
		if (concrete == null)
			return null;
		Component c = Add(Child(parent, name), concrete);
		if (c is TweenVisibleBase)
			Hidden((TweenVisibleBase)c);
		Fill(c, c.gameObject, depth + 1);
		return c;
	}

	/// <summary>The type itself, or for an abstract type its nearest concrete subclass.</summary>
	static Type Concrete(Type type)
	{
		if (!type.IsAbstract && !type.IsInterface)
			return type;
		Type found;
		if (_concrete.TryGetValue(type, out found))
			return found;
		found = _game.GetTypes().Concat(type.Assembly.GetTypes())
			.Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && type.IsAssignableFrom(t))
			.OrderBy(t => Distance(t, type)).ThenBy(t => t.Name, StringComparer.Ordinal)
			.FirstOrDefault();
		_concrete[type] = found;
		return found;
	}

	static int Distance(Type t, Type ancestor)
	{
		int d = 0;
		for (; t != null && t != ancestor; t = t.BaseType)
			d++;
		return d;
	}
}
