// Stand-in for the Java class library's java.math.BigInteger, over System.Numerics.BigInteger.
namespace java.math
{
	[global::System.Serializable]
	public class BigInteger : java.lang.Number, java.lang.Comparable
	{
		public static readonly BigInteger ZERO = new BigInteger(global::System.Numerics.BigInteger.Zero);
		public static readonly BigInteger ONE = new BigInteger(global::System.Numerics.BigInteger.One);
		public static readonly BigInteger TWO = new BigInteger(new global::System.Numerics.BigInteger(2));
		public static readonly BigInteger TEN = new BigInteger(new global::System.Numerics.BigInteger(10));

		internal readonly global::System.Numerics.BigInteger value;

		public BigInteger(global::System.Numerics.BigInteger value)
		{
			this.value = value;
		}

		public BigInteger(string s) : this(s, 10)
		{
		}

		public BigInteger(string s, int radix)
		{
			string t = s.StartsWith("+") ? s.Substring(1) : s;
			// After a leading "+", a "-" is still read, so "+-5" gives -5; Java rejects it.
			bool negative = t.StartsWith("-");
			if (negative)
			{
				t = t.Substring(1);
			}
			if (t.Length == 0)
			{
				throw new java.lang.NumberFormatException("Zero length BigInteger");
			}
			global::System.Numerics.BigInteger v = 0;
			foreach (char c in t)
			{
				int d = java.lang.Character.digit(c, radix);
				if (d < 0)
				{
					throw new java.lang.NumberFormatException("For input string: \"" + s + "\"");
				}
				v = v * radix + d;
			}
			value = negative ? -v : v;
		}

		public static BigInteger valueOf(long l)
		{
			return new BigInteger(new global::System.Numerics.BigInteger(l));
		}

		public virtual BigInteger add(BigInteger other)
		{
			return new BigInteger(value + other.value);
		}

		public virtual BigInteger subtract(BigInteger other)
		{
			return new BigInteger(value - other.value);
		}

		public virtual BigInteger multiply(BigInteger other)
		{
			return new BigInteger(value * other.value);
		}

		public virtual BigInteger divide(BigInteger other)
		{
			if (other.value.IsZero)
			{
				throw new java.lang.ArithmeticException("BigInteger divide by zero");
			}
			return new BigInteger(global::System.Numerics.BigInteger.Divide(value, other.value));
		}

		public virtual BigInteger remainder(BigInteger other)
		{
			if (other.value.IsZero)
			{
				throw new java.lang.ArithmeticException("BigInteger divide by zero");
			}
			return new BigInteger(global::System.Numerics.BigInteger.Remainder(value, other.value));
		}

		public virtual BigInteger[] divideAndRemainder(BigInteger other)
		{
			return new BigInteger[] { divide(other), remainder(other) };
		}

		public virtual BigInteger mod(BigInteger m)
		{
			if (m.value.Sign <= 0)
			{
				throw new java.lang.ArithmeticException("BigInteger: modulus not positive");
			}
			global::System.Numerics.BigInteger r = global::System.Numerics.BigInteger.Remainder(value, m.value);
			return new BigInteger(r.Sign < 0 ? r + m.value : r);
		}

		public virtual BigInteger pow(int exponent)
		{
			if (exponent < 0)
			{
				throw new java.lang.ArithmeticException("Negative exponent");
			}
			return new BigInteger(global::System.Numerics.BigInteger.Pow(value, exponent));
		}

		public virtual BigInteger negate()
		{
			return new BigInteger(-value);
		}

		public virtual BigInteger abs()
		{
			return new BigInteger(global::System.Numerics.BigInteger.Abs(value));
		}

		public virtual BigInteger gcd(BigInteger other)
		{
			return new BigInteger(global::System.Numerics.BigInteger.GreatestCommonDivisor(value, other.value));
		}

		public virtual BigInteger min(BigInteger other)
		{
			return value <= other.value ? this : other;
		}

		public virtual BigInteger max(BigInteger other)
		{
			return value >= other.value ? this : other;
		}

		public virtual BigInteger shiftLeft(int n)
		{
			return new BigInteger(value << n);
		}

		public virtual BigInteger shiftRight(int n)
		{
			return new BigInteger(value >> n);
		}

		public virtual int signum()
		{
			return value.Sign;
		}

		public virtual int bitLength()
		{
			return (int)(value.Sign < 0 ? (-value - 1).GetBitLength() : value.GetBitLength());
		}

		public virtual bool testBit(int n)
		{
			return !((value >> n) & 1).IsZero;
		}

		public override int intValue()
		{
			return (int)(uint)(value & uint.MaxValue);
		}

		public override long longValue()
		{
			return (long)(ulong)(value & ulong.MaxValue);
		}

		public override float floatValue()
		{
			return (float)value;
		}

		public override double doubleValue()
		{
			return (double)value;
		}

		public virtual long longValueExact()
		{
			if (value < long.MinValue || value > long.MaxValue)
			{
				throw new java.lang.ArithmeticException("BigInteger out of long range");
			}
			return (long)value;
		}

		public virtual int intValueExact()
		{
			if (value < int.MinValue || value > int.MaxValue)
			{
				throw new java.lang.ArithmeticException("BigInteger out of int range");
			}
			return (int)value;
		}

		public virtual byte[] toByteArray()
		{
			return value.ToByteArray(false, true);
		}

		public virtual int compareTo(object other)
		{
			return value.CompareTo(((BigInteger)other).value);
		}

		public override bool equals(object obj)
		{
			return obj is BigInteger b && b.value == value;
		}

		public override int hashCode()
		{
			return value.GetHashCode();
		}

		public virtual string toString(int radix)
		{
			if (radix == 10)
			{
				return toString();
			}
			global::System.Numerics.BigInteger v = global::System.Numerics.BigInteger.Abs(value);
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			do
			{
				sb.Insert(0, java.lang.Character.forDigit((int)(v % radix), radix));
				v /= radix;
			}
			while (!v.IsZero);
			return (value.Sign < 0 ? "-" : "") + sb;
		}

		public override string toString()
		{
			return value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
