// Stand-in for the Java class library's java.util.function.Function, with its default methods.
namespace java.util.function
{
	public interface Function
	{
		object apply(object obj);

		Function compose(Function before)
		{
			return __DefaultMethods.compose(this, before);
		}

		Function andThen(Function after)
		{
			return __DefaultMethods.andThen(this, after);
		}

		public static Function identity()
		{
			return new __Lambda(x => x);
		}

		// The compiler of these files calls the default bodies under these two names.
		public static Function defaultCompose(Function self, Function before)
		{
			return __DefaultMethods.compose(self, before);
		}

		public static Function defaultAndThen(Function self, Function after)
		{
			return __DefaultMethods.andThen(self, after);
		}

		/// <summary>
		/// A null before or after passes here; Java throws NullPointerException.
		/// </summary>
		public static class __DefaultMethods
		{
			public static Function compose(Function self, Function before)
			{
				return new __Lambda(x => self.apply(before.apply(x)));
			}

			public static Function andThen(Function self, Function after)
			{
				return new __Lambda(x => after.apply(self.apply(x)));
			}
		}

		public sealed class __Lambda : java.lang.Object, Function
		{
			private readonly global::System.Func<object, object> f;

			public __Lambda(global::System.Func<object, object> f)
			{
				this.f = f;
			}

			public object apply(object obj)
			{
				return f(obj);
			}
		}
	}
}
