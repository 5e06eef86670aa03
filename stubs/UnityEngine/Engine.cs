// Stand-in for the Unity player's runtime: the object registry, script life cycle (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), messages by reflection, coroutines, Invoke,
// delayed Destroy and level loading, driven one frame at a time by Host.Step with simulated time.
// Hooks for other stand-in files: Engine.objects (every live scene GameObject), Engine.LiveComponents<T>()
// (components of active GameObjects, enabled ones where T is a Behaviour), Engine.Call (a message by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static int suspendAwake;

		internal static List<T> LiveComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t && !c.destroyed && (!(c is Behaviour b) || b.enabled)) list.Add(t);
			return list;
		}

		// ---- life cycle ----

		// Brings the scripts of go and its children in line with their active/enabled state:
		// Awake once when first active, OnEnable/OnDisable on changes; deactivation stops coroutines.
		internal static void Refresh(GameObject go)
		{
			if (suspendAwake > 0 || go.destroyed || go.isAsset) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (!mb.awoken && go.activeInHierarchy)
				{
					mb.awoken = true;
					Call(mb, "Awake", null, false);
				}
				bool on = !mb.destroyed && mb.awoken && mb.enabledValue && go.activeInHierarchy;
				if (on && !mb.isOn) { mb.isOn = true; Call(mb, "OnEnable", null, false); }
				else if (!on && mb.isOn) { mb.isOn = false; Call(mb, "OnDisable", null, false); }
				if (!go.activeInHierarchy) StopCoroutines(mb, co => true);
			}
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		static void RunStarts()
		{
			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in LiveBehaviours())
					if (!mb.started && mb.isOn)
					{
						any = mb.started = true;
						Call(mb, "Start", null, true);
					}
				if (!any) return;
			}
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.isOn) list.Add(mb);
			return list;
		}

		static void Pass(string method)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.isOn && mb.started && !mb.destroyed && FindMethod(mb.GetType(), method) != null)
					Call(mb, method, null, true);
		}

		internal static void SendToAll(string method, object arg)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.isOn && !mb.destroyed) Call(mb, method, arg, true);
		}

		// ---- messages by reflection ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] FindMethods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters
						&& !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo[] all = FindMethods(type, name);
			return all.Length > 0 ? all[0] : null;
		}

		// Calls the method by name (any visibility, with the argument when it takes one); false when there is none.
		internal static bool TryCall(MonoBehaviour target, string name, object arg, out object result)
		{
			result = null;
			MethodInfo[] candidates = FindMethods(target.GetType(), name);
			if (candidates.Length == 0) return false;
			MethodInfo m = candidates[0];
			foreach (MethodInfo c in candidates)
			{
				ParameterInfo[] ps = c.GetParameters();
				if (arg != null ? ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg) : ps.Length == 0) { m = c; break; }
			}
			ParameterInfo[] p = m.GetParameters();
			object[] args = p.Length == 0 ? null : new[] { p[0].ParameterType.IsInstanceOfType(arg) ? arg : Default(p[0].ParameterType, arg) };
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		static object Default(Type t, object arg)
		{
			if (arg is IConvertible && (t.IsPrimitive || t.IsEnum))
				try { return t.IsEnum ? Enum.ToObject(t, arg) : Convert.ChangeType(arg, t); } catch (Exception) { }
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		// A message or life cycle call: a returned IEnumerator runs as a coroutine when startCoroutine is set.
		internal static bool Call(MonoBehaviour target, string name, object arg, bool startCoroutine)
		{
			if (!TryCall(target, name, arg, out object result)) return false;
			if (startCoroutine && result is IEnumerator routine && !target.destroyed) StartCoroutine(target, routine, name);
			return true;
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return typeCache[name] = t;
			}
			return null;
		}

		// ---- coroutines ----

		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.steppedFrame = Time.frameCount;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (co.done) return;
			if (!more) { Finish(co); return; }
			object y = co.routine.Current;
			co.waitingFor = y;
			if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds - 1e-4f;
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine waiting in coroutines.ToArray())
				if (waiting.waitingFor == co && !waiting.done && !waiting.owner.destroyed) Advance(waiting);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
		}

		// phase: 0 after Update (null, numbers, WaitForSeconds, finished coroutines), 1 after a fixed step, 2 end of frame.
		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
				object y = co.waitingFor;
				bool due;
				if (y is WaitForFixedUpdate) due = phase == 1;
				else if (y is WaitForEndOfFrame) due = phase == 2;
				else if (y is Coroutine child) due = phase == 0 && child.done && co.steppedFrame != Time.frameCount;
				else if (y is WaitForSeconds) due = phase == 0 && Time.time >= co.resumeAt && co.steppedFrame != Time.frameCount;
				else due = phase == 0 && co.steppedFrame != Time.frameCount;
				if (due) Advance(co);
			}
		}

		// ---- Invoke ----

		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float time, rate; }

		internal static readonly List<Invocation> invokes = new List<Invocation>();

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.time > Time.time + 1e-4f || !invokes.Contains(inv)) continue;
				if (inv.rate > 0f) inv.time = Math.Max(inv.time + inv.rate, Time.time - Time.deltaTime + inv.rate);
				else invokes.Remove(inv);
				if (!Call(inv.owner, inv.method, null, false))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		// ---- Destroy ----

		static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();

		internal static void ScheduleDestroy(Object obj, float time) { pendingDestroy.Add((obj, time)); }

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.isOn && !mb.destroyed) { mb.isOn = false; Call(mb, "OnDisable", null, false); }
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (!c.destroyed) DestroyComponent(c);
				foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
				Transform parent = go.transform.parentValue;
				if (parent != null) parent.children.Remove(go.transform);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable", null, false); }
				if (mb.awoken) Call(mb, "OnDestroy", null, false);
				StopCoroutines(mb, co => true);
				invokes.RemoveAll(i => i.owner == (object)mb);
			}
			c.destroyed = true;
		}

		// ---- levels ----

		internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		internal static int pendingLevel = -1;
		internal static bool quitPending;

		// The player's first scene gets no OnLevelWasLoaded, as in Unity.
		internal static void LoadLevelNow(int index, bool sendLoaded = true)
		{
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentValue == null && !go.keepOnLoad) DestroyNow(go);
			pendingDestroy.RemoveAll(p => !Object.IsAlive(p.obj));
			Application.loadedLevelValue = index;
			Application.loadedLevelNameValue = scenes[index].name;
			Time.levelLoadTime = Time.time;
			suspendAwake++;
			try { scenes[index].build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { suspendAwake--; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentValue == null) Refresh(go);
			if (sendLoaded) SendToAll("OnLevelWasLoaded", index);
		}

		// ---- the frame ----

		internal static void Frame()
		{
			// Unlike Unity, the frame time is not capped by a maximum delta time, so a long frame
			// runs every fixed step it owes.
			float dt = Host.frameTime;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartupValue += dt;
			Time.deltaTimeValue = dt * Time.timeScale;
			Time.timeValue += Time.deltaTimeValue;
			Input.NewFrame();

			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-5f && Time.fixedDeltaTime > 0f)
			{
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				RunStarts();
				Pass("FixedUpdate");
				try { Physics.Simulate(Time.fixedDeltaTime); }
				catch (Exception e) { Debug.LogException(e); }
				ResumeCoroutines(1);
				Time.inFixedStep = false;
			}

			RunStarts();
			Pass("Update");
			try { EngineParts.Frame(Time.deltaTime); }
			catch (Exception e) { Debug.LogException(e); }
			RunInvokes();
			ResumeCoroutines(0);
			RunStarts();
			Pass("LateUpdate");
			try { EngineParts.Render(); }
			catch (Exception e) { Debug.LogException(e); }

			// OnGUI runs once per frame here, whereas Unity calls it for layout, for repaint and
			// again for each input event.
			GUI.BeginPass();
			Pass("OnGUI");
			GUI.EndPass();
			ResumeCoroutines(2);

			foreach (var p in pendingDestroy.ToArray())
				if (p.time <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
			if (quitPending)
			{
				quitPending = false;
				SendToAll("OnApplicationQuit", null);
				PlayerPrefs.Save();
			}
			if (pendingLevel >= 0) LoadLevelNow(pendingLevel);
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			pendingLevel = -1;
			quitPending = false;
			suspendAwake = 0;
		}
	}
}
