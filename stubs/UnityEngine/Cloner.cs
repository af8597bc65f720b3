// Stand-in for the Unity engine: what Object.Instantiate does, cloning a GameObject with its components and children.
// Serialized fields are copied; references to objects inside the cloned hierarchy are pointed at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation, bool placed)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null)
				go = comp.m_gameObject;
			if (go == null)
			{
				Object copy = CloneAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(go, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			clone.name = go.name + "(Clone)";

			Transform t = clone.m_transform;
			if (parent != null)
			{
				t.SetParent(parent, false);
				if (placed || worldSpace)
				{
					t.position = placed ? position : go.m_transform.position;
					t.rotation = placed ? rotation : go.m_transform.rotation;
				}
			}
			else
			{
				t.localPosition = placed ? position : go.m_transform.position;
				t.localRotation = placed ? rotation : go.m_transform.rotation;
			}

			Unbuild(clone);
			Player.SyncTree(clone);
			return comp != null ? map[comp] : clone;
		}

		static void Unbuild(GameObject go)
		{
			go.m_building = false;
			foreach (Transform c in go.m_transform.m_children)
				Unbuild(c.m_gameObject);
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.isStatic = src.isStatic;
			dst.m_active = src.m_active;
			map[src] = dst;
			Transform st = src.m_transform, dt = dst.m_transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			map[st] = dt;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component n = (Component)New(c.GetType());
				n.m_gameObject = dst;
				dst.m_components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.m_children)
			{
				GameObject cc = CloneTree(child.m_gameObject, map, pairs);
				cc.m_transform.m_parent = dt;
				dt.m_children.Add(cc.m_transform);
			}
			return dst;
		}

		/// <summary>A new instance by its parameterless constructor, or a blank one where it has none.</summary>
		internal static object New(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		static Object CloneAsset(Object original)
		{
			MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			// MemberwiseClone carries over every field of the original, non-serialized ones
			// included, and any reference the next step does not copy stays shared. Unity's
			// Instantiate builds the copy from serialized data only, so a field Unity does not
			// serialize starts at its initial value there.
			Object copy = (Object)mc.Invoke(original, null);
			copy.m_instanceId = new Object().m_instanceId;
			copy.m_destroyed = false;
			copy.m_destroyScheduled = false;
			// a script's data (ScriptableObject) gets its own copies of its serialized arrays and lists
			if (original.GetType().Assembly != typeof(Object).Assembly)
				CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>());
			return copy;
		}

		/// <summary>
		/// Copies the fields the engine would serialize: public or [SerializeField], not static, not [NonSerialized].
		/// The engine's own components (this assembly) keep all their fields but the bookkeeping ones.
		/// </summary>
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (!IsSerialized(f))
						continue;
					object v = f.GetValue(src);
					f.SetValue(dst, CopyValue(v, f.FieldType, map, 0));
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly)
				return true;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType)
				return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType)
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					b.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)v;
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object e in a)
					b.Add(CopyValue(e, t.GetGenericArguments()[0], map, depth));
				return b;
			}
			if (t.IsValueType)
				return v;
			// Past depth 7, and for a null value caught above, the field comes out null in this
			// stub. Unity instead fills a null field of a serializable class with a new default
			// instance, and stops nesting at depth 10 with a warning.
			if (depth >= 7 || !IsSerializableType(t))
				return null;
			object copy = New(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(Flags))
					if (!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType))
						f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
			return copy;
		}
	}
}
