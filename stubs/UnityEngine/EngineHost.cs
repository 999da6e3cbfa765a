// Not a Unity type: the handle of the host and the tests on this engine stand-in. It holds every live
// object, runs the frame loop (Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnGUI, Invoke,
// coroutines, end-of-frame destruction and level loads) and builds scenes from the host's scene table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public float m_Time;
			public float m_Rate;
			public bool m_Dead;
		}

		sealed class LoadRequest
		{
			public string m_Name;
			public bool m_Additive;
			public AsyncOperation m_Op;
			public int m_Frame;
		}

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<LoadRequest> s_Loads = new List<LoadRequest>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static int s_DeferDepth;
		static int s_Frame;
		static float s_FixedTime;
		static long s_Serial;
		internal static bool s_QuitRequested;
		static bool s_QuitSent;

		public static bool QuitRequested { get { return s_QuitRequested; } }

		// build creates the root objects and components of that scene.
		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
		}

		// As Application.LoadLevel, but at once (Application.LoadLevel waits for the end of the frame).
		public static void LoadScene(string name)
		{
			LoadRequest r = new LoadRequest();
			r.m_Name = name;
			LoadNow(r);
		}

		// One frame of deltaTime unscaled seconds.
		public static void Step(float deltaTime = 1f / 30f)
		{
			s_Frame++;
			// Unity caps deltaTime at Time.maximumDeltaTime, one third of a second by default,
			// which also limits how many FixedUpdate steps a slow frame catches up on. This stub
			// applies no cap, so a long step scales in full and the loop below runs every fixed
			// step that the step covers.
			Time.s_DeltaTime = deltaTime * Time.s_TimeScale;
			Time.s_Time += Time.s_DeltaTime;
			StartPass();
			Time.s_InFixedUpdate = true;
			while (Time.s_FixedDeltaTime > 0f && s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time)
			{
				s_FixedTime += Time.s_FixedDeltaTime;
				UpdatePass("FixedUpdate");
			}
			Time.s_InFixedUpdate = false;
			Collider.Contacts(s_Objects);
			UpdatePass("Update");
			InvokePass();
			CoroutinePass();
			UpdatePass("LateUpdate");
			// Unity calls OnGUI once per GUI event, so at least a Layout and a Repaint call each
			// frame. This stub calls it exactly once per frame, after LateUpdate.
			UpdatePass("OnGUI");
			Input.EndFrame();
			SendQuit();
			for (int i = 0; i < s_PendingDestroy.Count; i++) DestroyNow(s_PendingDestroy[i]);
			s_PendingDestroy.Clear();
			foreach (LoadRequest r in s_Loads.ToArray())
			{
				if (r.m_Op != null && r.m_Frame >= s_Frame) continue;
				s_Loads.Remove(r);
				LoadNow(r);
			}
			Compact();
		}

		// Runs frames until Application.Quit or maxFrames; returns the frames run.
		public static int Run(int maxFrames, float deltaTime = 1f / 30f)
		{
			int n = 0;
			while (n < maxFrames && !s_QuitRequested)
			{
				Step(deltaTime);
				n++;
			}
			SendQuit();
			return n;
		}

		static void SendQuit()
		{
			if (!s_QuitRequested || s_QuitSent) return;
			s_QuitSent = true;
			SendToAll("OnApplicationQuit", false, null);
		}

		// Sends OnApplicationPause(paused) to every live script.
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", true, paused);
		}

		// Destroys every object and clears scenes, coroutines, invokes, loads, time and the quit flag.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Deferred.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_Loads.Clear();
			s_Scenes.Clear();
			Resources.s_Cache.Clear();
			s_DeferDepth = 0;
			s_Frame = 0;
			s_FixedTime = 0f;
			s_QuitRequested = false;
			s_QuitSent = false;
			Time.s_Time = 0f;
			Time.s_DeltaTime = 0f;
			Time.s_TimeScale = 1f;
			Time.s_FixedDeltaTime = 0.02f;
			Time.s_Clock.Restart();
			Application.s_LoadedLevelName = "";
		}

		// Scenes are not written: every null serialized field (public or [SerializeField]) of the components
		// under root gets a blank stand-in: a new child object for a GameObject or component type (with that
		// component), an empty array or list, "" for a string, a new instance of a [Serializable] class.
		public static void FillPlaceholders(GameObject root)
		{
			s_DeferDepth++;
			try
			{
				foreach (GameObject go in Subtree(root, true))
					foreach (Component c in go.m_Components.ToArray())
						if (!(c is Transform)) FillFields(c, go, 0);
			}
			finally
			{
				s_DeferDepth--;
			}
			RunDeferred();
		}

		static void FillFields(object target, GameObject go, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				object value = null;
				if (t == typeof(GameObject))
				{
					GameObject child = new GameObject(f.Name);
					child.m_IsPlaceholder = true;
					child.transform.parent = go.transform;
					value = child;
				}
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
				{
					GameObject child = new GameObject(f.Name);
					child.m_IsPlaceholder = true;
					child.transform.parent = go.transform;
					value = t == typeof(Transform) ? child.transform : child.AddComponent(t);
					if (value is MonoBehaviour && depth < 5) FillFields(value, child, depth + 1);
				}
				else if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (IsSerializableClass(t) && depth < 5 && t.GetConstructor(Type.EmptyTypes) != null)
				{
					value = Activator.CreateInstance(t);
					FillFields(value, go, depth + 1);
				}
				if (value != null) f.SetValue(target, value);
			}
		}

		// A blank stand-in object, as FillPlaceholders gives (for the host's scene table).
		public static GameObject CreatePlaceholder(string name)
		{
			GameObject go = new GameObject(name);
			go.m_IsPlaceholder = true;
			return go;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.ContainsGenericParameters && t != typeof(string);
		}

		// Instance fields saved with an object: public or [SerializeField], not [NonSerialized], not readonly.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out fields)) return fields;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Declared))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral)
							list.Add(f);
				fields = list.ToArray();
				s_Fields[type] = fields;
			}
			return fields;
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			go.m_Serial = ++s_Serial;
			s_Objects.Add(go);
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null)) s_Behaviours.Add(mb);
			return c;
		}

		// Running in the scene: active up to the root, and not part of a loaded prefab.
		internal static bool IsLive(GameObject go)
		{
			if (go.m_Destroyed) return false;
			Transform t = go.transform;
			while (true)
			{
				if (!t.m_GameObject.m_ActiveSelf) return false;
				if (t.m_Parent == null) return !t.m_GameObject.m_IsAsset;
				t = t.m_Parent;
			}
		}

		// go and its descendants, depth first; with includeInactive false only active ones.
		internal static List<GameObject> Subtree(GameObject go, bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			if (includeInactive || go.activeInHierarchy) AddSubtree(go.transform, includeInactive, list);
			return list;
		}

		static void AddSubtree(Transform t, bool includeInactive, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children)
				if (includeInactive || c.m_GameObject.m_ActiveSelf) AddSubtree(c, includeInactive, list);
		}

		internal static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in s_Objects)
			{
				if (go.name != first || !IsLive(go)) continue;
				if (slash < 0 && !name.StartsWith("/")) return go;
				if (go.transform.m_Parent != null) continue;
				if (slash < 0) return go;
				Transform t = go.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in s_Objects)
			{
				if (!IsLive(go)) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		// ---- lifecycle ----

		// Awake once the object is live, then OnEnable when enabled.
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !IsLive(mb.m_GameObject)) return;
			if (s_DeferDepth > 0)
			{
				if (!mb.m_Deferred) { mb.m_Deferred = true; s_Deferred.Add(mb); }
				return;
			}
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake", false, null);
			}
			if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && IsLive(mb.m_GameObject))
			{
				mb.m_OnEnabled = true;
				Call(mb, "OnEnable", false, null);
			}
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.m_OnEnabled) return;
			mb.m_OnEnabled = false;
			Call(mb, "OnDisable", false, null);
		}

		static void RunDeferred()
		{
			while (s_DeferDepth == 0 && s_Deferred.Count > 0)
			{
				MonoBehaviour[] batch = s_Deferred.ToArray();
				s_Deferred.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_Deferred = false;
					Activate(mb);
				}
			}
		}

		// After an active or parent change: wakes or enables what became live, disables what stopped
		// being live (and ends its coroutines).
		internal static void Refresh(GameObject go)
		{
			foreach (GameObject g in Subtree(go, true))
			{
				bool live = IsLive(g);
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (ReferenceEquals(mb, null)) continue;
					if (live) Activate(mb);
					else
					{
						Deactivate(mb);
						StopCoroutines(mb, null);
					}
				}
			}
		}

		static void StartPass()
		{
			for (int i = 0; i < s_Behaviours.Count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started || !mb.m_Awoken || !mb.m_Enabled || mb.m_Destroyed || !IsLive(mb.m_GameObject)) continue;
				mb.m_Started = true;
				IEnumerator routine = Call(mb, "Start", false, null) as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine, null);
			}
		}

		static void UpdatePass(string message)
		{
			int n = s_Behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && IsLive(mb.m_GameObject))
					Call(mb, message, false, null);
			}
		}

		static void SendToAll(string message, bool hasArg, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Awoken && !mb.m_Destroyed && IsLive(mb.m_GameObject))
					Call(mb, message, hasArg, arg);
		}

		// ---- messages ----

		// The method of that name taking no argument or one (public or not, the most derived one).
		static MethodInfo FindMethod(Type type, string name, bool oneArg)
		{
			(Type, string, bool) key = (type, name, oneArg);
			MethodInfo found;
			lock (s_Methods)
			{
				if (s_Methods.TryGetValue(key, out found)) return found;
				for (Type t = type; t != null && found == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Declared))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == (oneArg ? 1 : 0)) { found = m; break; }
				s_Methods[key] = found;
			}
			return found;
		}

		// Calls the method with arg when it takes one, else without; exceptions are logged.
		static object Call(MonoBehaviour mb, string name, bool hasArg, object arg)
		{
			MethodInfo m = hasArg ? FindMethod(mb.GetType(), name, true) : null;
			if (m != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
			MethodInfo m0 = m == null ? FindMethod(mb.GetType(), name, false) : null;
			if (m == null && m0 == null) return null;
			try
			{
				return m != null ? m.Invoke(mb, new object[] { arg }) : m0.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		static bool HasMethod(MonoBehaviour mb, string name)
		{
			return FindMethod(mb.GetType(), name, true) != null || FindMethod(mb.GetType(), name, false) != null;
		}

		internal static object CallMethod(MonoBehaviour mb, string name, object value)
		{
			return Call(mb, name, value != null, value);
		}

		// Calls the method on every script of go; returns how many had it.
		internal static int SendToObject(GameObject go, string name, object value)
		{
			int n = 0;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (ReferenceEquals(mb, null) || mb.m_Destroyed || !HasMethod(mb, name)) continue;
				n++;
				Call(mb, name, true, value);
			}
			return n;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !IsLive(owner.m_GameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		// Runs the routine to its next yield and notes what it waits for.
		static void Advance(Coroutine co)
		{
			co.m_Wait = null;
			co.m_Frame = s_Frame;
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || co.m_Done)
			{
				co.m_Done = true;
				return;
			}
			// Waiting coroutines resume in the order in which they last yielded, as in Unity.
			s_Coroutines.Remove(co);
			s_Coroutines.Add(co);
			object wait = co.m_Routine.Current;
			if (wait is WaitForSeconds) co.m_WaitUntil = Time.s_Time + ((WaitForSeconds)wait).m_Seconds;
			else if (wait is IEnumerator) wait = StartCoroutine(co.m_Owner, (IEnumerator)wait, null);
			co.m_Wait = wait;
		}

		static bool Ready(Coroutine co)
		{
			if (co.m_Frame >= s_Frame) return false;
			object w = co.m_Wait;
			if (w is WaitForSeconds) return Time.s_Time >= co.m_WaitUntil;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void CoroutinePass()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.m_Done && Ready(co)) Advance(co);
		}

		// Ends the coroutines of owner (those started by methodName, or all when it is null).
		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == owner && (methodName == null || co.m_MethodName == methodName))
					co.m_Done = true;
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.m_Owner = owner;
			e.m_Method = method;
			e.m_Time = Time.s_Time + time;
			e.m_Rate = rate;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (e.m_Owner == owner && (method == null || e.m_Method == method)) e.m_Dead = true;
		}

		internal static bool IsInvoking(MonoBehaviour owner)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (!e.m_Dead && e.m_Owner == owner) return true;
			return false;
		}

		static void InvokePass()
		{
			int n = s_Invokes.Count;
			for (int i = 0; i < n; i++)
			{
				InvokeEntry e = s_Invokes[i];
				if (e.m_Dead || Time.s_Time < e.m_Time) continue;
				if (e.m_Owner.m_Destroyed) { e.m_Dead = true; continue; }
				if (e.m_Rate > 0f) e.m_Time += e.m_Rate;
				else e.m_Dead = true;
				if (HasMethod(e.m_Owner, e.m_Method)) Call(e.m_Owner, e.m_Method, false, null);
				else Debug.LogError("Trying to Invoke method: " + e.m_Owner.GetType().Name + "." + e.m_Method + " couldn't be called.");
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if (obj) s_PendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null))
			{
				List<GameObject> all = Subtree(go, true);
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour) Deactivate((MonoBehaviour)c);
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Call((MonoBehaviour)c, "OnDestroy", false, null);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components)
					{
						if (c is MonoBehaviour) Forget((MonoBehaviour)c);
						c.m_Destroyed = true;
					}
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
				return;
			}
			MonoBehaviour mb = obj as MonoBehaviour;
			if (!ReferenceEquals(mb, null))
			{
				Deactivate(mb);
				if (mb.m_Awoken) Call(mb, "OnDestroy", false, null);
				Forget(mb);
			}
			Component comp = obj as Component;
			if (!ReferenceEquals(comp, null)) comp.m_GameObject.m_Components.Remove(comp);
			obj.m_Destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, null);
			CancelInvoke(mb, null);
		}

		static void Compact()
		{
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_Coroutines.RemoveAll(co => co.m_Done);
			s_Invokes.RemoveAll(e => e.m_Dead);
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			LoadRequest r = new LoadRequest();
			r.m_Name = name;
			r.m_Additive = additive;
			r.m_Op = op;
			r.m_Frame = s_Frame;
			s_Loads.Add(r);
		}

		static void LoadNow(LoadRequest r)
		{
			Action build;
			if (!s_Scenes.TryGetValue(r.m_Name, out build))
			{
				Debug.LogError("Level '" + r.m_Name + "' couldn't be loaded because it is not in the scene table.");
				if (r.m_Op != null) r.m_Op.m_IsDone = true;
				return;
			}
			if (!r.m_Additive)
				foreach (GameObject go in s_Objects.ToArray())
					if (go.transform.m_Parent == null && !go.m_IsAsset && !go.m_DontDestroy) DestroyNow(go);
			long mark = s_Serial;
			s_DeferDepth++;
			try
			{
				build();
				foreach (GameObject go in s_Objects.ToArray())
					if (go.m_Serial > mark && go.transform.m_Parent == null && !go.m_IsAsset && !go.m_Destroyed) FillPlaceholders(go);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_DeferDepth--;
			}
			if (!r.m_Additive) Application.s_LoadedLevelName = r.m_Name;
			// Unlike Unity's Application.LoadLevel, no OnLevelWasLoaded message goes to the
			// scripts after a load here. The scripts only get their Awake and OnEnable calls,
			// which were held back while the scene was built.
			RunDeferred();
			if (r.m_Op != null) r.m_Op.m_IsDone = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (ReferenceEquals(src, null) && original is Component) src = ((Component)original).m_GameObject;
			if (ReferenceEquals(src, null))
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			s_DeferDepth++;
			try
			{
				root = CloneTree(src, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = place ? position : src.transform.position;
				root.transform.localRotation = place ? rotation : src.transform.rotation;
				foreach (KeyValuePair<Object, Object> kv in map)
				{
					if (kv.Key is Transform || !(kv.Key is Component)) continue;
					bool script = kv.Key is MonoBehaviour;
					Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
					for (Type t = kv.Key.GetType(); t != stop && t != null; t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(Declared))
							if (!f.IsLiteral && !f.IsInitOnly && (!script || Array.IndexOf(SerializedFields(kv.Key.GetType()), f) >= 0))
								f.SetValue(kv.Value, CopyValue(f.GetValue(kv.Key), map, 0));
					if (kv.Key is Behaviour) ((Behaviour)kv.Value).m_Enabled = ((Behaviour)kv.Key).m_Enabled;
				}
			}
			finally
			{
				s_DeferDepth--;
			}
			RunDeferred();
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_IsPlaceholder = src.m_IsPlaceholder;
			map[src] = go;
			map[src.transform] = go.transform;
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_Components)
				if (!(c is Transform)) map[c] = Attach(go, c.GetType());
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour) Activate((MonoBehaviour)c);
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cc = CloneTree(child.m_GameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		// References into the copied hierarchy point at the copies; arrays, lists and [Serializable]
		// objects are copied; other values are shared.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1 && !t.GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (IsSerializableClass(t) && depth < 7 && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in SerializedFields(t))
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
