// Stand-in for UnityEngine.Rendering.SortingGroup: the sorting layer and order of a group of renderers, kept.
namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
		string layerName = "Default";
		int order;

		public string sortingLayerName {
			get { return layerName; }
			set { layerName = value; }
		}

		public int sortingOrder {
			get { return order; }
			set { order = value; }
		}
	}
}
