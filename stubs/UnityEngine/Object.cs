// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): the life-cycle messages by reflection, Instantiate, Destroy at the end of the
// frame and the null test of destroyed objects. Unity itself cannot run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Every live GameObject and MonoBehaviour sits in a static list that Host walks each frame.
	/// Activity changes, AddComponent and Instantiate send Awake, OnEnable and OnDisable through
	/// Refresh and Wake. Destroy queues objects until FlushDestroys kills them at the end of
	/// Host.Frame.
	/// </summary>
	public class Object {
		string objectName;
		internal bool destroyed;
		internal static readonly List<Object> pendingDestroy = new List<Object>();

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!Alive(a) && !Alive(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other && this == other; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object o) {
			if (o) pendingDestroy.Add(o);
		}

		/// <summary>
		/// Destroying a component only marks it dead. It stays in its GameObject's list, where
		/// GetComponent can still return it as an object that tests as null, and a MonoBehaviour
		/// gets no OnDisable or OnDestroy. Unity removes the component and sends both.
		/// </summary>
		internal virtual void Kill() { destroyed = true; }

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Copy(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Refresh();
			return copy;
		}

		public static GameObject Instantiate(GameObject original) {
			GameObject copy = Copy(original);
			copy.Refresh();
			return copy;
		}

		// Copies the hierarchy asleep, then points every reference into the original at the copy.
		static GameObject Copy(GameObject original) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			// Only fields typed as an Object, or as a generic list of Objects, are pointed at the
			// copy. Arrays of Objects keep referring into the original, and any other list or
			// array is shared by both objects, whereas Unity's Instantiate remaps arrays and gives
			// the copy its own collections.
			foreach (Object o in map.Values.Where(v => v is Component && !(v is Transform))) {
				for (Type t = o.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(o);
						if (v is Object r && map.TryGetValue(r, out Object to)) {
							f.SetValue(o, to);
						} else if (v is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0])) {
							var newList = (IList)Activator.CreateInstance(f.FieldType);
							foreach (object e in list) newList.Add(e is Object eo && map.TryGetValue(eo, out Object eto) ? eto : e);
							f.SetValue(o, newList);
						}
					}
				}
			}
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(original.name, original.transform is RectTransform, false);
			go.activeSelf = original.activeSelf;
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			go.transform.Attach(parent);
			foreach (Component c in original.components.Skip(1)) {
				var clone = (Component)c.MemberwiseClone();
				clone.ResetCopy(go);
				map[c] = clone;
				go.AddExisting(clone);
			}
			foreach (Transform child in original.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		internal static void FlushDestroys() {
			while (pendingDestroy.Count > 0) {
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) o.Kill();
			}
		}
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activated;
		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform)), true) {
			foreach (Type t in types) {
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}

		internal GameObject(string name, bool rect, bool wake) {
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			transform.ResetCopy(this);
			components.Add(transform);
			all.Add(this);
			if (wake) Refresh();
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
			Refresh();
		}

		// Sends Awake/OnEnable or OnDisable to the subtree whose activity in the hierarchy changed.
		internal void Refresh() {
			bool now = activeInHierarchy;
			if (now != activated) {
				activated = now;
				foreach (Component c in components.ToArray()) {
					if (c is MonoBehaviour m && activated == now) {
						if (now) m.Wake(); else m.Sleep();
					}
				}
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
		}

		public T GetComponent<T>() where T : class {
			foreach (Component c in components) {
				if (c is T found) return found;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.ResetCopy(this);
			AddExisting(c);
			if (activated && c is MonoBehaviour m) m.Wake();
			return c;
		}

		internal void AddExisting(Component c) {
			components.Add(c);
			if (c is MonoBehaviour m) MonoBehaviour.all.Add(m);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		/// <summary>
		/// A message that no component defines is skipped without a word, where Unity's default
		/// SendMessage logs an error for a missing receiver.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour m) m.Call(methodName, value);
			}
		}

		internal override void Kill() {
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
			foreach (Component c in components) {
				if (c is MonoBehaviour m) {
					if (activated) m.Sleep();
					if (m.awoken) m.Call("OnDestroy", null);
					MonoBehaviour.all.Remove(m);
				}
				c.destroyed = true;
			}
			activated = false;
			destroyed = true;
			transform.Attach(null);
			all.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal virtual void ResetCopy(GameObject owner) {
			gameObject = owner;
			destroyed = false;
		}

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour m && gameObject.activated && m.awoken) {
					if (value) m.Wake(); else m.Disable();
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, started, onEnabled;

		internal override void ResetCopy(GameObject owner) {
			base.ResetCopy(owner);
			awoken = started = onEnabled = false;
		}

		internal bool Runs { get { return !destroyed && enabled && gameObject.activated; } }

		internal void Wake() {
			if (!awoken) {
				awoken = true;
				Call("Awake", null);
			}
			if (enabled && !onEnabled && gameObject.activated) {
				onEnabled = true;
				Call("OnEnable", null);
			}
		}

		internal void Disable() {
			if (!onEnabled) return;
			onEnabled = false;
			Call("OnDisable", null);
		}

		internal void Sleep() {
			Disable();
			StopAllCoroutines();
		}

		// Calls a message by name, with or without its one argument; as in Unity an exception is
		// logged and the caller goes on.
		internal void Call(string message, object arg) {
			Type type = GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo mi)) {
				for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
				}
				methods[(type, message)] = mi;
			}
			if (mi == null) return;
			try {
				// A Start written as an IEnumerator is invoked but the iterator it returns is
				// dropped, so its body never runs; Unity starts such a Start as a coroutine.
				mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activated) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			Coroutine.running.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine co in Coroutine.running) {
				if (co.owner == this && co.routine == routine) co.done = true;
			}
		}

		public void StopCoroutine(Coroutine co) {
			if (co != null) co.done = true;
		}

		public void StopAllCoroutines() {
			foreach (Coroutine co in Coroutine.running) {
				if (co.owner == this) co.done = true;
			}
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : YieldInstruction {
		internal readonly float seconds;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction {
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		object wait;
		int frame;
		float until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal void Step() {
			try {
				if (!routine.MoveNext()) {
					done = true;
					return;
				}
			} catch (Exception e) {
				Debug.LogError(e);
				done = true;
				return;
			}
			wait = routine.Current;
			frame = Time.frameCount;
			if (wait is WaitForSeconds w) until = Time.time + w.seconds;
			if (wait is WaitForSecondsRealtime r) until = Time.unscaledTime + r.seconds;
			if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
		}

		bool Ready(bool endOfFrame) {
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is WaitForSecondsRealtime) return Time.unscaledTime >= until;
			if (wait is Coroutine co) return co.done;
			return true;
		}

		internal static void StepAll(bool endOfFrame) {
			foreach (Coroutine co in running.ToArray()) {
				if (!co.done && co.Ready(endOfFrame)) co.Step();
			}
			running.RemoveAll(co => co.done);
		}
	}
}
