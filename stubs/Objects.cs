// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// the transform hierarchy and behaviours. Not the engine: a plain host for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string sName;
		internal bool bDestroyed;

		public virtual string name { get { return sName; } set { sName = value; } }

		internal static bool Alive(Object o) => (object)o != null && !o.bDestroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return !Alive(b);
			if ((object)b == null) return !Alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Only the name is returned here, unlike Unity, which follows the name with the object's
		/// type in brackets.
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object o, float t = 0) { Engine.Destroy(o, t); }
		/// <summary>Copies the object with its children and components; fields that point inside the copied tree
		/// point at the copies.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<Object, Object>();
			Engine.iHold++;
			GameObject copy;
			try { copy = Copy(src, null, map); }
			finally { Engine.iHold--; }
			copy.name = src.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map)
				if (pair.Value is MonoBehaviour) Remap(pair.Value, map);
			Engine.Activate(copy);
			return map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.bActive = src.bActive;
			go.transform.CopyFrom(src.transform, parent);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var copy = c.Copy();
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children)
				Copy(child.gameObject, go.transform, map);
			return go;
		}

		static void Remap(object target, Dictionary<Object, Object> map)
		{
			for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(target);
					if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(target, mapped);
					else if (v is Delegate) f.SetValue(target, null);
					else if (v is IList list && f.FieldType.IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(f.FieldType);
						foreach (var item in list) copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
						f.SetValue(target, copy);
					}
				}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool bActive = true;
		internal bool bPrefab;

		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf => bActive;
		public bool activeInHierarchy => bActive && !bDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == bActive) return;
			if (!value) Engine.Deactivate(this);
			bActive = value;
			if (value) Engine.Activate(this);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (var c in components)
				if (c is T t && Alive(c)) return t;
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { go = this };
			components.Add(c);
			if (!bPrefab) c.OnAdded();
			if (activeInHierarchy) Engine.Enable(c);
			return c;
		}

		/// <summary>An active object of the loaded scene by name.</summary>
		public static GameObject Find(string name)
		{
			// Only whole names are compared here, so a name containing '/' is never followed as a
			// hierarchy path, unlike Unity's GameObject.Find, which treats it as one.
			foreach (var go in Engine.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public void SendMessage(string methodName)
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb) Engine.Send(mb, methodName);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() where T : class => go.GetComponent<T>();

		internal virtual Component Copy()
		{
			var c = (Component)MemberwiseClone();
			c.bDestroyed = false;
			return c;
		}
		/// <summary>Called once a component joins a scene object.</summary>
		internal virtual void OnAdded() { }
		/// <summary>The engine's own per-frame work for this component (scaled seconds).</summary>
		internal virtual void Tick(float dt) { }
	}

	public class Behaviour : Component
	{
		bool bEnabled = true;
		public bool enabled
		{
			get { return bEnabled; }
			set
			{
				if (value == bEnabled) return;
				bEnabled = value;
				if (this is MonoBehaviour mb && go.activeInHierarchy)
				{
					if (value) Engine.Enable(mb);
					else Engine.SendDisable(mb);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bAwoken, bOnEnableSent, bStarted;

		internal override Component Copy()
		{
			var c = (MonoBehaviour)base.Copy();
			c.bAwoken = c.bOnEnableSent = c.bStarted = false;
			return c;
		}

		public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Time.time + time)); }

		/// <summary>
		/// The object's active state is not checked here, unlike Unity, which logs an error and
		/// starts no coroutine when the game object is inactive.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			Engine.Step(co);
			return co;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class Transform : Component, IEnumerable
	{
		Vector3 vLocalPosition;
		Quaternion qLocalRotation = Quaternion.identity;
		Vector3 vLocalScale = Vector3.one;
		Transform tParent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return vLocalPosition; } set { vLocalPosition = value; } }
		public Quaternion localRotation { get { return qLocalRotation; } set { qLocalRotation = value; } }
		public Vector3 localScale { get { return vLocalScale; } set { vLocalScale = value; } }

		/// <summary>
		/// Each rotation here is a turn about z only, unlike Unity's full 3D rotations, so any x or
		/// y tilt in a value given to rotation, right or up is dropped.
		/// </summary>
		float LocalAngle => qLocalRotation.zAngle;
		float WorldAngle => (tParent == null ? 0 : tParent.WorldAngle) + LocalAngle;

		public Vector3 position
		{
			get { return tParent == null ? vLocalPosition : tParent.TransformPoint(vLocalPosition); }
			set { vLocalPosition = tParent == null ? value : tParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return Quaternion.Euler(0, 0, WorldAngle); }
			set { qLocalRotation = Quaternion.Euler(0, 0, value.zAngle - (tParent == null ? 0 : tParent.WorldAngle)); }
		}
		public Vector3 lossyScale => tParent == null ? vLocalScale : Vector3.Scale(tParent.lossyScale, vLocalScale);

		public Vector3 right
		{
			get { float a = WorldAngle * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0); }
			set { if (value.x != 0 || value.y != 0) rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
		}
		public Vector3 up
		{
			get { float a = WorldAngle * Mathf.Deg2Rad; return new Vector3(-Mathf.Sin(a), Mathf.Cos(a), 0); }
			set { if (value.x != 0 || value.y != 0) rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = vLocalPosition + Rotate(Vector3.Scale(p, vLocalScale), LocalAngle);
			return tParent == null ? local : tParent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = (tParent == null ? p : tParent.InverseTransformPoint(p)) - vLocalPosition;
			local = Rotate(local, -LocalAngle);
			return new Vector3(Div(local.x, vLocalScale.x), Div(local.y, vLocalScale.y), Div(local.z, vLocalScale.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Rotate(Vector3 v, float degrees)
		{
			if (degrees == 0) return v;
			float a = degrees * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return tParent; }
			set
			{
				Vector3 vPos = position, vScale = lossyScale;
				float fAngle = WorldAngle;
				tParent?.children.Remove(this);
				tParent = value;
				tParent?.children.Add(this);
				position = vPos;
				rotation = Quaternion.Euler(0, 0, fAngle);
				Vector3 vParentScale = tParent == null ? Vector3.one : tParent.lossyScale;
				vLocalScale = new Vector3(Div(vScale.x, vParentScale.x), Div(vScale.y, vParentScale.y), Div(vScale.z, vParentScale.z));
			}
		}
		/// <summary>Parents without moving: the local values stay (how the scene builder and copies attach children).</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (worldPositionStays) { parent = newParent; return; }
			tParent?.children.Remove(this);
			tParent = newParent;
			tParent?.children.Add(this);
		}
		internal void CopyFrom(Transform src, Transform newParent)
		{
			vLocalPosition = src.vLocalPosition;
			qLocalRotation = src.qLocalRotation;
			vLocalScale = src.vLocalScale;
			SetParent(newParent, false);
		}

		public Transform root => tParent == null ? this : tParent.root;

		/// <summary>A descendant by a '/' separated path of names.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part && Alive(c.go));
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
