using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a scene file would hold, built in code: plain objects, buttons with a box collider laid out on
/// a grid, texts, and overlay panels whose backing collider hides what is behind them from taps.
/// </summary>
static class Build
{
	static Dictionary<Transform, int> slots = new Dictionary<Transform, int>();

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new()
	{
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}

	/// <summary>A button in the parent's next grid cell (4 columns, 1 unit rows), or at x, y when given.</summary>
	public static T Button<T>(string name, Transform parent, float? x = null, float? y = null) where T : MenuButtonScript, new()
	{
		slots.TryGetValue(parent, out int i);
		if (x == null) slots[parent] = i + 1;
		var go = Obj(name, parent, x ?? -6 + 4 * (i % 4), y ?? 3.5f - i / 4, -0.1f);
		go.AddComponent<BoxCollider>().size = new Vector3(3.6f, 0.8f, 0.1f);
		return go.AddComponent<T>();
	}
	public static MenuButtonScript Button(string name, Transform parent, float? x = null, float? y = null) => Button<MenuButtonScript>(name, parent, x, y);

	public static TextMesh Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
	{
		var t = Add<TextMesh>(name, parent, x, y, -0.1f);
		t.text = text;
		return t;
	}

	/// <summary>An inactive overlay, z in front of its parent, with a collider over the whole view.</summary>
	public static Transform Panel(string name, Transform parent, float z = -1)
	{
		var go = Obj(name, parent, 0, 0, z, false);
		go.AddComponent<BoxCollider>().size = new Vector3(40, 24, 0.1f);
		return go.transform;
	}

	/// <summary>For each named field of the target: a button of the field's type, or a text, named after the field.</summary>
	public static void Wire(object target, Transform parent, string fields)
	{
		foreach (string sField in fields.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			FieldInfo f = target.GetType().GetField(sField);
			object v = f.FieldType == typeof(TextMesh) ? Text(sField, parent)
				: typeof(Build).GetMethod("Button", 1, new[] { typeof(string), typeof(Transform), typeof(float?), typeof(float?) })
					.MakeGenericMethod(f.FieldType).Invoke(null, new object[] { sField, parent, null, null });
			f.SetValue(target, v);
		}
	}

	public static SpriteRenderer Sprite(string name, Transform parent, bool active = true)
	{
		var s = Add<SpriteRenderer>(name, parent);
		s.gameObject.SetActive(active);
		return s;
	}

	public static MenuMeterScript Meter(string name, Transform parent, float x = 0, float y = 0)
	{
		var m = Add<MenuMeterScript>(name, parent, x, y);
		m.Fill = Obj("Fill", m.transform).transform;
		return m;
	}

	public static AudioClip Clip(string path) => (AudioClip)Resources.Load(path, typeof(AudioClip));
}
