// Stand-in for the Java class library's java.util.Optional.
namespace java.util
{
	public sealed class Optional : java.lang.Object
	{
		private static readonly Optional EMPTY = new Optional(null);

		private readonly object value;

		private Optional(object value)
		{
			this.value = value;
		}

		public static Optional of(object value)
		{
			return new Optional(Objects.requireNonNull(value));
		}

		public static Optional ofNullable(object value)
		{
			return value == null ? EMPTY : new Optional(value);
		}

		public static Optional empty()
		{
			return EMPTY;
		}

		public object get()
		{
			if (value == null)
			{
				throw new NoSuchElementException("No value present");
			}
			return value;
		}

		public bool isPresent()
		{
			return value != null;
		}

		public bool isEmpty()
		{
			return value == null;
		}

		public object orElse(object other)
		{
			return value ?? other;
		}

		public object orElseGet(java.util.function.Supplier other)
		{
			return value ?? other.get();
		}

		public void ifPresent(java.util.function.Consumer action)
		{
			if (value != null)
			{
				action.accept(value);
			}
		}

		public Optional map(java.util.function.Function f)
		{
			return value == null ? EMPTY : ofNullable(f.apply(value));
		}

		public Optional filter(java.util.function.Predicate p)
		{
			return value != null && p.test(value) ? this : EMPTY;
		}

		public override bool equals(object obj)
		{
			return obj is Optional other && Equals(value, other.value);
		}

		public override int hashCode()
		{
			return value == null ? 0 : value.GetHashCode();
		}

		public override string toString()
		{
			return value == null ? "Optional.empty" : "Optional[" + value + "]";
		}
	}
}
