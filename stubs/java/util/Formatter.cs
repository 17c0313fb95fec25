// Stand-in for the Java class library's java.util.Formatter: the format conversions that
// String.format is called with (%s %d %x %f %e %g %c %b %n %%, with flags, width and precision).
namespace java.util
{
	public sealed class Formatter : java.lang.Object
	{
		private static readonly global::System.Text.RegularExpressions.Regex Spec = new global::System.Text.RegularExpressions.Regex(@"%(\d+\$)?([-#+ 0,(]*)(\d+)?(\.\d+)?([a-zA-Z%])");

		public static string format(string fmt, object[] args)
		{
			int next = 0;
			return Spec.Replace(fmt, m =>
			{
				char conv = m.Groups[5].Value[0];
				if (conv == '%')
				{
					return "%";
				}
				if (conv == 'n')
				{
					return "\n";
				}
				string flags = m.Groups[2].Value;
				object arg = m.Groups[1].Success ? args[int.Parse(m.Groups[1].Value.TrimEnd('$')) - 1] : args[next++];
				int precision = m.Groups[4].Success ? int.Parse(m.Groups[4].Value.Substring(1)) : -1;
				global::System.Globalization.CultureInfo inv = global::System.Globalization.CultureInfo.InvariantCulture;
				string s;
				switch (char.ToLowerInvariant(conv))
				{
					case 'd':
						s = global::System.Convert.ToInt64(arg is java.lang.Number n ? n.longValue() : arg).ToString(flags.Contains(",") ? "#,0" : "0", inv);
						if (flags.Contains("+") && !s.StartsWith("-"))
						{
							s = "+" + s;
						}
						break;
					case 'x':
						// A negative int gives 16 hex digits here; Java gives its 32 bits,
						// ffffffff for -1.
						s = arg is long l ? l.ToString("x") : global::System.Convert.ToInt64(arg is java.lang.Number xn ? xn.longValue() : arg).ToString("x");
						break;
					case 'f':
						s = global::System.Convert.ToDouble(arg is java.lang.Number fn ? fn.doubleValue() : arg).ToString((flags.Contains(",") ? "#,0." : "0.") + new string('0', precision < 0 ? 6 : precision), inv).TrimEnd('.');
						break;
					case 'e':
						s = global::System.Convert.ToDouble(arg is java.lang.Number en ? en.doubleValue() : arg).ToString("0." + new string('0', precision < 0 ? 6 : precision) + "e+00", inv);
						break;
					case 'g':
						// Trailing zeros are dropped here (1.0 gives 1), unlike Java, which gives
						// 1.00000.
						s = global::System.Convert.ToDouble(arg is java.lang.Number gn ? gn.doubleValue() : arg).ToString("G" + (precision < 0 ? 6 : precision), inv);
						break;
					case 'c':
						s = arg is int ci ? char.ConvertFromUtf32(ci) : arg.ToString();
						break;
					case 'b':
						s = arg == null ? "false" : arg is bool b ? (b ? "true" : "false") : "true";
						break;
					default:
						s = arg == null ? "null" : arg is bool sb ? (sb ? "true" : "false") : arg.ToString();
						if (precision >= 0 && s.Length > precision)
						{
							s = s.Substring(0, precision);
						}
						break;
				}
				if (char.IsUpper(conv))
				{
					s = s.ToUpperInvariant();
				}
				if (m.Groups[3].Success)
				{
					int width = int.Parse(m.Groups[3].Value);
					s = flags.Contains("-") ? s.PadRight(width) : flags.Contains("0") && "dxfe".IndexOf(char.ToLowerInvariant(conv)) >= 0 ? (s.StartsWith("-") ? "-" + s.Substring(1).PadLeft(width - 1, '0') : s.PadLeft(width, '0')) : s.PadLeft(width);
				}
				return s;
			});
		}
	}
}
