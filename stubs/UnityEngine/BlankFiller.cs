// Stand-in for the scene data Unity deserializes into a scene's objects: no scene files exist, so
// each serialized reference left unset (public or [SerializeField] field of component, GameObject,
// asset, UnityEvent, [Serializable] class, array or list type) gets a blank placeholder, recursively.
// A component or GameObject gets a child object named after the field. An array or list gets one
// element per value of its element type's public enum field (that field set), else one element.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class BlankFiller
	{
		const int MaxDepth = 8;
		static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		internal static void FillComponent(Component component, List<Type> chain, int depth) {
			component.FillBlank();
			Type type = component.GetType();
			if (type.Assembly == EngineAssembly)
				return;
			chain.Add(type);
			FillFields(component, type, component.gameObject, "", chain, depth);
			chain.RemoveAt(chain.Count - 1);
		}

		static void FillFields(object target, Type type, GameObject owner, string prefix, List<Type> chain, int depth) {
			for (Type t = type; t != null && t.Assembly != EngineAssembly && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						continue;
					if (!IsBlank(field.GetValue(target)))
						continue;
					object value = Make(field.FieldType, prefix + field.Name, owner, chain, depth, null);
					if (value != null)
						field.SetValue(target, value);
				}
			}
		}

		static bool IsBlank(object value) {
			if (value == null)
				return true;
			if (value is Array array)
				return array.Length == 0;
			if (value is IList list && value.GetType().IsGenericType)
				return list.Count == 0;
			return false;
		}

		// Makes a blank value of the type; init runs on a new object before it is filled.
		static object Make(Type type, string name, GameObject owner, List<Type> chain, int depth, Action<object> init) {
			if (type.Name == "App" || type.Name == "Page" || type.Name.StartsWith("Scene_"))
				return null;
			if (type == typeof(string))
				return string.Empty;
			if (type == typeof(GameObject))
				return Child(owner, name, depth);
			if (typeof(Transform).IsAssignableFrom(type)) {
				GameObject go = Child(owner, name, depth);
				return go != null ? go.transform : null;
			}
			// Where Unity would leave this reference null, the new component's own serialized
			// fields are filled in turn, one level deeper.
			if (typeof(Component).IsAssignableFrom(type)) {
				if (type.IsAbstract || type.ContainsGenericParameters || chain.Contains(type) || depth + 1 > MaxDepth)
					return null;
				GameObject go = Child(owner, name, depth);
				Component component = go.AttachNew(type);
				if (init != null)
					init(component);
				FillComponent(component, chain, depth + 1);
				return component;
			}
			// Unity leaves an unassigned asset reference null, while here a new instance of the
			// asset type is made and named after the field.
			if (typeof(Object).IsAssignableFrom(type)) {
				if (type.IsAbstract)
					return null;
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			if (typeof(UnityEventBase).IsAssignableFrom(type))
				return type.IsAbstract ? null : Activator.CreateInstance(type, true);
			if (type.IsArray && type.GetArrayRank() == 1) {
				Type element = type.GetElementType();
				List<object> items = MakeElements(element, name, owner, chain, depth);
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(items[i], i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in MakeElements(type.GetGenericArguments()[0], name, owner, chain, depth))
					list.Add(item);
				return list;
			}
			if (Cloner.IsPlainSerializable(type)) {
				if (chain.Contains(type) || depth + 1 > MaxDepth)
					return null;
				object value = Activator.CreateInstance(type, true);
				if (init != null)
					init(value);
				chain.Add(type);
				FillFields(value, type, owner, name + ".", chain, depth + 1);
				chain.RemoveAt(chain.Count - 1);
				return value;
			}
			return null;
		}

		static List<object> MakeElements(Type element, string name, GameObject owner, List<Type> chain, int depth) {
			List<object> items = new List<object>();
			if (element == typeof(string) || element.IsValueType || element.IsArray)
				return items;
			FieldInfo enumField = element.GetFields(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(f => f.FieldType.IsEnum);
			if (enumField == null) {
				object one = Make(element, name + "0", owner, chain, depth, null);
				if (one != null)
					items.Add(one);
				return items;
			}
			int index = 0;
			foreach (object value in Enum.GetValues(enumField.FieldType).Cast<object>().Distinct()) {
				object item = Make(element, name + index, owner, chain, depth, made => enumField.SetValue(made, value));
				if (item == null)
					break;
				items.Add(item);
				index++;
			}
			return items;
		}

		static GameObject Child(GameObject owner, string name, int depth) {
			if (depth + 1 > MaxDepth)
				return null;
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			return go;
		}
	}
}
