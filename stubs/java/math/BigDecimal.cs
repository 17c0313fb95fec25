// Stand-in for the Java class library's java.math.BigDecimal: an exact decimal held as an unscaled
// System.Numerics.BigInteger and a scale, as Java holds it.
namespace java.math
{
	[global::System.Serializable]
	public class BigDecimal : java.lang.Number, java.lang.Comparable
	{
		public const int ROUND_UP = 0;
		public const int ROUND_DOWN = 1;
		public const int ROUND_CEILING = 2;
		public const int ROUND_FLOOR = 3;
		public const int ROUND_HALF_UP = 4;
		public const int ROUND_HALF_DOWN = 5;
		public const int ROUND_HALF_EVEN = 6;
		public const int ROUND_UNNECESSARY = 7;

		public static readonly BigDecimal ZERO = new BigDecimal(global::System.Numerics.BigInteger.Zero, 0);
		public static readonly BigDecimal ONE = new BigDecimal(global::System.Numerics.BigInteger.One, 0);
		public static readonly BigDecimal TEN = new BigDecimal(new global::System.Numerics.BigInteger(10), 0);

		private readonly global::System.Numerics.BigInteger unscaled;
		private readonly int _scale;

		private BigDecimal(global::System.Numerics.BigInteger unscaled, int scale)
		{
			this.unscaled = unscaled;
			_scale = scale;
		}

		public BigDecimal(BigInteger unscaled, int scale) : this(unscaled.value, scale)
		{
		}

		public BigDecimal(BigInteger value) : this(value.value, 0)
		{
		}

		public BigDecimal(int i) : this(new global::System.Numerics.BigInteger(i), 0)
		{
		}

		public BigDecimal(long l) : this(new global::System.Numerics.BigInteger(l), 0)
		{
		}

		// The exact binary value of the double, as Java's constructor gives it.
		public BigDecimal(double d)
		{
			if (double.IsNaN(d) || double.IsInfinity(d))
			{
				throw new java.lang.NumberFormatException("Infinite or NaN");
			}
			long bits = global::System.BitConverter.DoubleToInt64Bits(d);
			int exponent = (int)((bits >> 52) & 0x7ff);
			long mantissa = exponent == 0 ? (bits & 0xfffffffffffffL) << 1 : (bits & 0xfffffffffffffL) | 0x10000000000000L;
			exponent -= 1075;
			global::System.Numerics.BigInteger m = mantissa;
			if (bits < 0)
			{
				m = -m;
			}
			if (m.IsZero)
			{
				unscaled = 0;
				_scale = 0;
				return;
			}
			while (exponent < 0 && m.IsEven)
			{
				m >>= 1;
				exponent++;
			}
			if (exponent >= 0)
			{
				unscaled = m << exponent;
				_scale = 0;
			}
			else
			{
				unscaled = m * global::System.Numerics.BigInteger.Pow(5, -exponent);
				_scale = -exponent;
			}
		}

		/// <summary>
		/// Surrounding whitespace is trimmed and accepted here; Java's constructor throws
		/// NumberFormatException for it.
		/// </summary>
		public BigDecimal(string s)
		{
			string t = s.Trim();
			int e = t.IndexOfAny(new char[] { 'e', 'E' });
			int exp = 0;
			if (e >= 0)
			{
				if (!int.TryParse(t.Substring(e + 1), global::System.Globalization.NumberStyles.AllowLeadingSign, global::System.Globalization.CultureInfo.InvariantCulture, out exp))
				{
					throw new java.lang.NumberFormatException("Character array is missing \"exponent\" mark 'e' or 'E'.");
				}
				t = t.Substring(0, e);
			}
			int dot = t.IndexOf('.');
			string digits = dot < 0 ? t : t.Remove(dot, 1);
			int scale = dot < 0 ? 0 : t.Length - dot - 1;
			string body = digits.TrimStart('+', '-');
			if (body.Length == 0 || global::System.Linq.Enumerable.Any(body, c => !char.IsAsciiDigit(c)))
			{
				throw new java.lang.NumberFormatException("Character " + s + " is neither a decimal digit number, decimal point, nor \"e\" notation exponential mark.");
			}
			unscaled = global::System.Numerics.BigInteger.Parse(digits, global::System.Globalization.NumberStyles.AllowLeadingSign, global::System.Globalization.CultureInfo.InvariantCulture);
			_scale = scale - exp;
		}

		public static BigDecimal valueOf(long l)
		{
			return new BigDecimal(new global::System.Numerics.BigInteger(l), 0);
		}

		public static BigDecimal valueOf(long unscaled, int scale)
		{
			return new BigDecimal(new global::System.Numerics.BigInteger(unscaled), scale);
		}

		public static BigDecimal valueOf(double d)
		{
			return new BigDecimal(java.lang.Double.toString(d));
		}

