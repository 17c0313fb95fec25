// Stand-in for the Java class library's java.util.Iterator, with its default methods.
namespace java.util
{
	public interface Iterator
	{
		bool hasNext();

		object next();

		void remove()
		{
			__DefaultMethods.remove(this);
		}

		void forEachRemaining(java.util.function.Consumer action)
		{
			__DefaultMethods.forEachRemaining(this, action);
		}

		// The compiler of these files calls the default bodies under these two names.
		public static void defaultRemove(Iterator self)
		{
			__DefaultMethods.remove(self);
		}

		public static void defaultForEachRemaining(Iterator self, java.util.function.Consumer action)
		{
			__DefaultMethods.forEachRemaining(self, action);
		}

		public static class __DefaultMethods
		{
			public static void remove(Iterator self)
			{
				throw new java.lang.UnsupportedOperationException("remove");
			}

			public static void forEachRemaining(Iterator self, java.util.function.Consumer action)
			{
				while (self.hasNext())
				{
					action.accept(self.next());
				}
			}
		}
	}
}
