// Stand-in for the Java class library's java.util.function.IntPredicate, with its default methods.
namespace java.util.function
{
	public interface IntPredicate
	{
		bool test(int value);

		IntPredicate and(IntPredicate other)
		{
			return defaultAnd(this, other);
		}

		IntPredicate or(IntPredicate other)
		{
			return defaultOr(this, other);
		}

		IntPredicate negate()
		{
			return defaultNegate(this);
		}

		// The compiler of these files calls the default bodies of and, or and negate under these names.
		public static IntPredicate defaultAnd(IntPredicate self, IntPredicate other)
		{
			return new __Lambda(x => self.test(x) && other.test(x));
		}

		public static IntPredicate defaultOr(IntPredicate self, IntPredicate other)
		{
			return new __Lambda(x => self.test(x) || other.test(x));
		}

		public static IntPredicate defaultNegate(IntPredicate self)
		{
			return new __Lambda(x => !self.test(x));
		}

		public static class __DefaultMethods
		{
			public static IntPredicate and(IntPredicate self, IntPredicate other)
			{
				return defaultAnd(self, other);
			}

			public static IntPredicate or(IntPredicate self, IntPredicate other)
			{
				return defaultOr(self, other);
			}

			public static IntPredicate negate(IntPredicate self)
			{
				return defaultNegate(self);
			}
		}

		public sealed class __Lambda : java.lang.Object, IntPredicate
		{
			private readonly global::System.Func<int, bool> f;

			public __Lambda(global::System.Func<int, bool> f)
			{
				this.f = f;
			}

			public bool test(int value)
			{
				return f(value);
			}
		}
	}
}
