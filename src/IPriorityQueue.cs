/// <summary>
/// Queue contract where Dequeue returns items by integer priority; HeapPriorityQueue implements it.
/// </summary>
public interface IPriorityQueue<T>
{
	int Count { get; }

	void Enqueue(T item, int priority);

	T Dequeue();
}
