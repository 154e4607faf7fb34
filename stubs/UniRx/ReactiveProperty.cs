// Stand-in for UniRx.ReactiveProperty<T>: a value (nothing subscribes to its changes).
namespace UniRx
{
	public class ReactiveProperty<T>
	{
		public T Value { get; set; }
	}
}
