// Stand-in for the Java class library's java.util.function.Predicate, with its default methods.
namespace java.util.function
{
	public interface Predicate
	{
		bool test(object obj);

		/// <summary>
		/// A null other passes; Java throws NullPointerException.
		/// </summary>
		Predicate and(Predicate other)
		{
			return new __Lambda(x => test(x) && other.test(x));
		}

		Predicate or(Predicate other)
		{
			return new __Lambda(x => test(x) || other.test(x));
		}

		Predicate negate()
		{
			return new __Lambda(x => !test(x));
		}

		public sealed class __Lambda : java.lang.Object, Predicate
		{
			private readonly global::System.Func<object, bool> f;

			public __Lambda(global::System.Func<object, bool> f)
			{
				this.f = f;
			}

			public bool test(object obj)
			{
				return f(obj);
			}
		}
	}
}
