// Stand-in for the Java class library's java.util.function.Consumer, with its default method.
namespace java.util.function
{
	public interface Consumer
	{
		void accept(object obj);

		Consumer andThen(Consumer after)
		{
			return __DefaultMethods.andThen(this, after);
		}

		public static class __DefaultMethods
		{
			/// <summary>
			/// A null after passes; Java throws NullPointerException.
			/// </summary>
			public static Consumer andThen(Consumer self, Consumer after)
			{
				return new __Lambda(x =>
				{
					self.accept(x);
					after.accept(x);
				});
			}
		}

		public sealed class __Lambda : java.lang.Object, Consumer
		{
			private readonly global::System.Action<object> f;

			public __Lambda(global::System.Action<object> f)
			{
				this.f = f;
			}

			public void accept(object obj)
			{
				f(obj);
			}
		}
	}
}
