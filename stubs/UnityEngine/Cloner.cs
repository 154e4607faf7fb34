// Stand-in for Unity's object copy (Object.Instantiate): copies a GameObject hierarchy with its
// components. As Unity's serializer does, it copies the serialized fields (public or [SerializeField];
// all fields of the engine's own components), points references into the copied hierarchy at the
// copies, and gives UnityEvents no runtime listeners; other fields keep their initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		// The game copies only GameObjects.
		internal static Object Clone(Object original, Transform parent) {
			return CloneHierarchy((GameObject)original, parent, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map) {
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.SetActiveSilently(false);
			Build(source, copy, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);

			if (parent != null) {
				copy.transform.SetParent(parent, false);
			}
			else {
				copy.transform.localPosition = source.transform.position;
				copy.transform.localRotation = source.transform.rotation;
			}
			copy.SetActiveSilently(source.activeSelf);
			Player.RefreshTree(copy);
			return copy;
		}

		// Makes the objects and components of the copy, without messages, and records the pairs.
		static void Build(GameObject source, GameObject copy, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			map[source] = copy;
			map[source.transform] = copy.transform;
			pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
			foreach (Component component in source.components) {
				if (component is Transform || component.destroyed)
					continue;
				Component made = copy.AttachNew(component.GetType());
				map[component] = made;
				pairs.Add(new KeyValuePair<Component, Component>(component, made));
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = new GameObject(child.name);
				childCopy.SetActiveSilently(child.gameObject.activeSelf);
				childCopy.transform.SetParent(copy.transform, false);
				Build(child.gameObject, childCopy, map, pairs);
			}
		}

		static void CopyFields(object source, object target, Type type, Dictionary<object, object> map) {
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (field.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					bool engine = t.Assembly == EngineAssembly;
					if (!engine && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))))
						continue;
					object copied;
					if (TryCopy(field.GetValue(source), engine, map, out copied))
						field.SetValue(target, copied);
				}
			}
		}

		// The copied components hold no arrays or [Serializable] classes of their own.
		static bool TryCopy(object value, bool engine, Dictionary<object, object> map, out object copied) {
			copied = value;
			if (value == null || value is string || value.GetType().IsValueType)
				return true;
			if (value is Object obj) {
				object mapped;
				if (map.TryGetValue(obj, out mapped))
					copied = mapped;
				return true;
			}
			if (value is UnityEventBase) {
				copied = Activator.CreateInstance(value.GetType(), true);
				return true;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList result = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value) {
					object item;
					if (!TryCopy(element, engine, map, out item))
						return false;
					result.Add(item);
				}
				copied = result;
				return true;
			}
			// Not serialized by Unity: an engine component's internal reference is shared, a script's is left as initialised.
			return engine;
		}

		internal static bool IsPlainSerializable(Type type) {
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
				&& !typeof(Delegate).IsAssignableFrom(type)
				&& (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}
	}
}
