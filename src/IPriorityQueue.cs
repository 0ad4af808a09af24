/// <summary>
/// A queue that hands out the item with the lowest priority first.
/// </summary>
public interface IPriorityQueue<T>
{
	int Count { get; }

	void Enqueue(T item, int priority);

	T Dequeue();
}
