// Stand-in for the Java class library's java.util.function.IntPredicate, with its default methods.
namespace java.util.function
{
	public interface IntPredicate
	{
		bool test(int value);

		IntPredicate and(IntPredicate other)
		{
			return __n25bf7eae7cd432260432898c(this, other);
		}

		IntPredicate or(IntPredicate other)
		{
			return __n5ac97d0c1e6e613eb5ff74ff(this, other);
		}

		IntPredicate negate()
		{
			return __nb80c15481f5b7b3aabb3d495(this);
		}

		// The compiler of these files calls the default bodies of and, or and negate under these names.
		public static IntPredicate __n25bf7eae7cd432260432898c(IntPredicate self, IntPredicate other)
		{
			return new __Lambda(x => self.test(x) && other.test(x));
		}

		public static IntPredicate __n5ac97d0c1e6e613eb5ff74ff(IntPredicate self, IntPredicate other)
		{
			return new __Lambda(x => self.test(x) || other.test(x));
		}

		public static IntPredicate __nb80c15481f5b7b3aabb3d495(IntPredicate self)
		{
			return new __Lambda(x => !self.test(x));
		}

		public static class __DefaultMethods
		{
			public static IntPredicate and(IntPredicate self, IntPredicate other)
			{
				return __n25bf7eae7cd432260432898c(self, other);
			}

			public static IntPredicate or(IntPredicate self, IntPredicate other)
			{
				return __n5ac97d0c1e6e613eb5ff74ff(self, other);
			}

			public static IntPredicate negate(IntPredicate self)
			{
				return __nb80c15481f5b7b3aabb3d495(self);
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