		private static global::System.Numerics.BigInteger pow10(int n)
		{
			return global::System.Numerics.BigInteger.Pow(10, n);
		}

		private static global::System.Numerics.BigInteger rescale(BigDecimal d, int scale)
		{
			return d.unscaled * pow10(scale - d._scale);
		}

		public virtual int scale()
		{
			return _scale;
		}

		public virtual int precision()
		{
			return unscaled.IsZero ? 1 : global::System.Numerics.BigInteger.Abs(unscaled).ToString().Length;
		}

		public virtual BigInteger unscaledValue()
		{
			return new BigInteger(unscaled);
		}

		public virtual int signum()
		{
			return unscaled.Sign;
		}

		public virtual BigDecimal add(BigDecimal other)
		{
			int s = global::System.Math.Max(_scale, other._scale);
			return new BigDecimal(rescale(this, s) + rescale(other, s), s);
		}

		public virtual BigDecimal subtract(BigDecimal other)
		{
			int s = global::System.Math.Max(_scale, other._scale);
			return new BigDecimal(rescale(this, s) - rescale(other, s), s);
		}

		public virtual BigDecimal multiply(BigDecimal other)
		{
			return new BigDecimal(unscaled * other.unscaled, _scale + other._scale);
		}

		public virtual BigDecimal negate()
		{
			return new BigDecimal(-unscaled, _scale);
		}

		public virtual BigDecimal abs()
		{
			return unscaled.Sign < 0 ? negate() : this;
		}

		// Divides and rounds to the given scale by the given rounding mode.
		public virtual BigDecimal divide(BigDecimal divisor, int scale, int roundingMode)
		{
			if (divisor.unscaled.IsZero)
			{
				throw new java.lang.ArithmeticException(unscaled.IsZero ? "Division undefined" : "Division by zero");
			}
			// this / divisor = (u1 * 10^(scale - s1 + s2)) / u2, at the given scale.
			int shift = scale - _scale + divisor._scale;
			global::System.Numerics.BigInteger num = shift >= 0 ? unscaled * pow10(shift) : unscaled;
			global::System.Numerics.BigInteger den = shift >= 0 ? divisor.unscaled : divisor.unscaled * pow10(-shift);
			return new BigDecimal(round(num, den, roundingMode), scale);
		}

		public virtual BigDecimal divide(BigDecimal divisor, int scale, RoundingMode mode)
		{
			return divide(divisor, scale, mode.ordinal());
		}

		public virtual BigDecimal divide(BigDecimal divisor, int roundingMode)
		{
			return divide(divisor, _scale, roundingMode);
		}

		public virtual BigDecimal divide(BigDecimal divisor, RoundingMode mode)
		{
			return divide(divisor, _scale, mode.ordinal());
		}

		// The exact quotient; Java throws when it has no terminating decimal expansion.
		public virtual BigDecimal divide(BigDecimal divisor)
		{
			if (divisor.unscaled.IsZero)
			{
				throw new java.lang.ArithmeticException(unscaled.IsZero ? "Division undefined" : "Division by zero");
			}
			int preferred = _scale - divisor._scale;
			global::System.Numerics.BigInteger den = global::System.Numerics.BigInteger.Abs(divisor.unscaled / global::System.Numerics.BigInteger.GreatestCommonDivisor(unscaled.IsZero ? 1 : unscaled, divisor.unscaled));
			while (den % 2 == 0)
			{
				den /= 2;
			}
			while (den % 5 == 0)
			{
				den /= 5;
			}
			if (!den.IsOne)
			{
				throw new java.lang.ArithmeticException("Non-terminating decimal expansion; no exact representable decimal result.");
			}
			for (int s = preferred; ; s++)
			{
				BigDecimal q = divide(divisor, s, ROUND_DOWN);
				if (q.multiply(divisor).compareTo(this) == 0)
				{
					return q;
				}
			}
		}

		public virtual BigDecimal remainder(BigDecimal divisor)
		{
			BigDecimal q = divide(divisor, 0, ROUND_DOWN);
			return subtract(q.multiply(divisor));
		}

		public virtual BigDecimal divideToIntegralValue(BigDecimal divisor)
		{
			// The result always has scale 0 here; Java prefers this scale minus the divisor's.
			return divide(divisor, 0, ROUND_DOWN);
		}

