// Stand-in for the base engine's NameChecker: the checks of XML names and characters, by the rules of
// System.Xml.
namespace net.sf.saxon.om
{
	public class NameChecker : net.sf.saxon.lib.ConversionRules
	{
		// The prefix ("" when there is none) and the local part of a lexical QName.
		public static string[] getQNameParts(global::java.lang.CharSequence charSequence0)
		{
			string qname = charSequence0.toString();
			int colon = qname.IndexOf(':');
			string prefix = colon < 0 ? "" : qname.Substring(0, colon);
			string local = colon < 0 ? qname : qname.Substring(colon + 1);
			if ((colon >= 0 && !isValidNCName(global::java.lang.CharSequence.Cast(prefix))) || !isValidNCName(global::java.lang.CharSequence.Cast(local)))
			{
				throw new QNameException("Invalid QName {" + qname + "}");
			}
			return new string[] { prefix, local };
		}

		public virtual bool isValidChar(int arg0)
		{
			return arg0 == 0x9 || arg0 == 0xA || arg0 == 0xD || (arg0 >= 0x20 && arg0 <= 0xD7FF) || (arg0 >= 0xE000 && arg0 <= 0xFFFD) || (arg0 >= 0x10000 && arg0 <= 0x10FFFF);
		}

		public static bool isValidNCName(global::java.lang.CharSequence charSequence0)
		{
			string name = charSequence0 == null ? null : charSequence0.toString();
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			try
			{
				global::System.Xml.XmlConvert.VerifyNCName(name);
				return true;
			}
			catch (global::System.Xml.XmlException)
			{
				return false;
			}
		}

		public static bool isValidNmtoken(string arg0)
		{
			if (string.IsNullOrEmpty(arg0))
			{
				return false;
			}
			try
			{
				global::System.Xml.XmlConvert.VerifyNMTOKEN(arg0);
				return true;
			}
			catch (global::System.Xml.XmlException)
			{
				return false;
			}
		}
	}
}
