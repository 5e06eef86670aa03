// Stand-in for UnityEngine.Object: base of every engine object (names, instance ids, Instantiate with a
// copy of the serialized fields, delayed Destroy, "destroyed == null" comparisons, DontDestroyOnLoad, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int instanceID = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceID; }

		public override int GetHashCode() { return instanceID; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsAlive(Object o) { return (object)o != null && !o.destroyed; }

		public static implicit operator bool(Object o) { return IsAlive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = IsAlive(a), bAlive = IsAlive(b);
			if (!aAlive || !bAlive) return aAlive == bAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			Engine.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>
		/// The flag is ignored; Unity refuses to destroy an asset unless allowDestroyingAssets is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---- Find ----

		// Components (or GameObjects) of active GameObjects in the scene; prefabs and destroyed objects are not found.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			// As in Unity, the array is of the asked type, so (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint)) holds.
			var array = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}


		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				// An asset (material, mesh...): a copy of its fields under a fresh id.
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				foreach (FieldInfo f in InstanceFields(original.GetType()))
					if (f.DeclaringType != typeof(Object)) f.SetValue(copy, CopyValue(f.GetValue(original), new Dictionary<Object, Object>(), 0));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			Engine.suspendAwake++;
			GameObject root;
			try
			{
				root = CopyTree(srcRoot, null, map);
				foreach (var pair in map)
					if (pair.Key is Component c && !(c is Transform))
						CopySerializedFields(c, (Component)pair.Value, map);
				Transform t = root.transform, s = srcRoot.transform;
				t.localScale = s.localScale;
				t.position = position ?? s.position;
				t.rotation = rotation ?? s.rotation;
				root.name = srcRoot.name + "(Clone)";
			}
			finally { Engine.suspendAwake--; }
			Engine.Refresh(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, s = src.transform;
			if (parent != null) t.SetParentRaw(parent);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = go.AddComponentRaw(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabled;
				map[c] = copy;
			}
			foreach (Transform child in s.children.ToArray())
				CopyTree(child.gameObject, t, map);
			return go;
		}

		internal static IEnumerable<FieldInfo> InstanceFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// Fields Unity serializes in scripts: public or [SerializeField], not readonly/[NonSerialized], of a serializable type.
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			// Nested collections such as int[][] or List<int[]> pass here, though Unity's
			// serializer skips them.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || HasDefaultConstructor(t);
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && t.Namespace?.StartsWith("System.") != true;
		}

		static bool HasDefaultConstructor(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		// What a copy takes: the scripts' serialized fields, and all the state of the engine's own parts
		// (the stand-in's colliders, renderers, audio...), but not the object core kept by Object/Component.
		static bool IsCopied(FieldInfo f)
		{
			Type d = f.DeclaringType;
			if (d.Assembly != typeof(Object).Assembly) return IsSerialized(f);
			return d != typeof(Object) && d != typeof(Component) && d != typeof(Behaviour) && d != typeof(MonoBehaviour) && d != typeof(Transform);
		}

		static void CopySerializedFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in InstanceFields(src.GetType()))
				if (IsCopied(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (v is IDictionary dict && HasDefaultConstructor(v.GetType()))
			{
				var copy = (IDictionary)Activator.CreateInstance(v.GetType(), true);
				foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
				return copy;
			}
			if (v is IList list)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (depth > 7) return null;
			if (!HasDefaultConstructor(v.GetType())) return v;
			object obj = Activator.CreateInstance(v.GetType(), true);
			foreach (FieldInfo f in InstanceFields(v.GetType()))
				if (IsCopied(f)) f.SetValue(obj, CopyValue(f.GetValue(v), map, depth + 1));
			return obj;
		}

		// As Unity's serializer leaves them: serialized strings "", arrays and lists empty, [Serializable] classes created.
		internal static void FillSerializedDefaults(object target, int depth)
		{
			foreach (FieldInfo f in InstanceFields(target.GetType()))
			{
				if (!IsSerialized(f) || f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
				else if (!typeof(Object).IsAssignableFrom(t) && !t.IsValueType && depth < 7 && HasDefaultConstructor(t))
				{
					object value = Activator.CreateInstance(t, true);
					FillSerializedDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}
	}
}
