// Stand-in for the Java class library's java.util.function.BiFunction, with its default method.
namespace java.util.function
{
	public interface BiFunction
	{
		object apply(object a, object b);

		BiFunction andThen(Function after)
		{
			return __DefaultMethods.andThen(this, after);
		}

		public static class __DefaultMethods
		{
			/// <summary>
			/// A null after passes here; Java throws NullPointerException.
			/// </summary>
			public static BiFunction andThen(BiFunction self, Function after)
			{
				return new __Lambda((a, b) => after.apply(self.apply(a, b)));
			}
		}

		public sealed class __Lambda : java.lang.Object, BiFunction
		{
			private readonly global::System.Func<object, object, object> f;

			public __Lambda(global::System.Func<object, object, object> f)
			{
				this.f = f;
			}

			public object apply(object a, object b)
			{
				return f(a, b);
			}
		}
	}
}
