// Stand-in for UniRx.Unit: the value of a notification that carries none.
using System;

namespace UniRx
{
	[Serializable]
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}
}