		private static global::System.Numerics.BigInteger round(global::System.Numerics.BigInteger num, global::System.Numerics.BigInteger den, int mode)
		{
			global::System.Numerics.BigInteger q = global::System.Numerics.BigInteger.DivRem(num, den, out global::System.Numerics.BigInteger r);
			if (r.IsZero)
			{
				return q;
			}
			int sign = num.Sign * den.Sign;
			int half = (global::System.Numerics.BigInteger.Abs(r) * 2).CompareTo(global::System.Numerics.BigInteger.Abs(den));
			bool up;
			switch (mode)
			{
				case ROUND_UP:
					up = true;
					break;
				case ROUND_DOWN:
					up = false;
					break;
				case ROUND_CEILING:
					up = sign > 0;
					break;
				case ROUND_FLOOR:
					up = sign < 0;
					break;
				case ROUND_HALF_UP:
					up = half >= 0;
					break;
				case ROUND_HALF_DOWN:
					up = half > 0;
					break;
				case ROUND_HALF_EVEN:
					up = half > 0 || (half == 0 && !q.IsEven);
					break;
				// An unknown mode also ends here with ArithmeticException; Java's int-mode methods
				// throw IllegalArgumentException instead.
				default:
					throw new java.lang.ArithmeticException("Rounding necessary");
			}
			return up ? q + sign : q;
		}

		public virtual BigDecimal setScale(int scale, int roundingMode)
		{
			if (scale >= _scale)
			{
				return new BigDecimal(rescale(this, scale), scale);
			}
			return new BigDecimal(round(unscaled, pow10(_scale - scale), roundingMode), scale);
		}

		public virtual BigDecimal setScale(int scale, RoundingMode mode)
		{
			return setScale(scale, mode.ordinal());
		}

		public virtual BigDecimal setScale(int scale)
		{
			return setScale(scale, ROUND_UNNECESSARY);
		}

		public virtual BigDecimal stripTrailingZeros()
		{
			if (unscaled.IsZero)
			{
				return ZERO;
			}
			global::System.Numerics.BigInteger u = unscaled;
			int s = _scale;
			while (u % 10 == 0)
			{
				u /= 10;
				s--;
			}
			return new BigDecimal(u, s);
		}

		public virtual BigDecimal movePointLeft(int n)
		{
			BigDecimal d = new BigDecimal(unscaled, _scale + n);
			return d._scale < 0 ? d.setScale(0) : d;
		}

		public virtual BigDecimal movePointRight(int n)
		{
			BigDecimal d = new BigDecimal(unscaled, _scale - n);
			return d._scale < 0 ? d.setScale(0) : d;
		}

		public virtual BigDecimal scaleByPowerOfTen(int n)
		{
			return new BigDecimal(unscaled, _scale - n);
		}

		public virtual BigInteger toBigInteger()
		{
			return new BigInteger(_scale <= 0 ? unscaled * pow10(-_scale) : unscaled / pow10(_scale));
		}

		public virtual BigInteger toBigIntegerExact()
		{
			return setScale(0, ROUND_UNNECESSARY).toBigInteger();
		}

		public override int intValue()
		{
			return toBigInteger().intValue();
		}

		public override long longValue()
		{
			return toBigInteger().longValue();
		}

		public virtual long longValueExact()
		{
			return toBigIntegerExact().longValueExact();
		}

		public override float floatValue()
		{
			return (float)doubleValue();
		}

		public override double doubleValue()
		{
			return double.Parse(toString(), global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public virtual int compareTo(object other)
		{
			BigDecimal o = (BigDecimal)other;
			int s = global::System.Math.Max(_scale, o._scale);
			return rescale(this, s).CompareTo(rescale(o, s));
		}

		public virtual BigDecimal max(BigDecimal other)
		{
			return compareTo(other) >= 0 ? this : other;
		}

		public virtual BigDecimal min(BigDecimal other)
		{
			return compareTo(other) <= 0 ? this : other;
		}

		public override bool equals(object obj)
		{
			return obj is BigDecimal d && d._scale == _scale && d.unscaled == unscaled;
		}

		public override int hashCode()
		{
			return 31 * unscaled.GetHashCode() + _scale;
		}

		public virtual string toPlainString()
		{
			if (_scale <= 0)
			{
				return (unscaled * pow10(-_scale)).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
			}
			string digits = global::System.Numerics.BigInteger.Abs(unscaled).ToString(global::System.Globalization.CultureInfo.InvariantCulture).PadLeft(_scale + 1, '0');
			return (unscaled.Sign < 0 ? "-" : "") + digits.Substring(0, digits.Length - _scale) + "." + digits.Substring(digits.Length - _scale);
		}

		// Java's form: plain unless the scale is negative or the adjusted exponent is below -6.
		public override string toString()
		{
			string digits = global::System.Numerics.BigInteger.Abs(unscaled).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
			long adjusted = -(long)_scale + (digits.Length - 1);
			if (_scale >= 0 && adjusted >= -6)
			{
				return toPlainString();
			}
			string mantissa = digits.Length > 1 ? digits[0] + "." + digits.Substring(1) : digits;
			return (unscaled.Sign < 0 ? "-" : "") + mantissa + "E" + (adjusted >= 0 ? "+" : "") + adjusted;
		}
	}
}
