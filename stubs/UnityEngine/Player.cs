// Stand-in for the Unity player itself (stub-only API, used by host/ and tests): runs frames of the
// player loop, sends the engine messages, keeps coroutines, Invokes, end-of-frame destroys and input
// (keys, a finger pressing, moving and lifting), pauses and quits the application, and finds, clicks
// and shows the objects on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Runs the imitation player loop from static lists of objects, behaviours, coroutines,
	/// invokes, hooks, polls, keys and the destroy queue; Reset clears those lists and reloads
	/// settings, prefs and scenes. Frame does nothing while paused. Otherwise it advances time,
	/// makes the keys pressed since the last frame this frame's keys, then runs polls, drag,
	/// Starts, Updates, hooks, coroutines, due Invokes and queued destroys, in that order. Run
	/// repeats Frame over a span of time. Messages are found by reflection, cached by type, name
	/// and argument count, and their exceptions are logged instead of thrown. Find, Click and Show
	/// walk active hierarchies by name or slash path, with #N marking siblings that share a name.
	/// </summary>
	public static class Player
	{
		sealed class Invocation
		{
			public MonoBehaviour target;
			public MethodInfo method;
			public float due;
		}

		sealed class UpdateHook : IDisposable
		{
			public Action tick;
			public int addedFrame;
			public bool removed;

			public void Dispose() {
				removed = true;
			}
		}

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<UpdateHook> hooks = new List<UpdateHook>();
		static readonly List<Func<bool>> polls = new List<Func<bool>>();
		static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();

		static GameObject pressed;
		static GameObject pointed;
		static bool paused;

		public static event Action OnReset;

		public static IReadOnlyList<GameObject> Roots { get { return roots; } }

		// What Input.mousePosition reports.
		public static Vector3 MousePosition { get; set; }

		public static void Reset() {
			foreach (GameObject root in roots.ToArray())
				MarkDestroyed(root);
			roots.Clear();
			behaviours.Clear();
			pendingStarts.Clear();
			coroutines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			hooks.Clear();
			polls.Clear();
			nextKeys.Clear();
			frameKeys.Clear();
			MousePosition = Vector3.zero;
			pressed = pointed = null;
			paused = false;
			Time.Reset();
			Settings.Load();
			PlayerPrefs.Reload();
			Application.OpenedURLs.Clear();
			Application.quitRequested = false;
			SceneManager.Forget();
			if (OnReset != null)
				OnReset();
		}

		public static void Frame() {
			if (paused)
				return;
			Time.Advance();
			frameKeys.Clear();
			frameKeys.UnionWith(nextKeys);
			nextKeys.Clear();

			RunPolls();
			if (pressed != null)
				SendMouse(pressed, "OnMouseDrag");
			RunStarts();
			// Unity's loop also sends FixedUpdate and LateUpdate messages, which this loop never
			// sends; only Start and Update reach behaviours each frame.
			RunUpdates();
			RunHooks();
			RunCoroutines();
			RunInvocations();
			RunDestroys();
			frameKeys.Clear();
		}

		// While the application is paused no frames run: the time passes on the real-time clock only.
		public static void Run(float seconds) {
			if (paused) {
				Time.Pass(seconds);
				return;
			}
			int frames = (int)Math.Ceiling(seconds / Time.Step - 1e-4);
			for (int i = 0; i < frames; i++)
				Frame();
		}

		public static void PressKey(KeyCode key) {
			nextKeys.Add(key);
		}

		internal static bool IsKeyInFrame(KeyCode key) {
			return frameKeys.Contains(key);
		}

		// ---- objects on screen ----------------------------------------------------------------

		public static GameObject Find(string nameOrPath) {
			return FindWhere(nameOrPath, go => true);
		}

		public static bool Click(string nameOrPath) {
			GameObject go = FindWhere(nameOrPath, g => {
				Button b = g.GetComponent<Button>();
				return b != null && b.enabled && b.interactable;
			});
			if (go == null)
				return false;
			Button button = go.GetComponent<Button>();
			Guard(() => button.onClick.Invoke());
			return true;
		}

		public static string Show() {
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in roots.ToArray())
				ShowTree(root, root.name, sb);
			return sb.ToString();
		}

		static void ShowTree(GameObject go, string path, StringBuilder sb) {
			if (!go.activeInHierarchy)
				return;
			Text text = go.GetComponent<Text>();
			Button button = go.GetComponent<Button>();
			bool hasText = text != null && text.enabled && !string.IsNullOrEmpty(text.text);
			bool hasButton = button != null && button.enabled;
			if (hasButton && hasText)
				sb.Append(path).Append(" [button]: ").Append(OneLine(text.text)).Append('\n');
			else if (hasButton)
				sb.Append(path).Append(" [button]").Append('\n');
			else if (hasText)
				sb.Append(path).Append(": ").Append(OneLine(text.text)).Append('\n');
			foreach (Component c in go.components) {
				if (c is MonoBehaviour b && b.enabled && FindMessage(b.GetType(), "OnMouseDown", 0) != null) {
					sb.Append(path).Append(" [touch]\n");
					break;
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				ShowTree(child.gameObject, path + "/" + PathName(child), sb);
		}

		// An object's step in a path: its name, with #N (N from 1) where siblings share the name.
		static string PathName(Transform t) {
			if (t.parent == null)
				return t.name;
			int index = 0, count = 0;
			foreach (Transform sibling in t.parent.children) {
				if (sibling.name != t.name)
					continue;
				count++;
				if (sibling == t)
					index = count;
			}
			return count > 1 ? t.name + "#" + index : t.name;
		}

		static string OneLine(string text) {
			return text.Replace("\r", "").Replace("\n", "\\n");
		}

		static GameObject FindWhere(string nameOrPath, Func<GameObject, bool> accept) {
			if (nameOrPath.Contains("/")) {
				string[] parts = nameOrPath.Split('/');
				foreach (GameObject root in roots) {
					GameObject found = MatchPath(root, parts, 0, accept);
					if (found != null)
						return found;
				}
				return null;
			}
			foreach (GameObject root in roots) {
				GameObject found = MatchName(root, nameOrPath, accept);
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject MatchPath(GameObject go, string[] parts, int index, Func<GameObject, bool> accept) {
			if (!go.activeInHierarchy || (go.name != parts[index] && PathName(go.transform) != parts[index]))
				return null;
			if (index == parts.Length - 1)
				return accept(go) ? go : null;
			foreach (Transform child in go.transform.children) {
				GameObject found = MatchPath(child.gameObject, parts, index + 1, accept);
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject MatchName(GameObject go, string name, Func<GameObject, bool> accept) {
			if (!go.activeInHierarchy)
				return null;
			if ((go.name == name || PathName(go.transform) == name) && accept(go))
				return go;
			foreach (Transform child in go.transform.children) {
				GameObject found = MatchName(child.gameObject, name, accept);
				if (found != null)
					return found;
			}
			return null;
		}

		// The application goes to the background (true) or comes back: OnApplicationPause(pause) to
		// the behaviours of active objects. While paused, no frames run.
		public static void SendApplicationPause(bool pause) {
			paused = pause;
			Broadcast("OnApplicationPause", pause);
		}

		// The application quits: OnApplicationQuit to the behaviours of active objects.
		public static void SendApplicationQuit() {
			Broadcast("OnApplicationQuit");
		}

		static void Broadcast(string message, params object[] args) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy)
					Send(b, message, args);
			}
		}

		// A finger goes down on the object: it is over it, OnMouseDown and pointer-down go to it,
		// and each frame sends it OnMouseDrag until Release.
		public static void Press(GameObject go) {
			Over(go);
			pressed = go;
			// In Unity, OnMouseDown reaches only an object whose collider is under the pointer;
			// here it goes to the given object whether or not it has a collider.
			SendMouse(go, "OnMouseDown");
			SendPointer(go, EventTriggerType.PointerDown);
		}

		// The finger moves onto the object (null: off all): pointer-exit to the one it was over,
		// pointer-enter to this one.
		public static void Over(GameObject go) {
			if (pointed != null)
				SendPointer(pointed, EventTriggerType.PointerExit);
			pointed = go;
			if (go != null)
				SendPointer(go, EventTriggerType.PointerEnter);
		}

		// The finger lifts: OnMouseUp and pointer-up to the pressed object, then pointer-exit to the
		// one it was over, as a touch ends.
		public static void Release() {
			if (pressed != null) {
				SendMouse(pressed, "OnMouseUp");
				SendPointer(pressed, EventTriggerType.PointerUp);
			}
			pressed = null;
			Over(null);
		}

		// A pointer event to the enabled UI handlers of an active object: its EventTrigger entries of
		// that type, IPointerDownHandler and IPointerUpHandler.
		static void SendPointer(GameObject go, EventTriggerType type) {
			if (!go.activeInHierarchy)
				return;
			PointerEventData data = new PointerEventData();
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour b) || b.destroyed || !b.enabled)
					continue;
				if (c is EventTrigger trigger) {
					foreach (EventTrigger.Entry entry in trigger.triggers.ToArray()) {
						if (entry.eventID == type)
							Guard(() => entry.callback.Invoke(data));
					}
				}
				if (c is IPointerDownHandler down && type == EventTriggerType.PointerDown)
					Guard(() => down.OnPointerDown(data));
				if (c is IPointerUpHandler up && type == EventTriggerType.PointerUp)
					Guard(() => up.OnPointerUp(data));
			}
		}

		// Sends a mouse message (OnMouseDown, OnMouseDrag, OnMouseUp) to an object's enabled behaviours.
		public static void SendMouse(GameObject go, string message) {
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed && b.enabled)
					Send(b, message);
			}
		}

		// ---- hierarchy bookkeeping ------------------------------------------------------------

		internal static void AddRoot(GameObject go) {
			roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) {
			roots.Remove(go);
		}

		internal static void Register(MonoBehaviour b) {
			behaviours.Add(b);
			pendingStarts.Add(b);
		}

		// Brings a behaviour's messages in line with its state: Awake when its object is first
		// active, OnEnable/OnDisable when it becomes (in)active and enabled.
		internal static void RefreshBehaviour(MonoBehaviour b) {
			if (b.destroyed)
				return;
			GameObject go = b.gameObject;
			if (!b.awoken && go.activeInHierarchy && !b.dying) {
				b.awoken = true;
				Send(b, "Awake");
			}
			bool want = b.awoken && !b.dying && !b.destroyed && b.enabled && go.activeInHierarchy;
			if (want && !b.enableSent) {
				b.enableSent = true;
				Send(b, "OnEnable");
			}
			else if (!want && b.enableSent) {
				b.enableSent = false;
				Send(b, "OnDisable");
			}
			if (!go.activeInHierarchy || b.dying)
				StopCoroutines(b);
		}

		internal static void RefreshTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b)
					RefreshBehaviour(b);
			}
			foreach (Transform child in go.transform.children.ToArray())
				RefreshTree(child.gameObject);
		}

		internal static void QueueDestroy(Object obj) {
			if (!destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		// The game destroys only whole GameObjects.
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed)
				return;
			GameObject go = (GameObject)obj;
			List<MonoBehaviour> dying = new List<MonoBehaviour>();
			CollectBehaviours(go, dying);
			foreach (MonoBehaviour b in dying) {
				b.dying = true;
				RefreshBehaviour(b);
			}
			foreach (MonoBehaviour b in dying) {
				if (b.awoken && !b.destroyed)
					Send(b, "OnDestroy");
			}
			go.transform.Detach();
			MarkDestroyed(go);
		}

		static void CollectBehaviours(GameObject go, List<MonoBehaviour> into) {
			foreach (Component c in go.components) {
				if (c is MonoBehaviour b)
					into.Add(b);
			}
			foreach (Transform child in go.transform.children)
				CollectBehaviours(child.gameObject, into);
		}

		// Marks a hierarchy destroyed without callbacks, and tells those waiting for its end.
		static void MarkDestroyed(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray())
				MarkDestroyed(child.gameObject);
			foreach (Component c in go.components)
				c.destroyed = true;
			go.destroyed = true;
			foreach (Action listener in go.destroyListeners.ToArray())
				Guard(listener);
			go.destroyListeners.Clear();
		}

		// ---- coroutines, invokes, per-frame hooks ---------------------------------------------

		internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner, bool deferFirst) {
			Coroutine c = new Coroutine(routine, owner);
			coroutines.Add(c);
			if (deferFirst)
				c.lastStepFrame = Time.frameCount;
			else
				c.Step();
			return c;
		}

		internal static void StopCoroutine(Coroutine c) {
			c.done = true;
			coroutines.Remove(c);
		}

		internal static void ForgetCoroutine(Coroutine c) {
			coroutines.Remove(c);
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (ReferenceEquals(c.owner, owner))
					StopCoroutine(c);
			}
		}

		internal static void Invoke(MonoBehaviour target, string methodName, float delay) {
			MethodInfo method = null;
			for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
				method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method == null) {
				Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			invocations.Add(new Invocation { target = target, method = method, due = Time.time + delay });
		}

		// Runs tick once a frame, from the frame after this one, until the result is disposed.
		internal static IDisposable AddUpdate(Action tick) {
			UpdateHook hook = new UpdateHook { tick = tick, addedFrame = Time.frameCount };
			hooks.Add(hook);
			return hook;
		}

		// Polls at the start of each frame until it returns true (web requests, scene loads).
		internal static void AddPoll(Func<bool> poll) {
			polls.Add(poll);
		}

		internal static void Guard(Action action) {
			try {
				action();
			}
			catch (Exception e) {
				Debug.LogException(e);
			}
		}

		// ---- the frame's stages -------------------------------------------------------------

		static void RunPolls() {
			foreach (Func<bool> poll in polls.ToArray()) {
				bool finished = true;
				Guard(() => finished = poll());
				if (finished)
					polls.Remove(poll);
			}
		}

		static void RunStarts() {
			foreach (MonoBehaviour b in pendingStarts.ToArray()) {
				if (b.destroyed) {
					pendingStarts.Remove(b);
					continue;
				}
				if (b.started || !b.awoken || !b.enabled || !b.gameObject.activeInHierarchy)
					continue;
				b.started = true;
				pendingStarts.Remove(b);
				object result = Send(b, "Start");
				if (result is IEnumerator routine && b.gameObject.activeInHierarchy)
					StartCoroutine(routine, b, false);
			}
		}

		static void RunUpdates() {
			behaviours.RemoveAll(b => b.destroyed);
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
					Send(b, "Update");
			}
		}

		static void RunHooks() {
			int frame = Time.frameCount;
			foreach (UpdateHook hook in hooks.ToArray()) {
				if (!hook.removed && hook.addedFrame < frame)
					Guard(hook.tick);
			}
			hooks.RemoveAll(h => h.removed);
		}

		static void RunCoroutines() {
			int frame = Time.frameCount;
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.lastStepFrame == frame)
					continue;
				if (c.owner != null && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)) {
					StopCoroutine(c);
					continue;
				}
				if (c.IsReady())
					c.Step();
			}
		}

		static void RunInvocations() {
			foreach (Invocation call in invocations.ToArray()) {
				if (call.target.destroyed) {
					invocations.Remove(call);
					continue;
				}
				if (!Time.Reached(call.due))
					continue;
				invocations.Remove(call);
				Send(call.target, call.method);
			}
		}

		static void RunDestroys() {
			while (destroyQueue.Count > 0) {
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
		}

		// ---- messages ---------------------------------------------------------------------------

		// Calls a message method declared by the behaviour's class (private ones too); returns its result.
		internal static object Send(MonoBehaviour b, string message, params object[] args) {
			MethodInfo method = FindMessage(b.GetType(), message, args.Length);
			if (method == null)
				return null;
			return Send(b, method, args);
		}

		static MethodInfo FindMessage(Type type, string message, int argCount) {
			var key = (type, message, argCount);
			if (!messageCache.TryGetValue(key, out MethodInfo method)) {
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == message && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) {
							method = m;
							break;
						}
					}
				}
				messageCache[key] = method;
			}
			return method;
		}

		static object Send(MonoBehaviour b, MethodInfo method, params object[] args) {
			try {
				return method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e) {
				Debug.LogException(e);
				return null;
			}
		}
	}
}
