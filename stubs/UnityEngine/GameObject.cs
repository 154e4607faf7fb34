// Stand-in for UnityEngine.GameObject: a named object with a Transform and components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal readonly List<Action> destroyListeners = new List<Action>();
		[NonSerialized] bool active = true;
		[NonSerialized] readonly Transform ownTransform;

		public GameObject(string name) {
			this.name = name;
			ownTransform = new RectTransform();
			ownTransform.Attach(this);
			components.Add(ownTransform);
			Player.AddRoot(this);
		}

		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type type in components)
				AddComponent(type);
		}

		public Transform transform { get { return ownTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				if (destroyed || !active)
					return false;
				Transform parent = ownTransform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (active == value || destroyed)
				return;
			active = value;
			Player.RefreshTree(this);
		}

		// Sets the flag without callbacks (used while an object is being built).
		internal void SetActiveSilently(bool value) {
			active = value;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			Component component = AttachNew(componentType);
			if (component is MonoBehaviour behaviour)
				Player.RefreshBehaviour(behaviour);
			return component;
		}

		// Creates and attaches a component without running its messages.
		internal Component AttachNew(Type componentType) {
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType) || typeof(Transform).IsAssignableFrom(componentType))
				throw new ArgumentException("Cannot add component of type " + componentType.Name);
			// Only the first type of each RequireComponent is added here, while Unity also adds
			// the second and third types it names.
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AttachNew(required.m_Type0);
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.Attach(this);
			components.Add(component);
			if (component is MonoBehaviour behaviour)
				Player.Register(behaviour);
			return component;
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			foreach (Component component in components) {
				if (!component.destroyed && type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}
	}
}
