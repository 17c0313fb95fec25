// Stand-in for the Java class library's java.util.Deque.
namespace java.util
{
	public interface Deque : Queue
	{
		void addFirst(object obj);

		void addLast(object obj);

		object removeFirst();

		object removeLast();

		object getFirst();

		object getLast();

		object peekFirst();

		object peekLast();

		object pollFirst();

		object pollLast();

		void push(object obj);

		object pop();
	}
}
