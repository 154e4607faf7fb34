/*
 * Shortcuts that create a new GameObject carrying one component of type T and return that
 * component, optionally setting its parent.
 */
using UnityEngine;
using UnityEngine.UI;

//
// http://answers.unity3d.com/questions/1226204/c-easy-way-to-create-new-gameobject-with-component.html
//
public static class UnityExtensions
{
	// Create generic object, one that's not an object until it has one or more scripts attached.
	public static T CreateSimple<T>() where T : Component
	{
		// The object is named after the component type, so an Image component gives an object
		// called "Image".
		return CreateSimple<T>(typeof(T).Name, null);
	}

	public static T CreateSimple<T>(Transform parent) where T : Component
	{
		T result = CreateSimple<T>();
		result.transform.parent = parent;
		return result;
	}

	public static T CreateSimple<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name, typeof(T));

		// Only set parent if we're given the opportunity.
		if (null != parent)
		{
			go.transform.parent = parent;
		}
		return go.GetComponent<T>();
	}
}
