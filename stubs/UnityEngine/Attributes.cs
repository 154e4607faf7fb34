// Stand-in for UnityEngine's inspector attributes and TextAnchor: [SerializeField] marks a private field
// serialized (the blank filler and Instantiate honour it); [Space] only spaces the inspector;
// [RequireComponent] adds the named component first when its class is added.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent(Type requiredComponent) {
			this.m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) {
		}
	}

	public enum TextAnchor
	{
		MiddleLeft = 3,
		MiddleRight = 5
	}
}
