// Stand-in for the engine's core object model: Object, GameObject, components, Transform, messages, coroutines and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	// Yielded by a coroutine: the rest runs at a later step of the loop.
	public sealed class WaitForEndOfFrame { }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
	}

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;

		public string name
		{
			get => this is Component c ? c.gameObject.name : objName ?? "";
			set { if (this is Component c) c.gameObject.name = value; else objName = value; }
		}

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		// Clone of an object that is neither a GameObject nor a component (an asset).
		protected internal virtual Object CloneAsset() => (Object)MemberwiseClone();

		public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Clone(original, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineLoop.Clone(original, true, position, rotation);

		// Acts at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj)
				EngineLoop.doomed.Add(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> r = new List<T>();
			foreach (GameObject go in EngineLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (go is T g)
					r.Add(g);
				foreach (Component c in go.comps)
					if (c is T t)
						r.Add(t);
			}
			return r.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal Transform tr;
		[NonSerialized] internal bool active = true;
		/// <summary>
		/// The setter accepts any string, where Unity throws for a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			tr.go = this;
			comps.Add(tr);
			EngineLoop.objects.Add(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform => tr;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && ((object)tr.parentT == null || tr.parentT.go.activeInHierarchy);
		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (active == value || destroyed)
				return;
			bool was = activeInHierarchy;
			active = value;
			EngineLoop.Transition(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(tr is RectTransform))
					ReplaceTransform();
				return tr;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb)
			{
				EngineLoop.behaviours.Add(mb);
				EngineLoop.Wake(mb);
			}
			return c;
		}

		void ReplaceTransform()
		{
			Transform old = tr;
			RectTransform rt = new RectTransform { go = this, parentT = old.parentT, children = old.children, lp = old.lp, lr = old.lr, ls = old.ls };
			if ((object)old.parentT != null)
				old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			foreach (Transform c in rt.children)
				c.parentT = rt;
			comps[0] = tr = rt;
			old.destroyed = true;
		}

		public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T GetComponent<T>()
		{
			foreach (Component c in comps)
				if (c is T t)
					return t;
			return default;
		}
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			Collect(r, includeInactive, false);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			Collect(r, includeInactive, true);
			return r.FirstOrDefault();
		}
		void Collect<T>(List<T> r, bool inactive, bool first)
		{
			if (!inactive && !activeInHierarchy)
				return;
			r.AddRange(comps.OfType<T>());
			foreach (Transform t in tr.children)
			{
				if (first && r.Count > 0)
					return;
				t.go.Collect(r, inactive, first);
			}
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		// Calls the method on every MonoBehaviour of the object, enabled or not; nothing reaches an inactive object.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			if (activeInHierarchy)
				foreach (Component c in comps.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed)
						any |= EngineLoop.Call(mb, methodName, value != null, value, out _);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.tr;
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string tag) => go.tag == tag;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour mb)
					EngineLoop.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && !destroyed && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, onEnabled, started;

		public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Pending { mb = this, method = methodName, at = Time.now + time });
		public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.mb, this));

		public Coroutine StartCoroutine(string methodName)
		{
			if (!EngineLoop.Call(this, methodName, false, null, out object r))
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return r is IEnumerator e ? StartCoroutine(e) : null;
		}

		// Steps the routine once now, then once a frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine, frame = Time.frameCount };
			EngineLoop.routines.Add(c);
			EngineLoop.Advance(c);
			return c;
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		/// <summary>
		/// No OnTransformParentChanged or OnTransformChildrenChanged messages are sent here, unlike
		/// Unity.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT))
				return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				ls = p == null ? ws : Div(ws, p.lossyScale);
			}
			EngineLoop.Transition(go, was);
		}

		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		// A name or a path of names separated by '/'.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) == null)
					return null;
			return t;
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetSiblingIndex(int index)
		{
			// A root object keeps no sibling order in this stub, while Unity reorders roots among
			// the scene's root objects.
			if (parentT == null)
				return;
			parentT.children.Remove(this);
			parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
		}

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position
		{
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (q - lp), ls);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
	}

	// Host-facing player loop; the host runs one frame per Step.
	public static class EngineLoop
	{
		internal class Pending
		{
			public MonoBehaviour mb;
			public string method;
			public double at;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		static Dictionary<(Type, string, bool), (MethodInfo, Type)> methods = new Dictionary<(Type, string, bool), (MethodInfo, Type)>();
		static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			Time.real += deltaTime;
			Time.frameCount++;
			Input.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			Run("Update");
			// Physics is stepped once per frame with the frame's delta, after Update. Unity steps
			// it on a fixed timestep before Update.
			Physics2D.Simulate(deltaTime);
			double now = Time.now + 1e-6;
			List<Pending> due = invokes.Where(i => i.at <= now).OrderBy(i => i.at).ToList();
			invokes.RemoveAll(i => i.at <= now);
			foreach (Pending p in due)
				if (!p.mb.destroyed && !Call(p.mb, p.method, false, null, out _))
					Debug.LogError("Trying to Invoke method: " + p.mb.GetType().Name + "." + p.method + " couldn't be called.");
			// Whatever a routine yields is ignored, a wait or another coroutine included: each
			// live routine simply moves on once a frame, here between Update and LateUpdate. In
			// Unity the yielded instruction decides when it resumes.
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
					routines.Remove(c);
				else if (c.frame != Time.frameCount)
					Advance(c);
			}
			Run("LateUpdate");
			while (doomed.Count > 0)
			{
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list)
					Kill(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(g => g.destroyed);
			invokes.RemoveAll(i => i.mb.destroyed);
			Input.EndFrame();
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled)
					Call(mb, message);
		}

		// Destroys every object at once and clears the engine's state, for a fresh scene.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.comps)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			doomed.Clear();
			invokes.Clear();
			routines.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.systemLanguage = SystemLanguage.English;
			PlayerPrefs.Reset();
			Physics2D.Reset();
		}

		public static void SendApplicationPause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
			Broadcast("OnApplicationFocus", !paused);
			if (paused)
				PlayerPrefs.SaveIfDirty();
		}

		public static void SendApplicationQuit()
		{
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.SaveIfDirty();
		}

		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy)
					Call(mb, message, arg != null, arg, out _);
		}

		static (MethodInfo m, Type arg) Find(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out var h))
				return h;
			MethodInfo m = null;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters).ToArray();
				m = found.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? found.FirstOrDefault();
			}
			return methods[(type, name, hasArg)] = (m, m?.GetParameters().FirstOrDefault()?.ParameterType);
		}

		internal static bool Call(MonoBehaviour mb, string name) => Call(mb, name, false, null, out _);
		// Calls a message by name (most derived declaration); exceptions are logged as the engine does.
		internal static bool Call(MonoBehaviour mb, string name, bool hasArg, object arg, out object result)
		{
			result = null;
			var (m, pt) = Find(mb.GetType(), name, hasArg);
			if (m == null)
				return false;
			try
			{
				result = m.Invoke(mb, pt == null ? null : new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError(name + ": " + e.Message);
			}
			return true;
		}

		internal static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
				routines.Remove(c);
		}

		internal static void Transition(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now && !was)
				Activate(go);
			else if (was && !now)
				Deactivate(go);
		}

		// Awake (once) then OnEnable for each behaviour, parents before children.
		static void Activate(GameObject go)
		{
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour mb)
					Wake(mb);
			foreach (Transform t in go.tr.children.ToArray())
				if (t.go.activeInHierarchy)
					Activate(t.go);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.go.activeInHierarchy)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
			{
				mb.onEnabled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour mb)
					Disable(mb);
			foreach (Transform t in go.tr.children.ToArray())
				if (t.go.active)
					Deactivate(t.go);
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.onEnabled)
			{
				mb.onEnabled = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.enabled)
				Wake(mb);
			else
				Disable(mb);
		}

		static void Kill(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				go.tr.parentT?.children.Remove(go.tr);
				KillTree(go);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
		}

		static void KillTree(GameObject go)
		{
			foreach (Component c in go.comps.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken)
					Call(mb, "OnDestroy");
				c.destroyed = true;
			}
			foreach (Transform t in go.tr.children.ToArray())
				KillTree(t.go);
			go.destroyed = true;
		}

		// Instantiate: clones the whole GameObject hierarchy of a GameObject or component, else CloneAsset.
		internal static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				Object a = original.CloneAsset();
				a.destroyed = false;
				a.name = original.name + "(Clone)";
				return a;
			}
			GameObject src = original as GameObject ?? ((Component)original).go;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneObject(src, map, null);
			foreach (KeyValuePair<object, object> kv in map)
				if (kv.Key is Component sc)
					foreach (FieldInfo f in Fields(sc.GetType()))
						f.SetValue(kv.Value, Remap(f.GetValue(sc), map));
			root.name = src.name + "(Clone)";
			Transform t = root.tr;
			t.lp = src.tr.position;
			t.lr = src.tr.rotation;
			if (place)
			{
				t.position = pos;
				t.rotation = rot;
			}
			if (root.activeInHierarchy)
				Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneObject(GameObject src, Dictionary<object, object> map, Transform parent)
		{
			GameObject go = src.tr is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.active = src.active;
			map[src] = go;
			map[src.tr] = go.tr;
			if (parent != null)
			{
				go.tr.parentT = parent;
				parent.children.Add(go.tr);
			}
			foreach (Component c in src.comps.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.comps.Add(n);
				if (n is MonoBehaviour mb)
					behaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform ch in src.tr.children)
				CloneObject(ch.go, map, go.tr);
			return go;
		}

		// Every instance field up the type chain except [NonSerialized] ones.
		static FieldInfo[] Fields(Type type)
		{
			if (fields.TryGetValue(type, out FieldInfo[] r))
				return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)));
			return fields[type] = list.ToArray();
		}

		// References into the cloned hierarchy point at the clones; arrays and lists are copied.
		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object)
				return map.TryGetValue(v, out object m) ? m : v;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < n.Length; i++)
						n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l)
					n.Add(Remap(e, map));
				return n;
			}
			return v;
		}
	}
}
