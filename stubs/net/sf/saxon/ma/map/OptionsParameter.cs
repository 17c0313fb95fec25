// Stand-in for the base engine's OptionsParameter: the options a function accepts in its options
// map, with their types and defaults. Checking a supplied value against its type is the engine's
// conversion work; the stand-in keeps the value as supplied.
namespace net.sf.saxon.ma.map
{
	public class OptionsParameter : java.lang.Object
	{
		private readonly global::java.util.Map allowedOptions = new global::java.util.HashMap();

		private readonly global::java.util.Map defaultValues = new global::java.util.HashMap();

		private readonly global::java.util.Set requiredOptions = new global::java.util.HashSet();

		private bool allowCastFromString;

		private string errorCodeForAbsentValue = "XPTY0004";

		public virtual void addAllowedOption(string name, object type, net.sf.saxon.om.Sequence defaultValue)
		{
			allowedOptions.put(name, type);
			if (defaultValue != null)
			{
				defaultValues.put(name, defaultValue);
			}
		}

		public virtual void addAllowedOption(string name, object type)
		{
			allowedOptions.put(name, type);
		}

		public virtual void addRequiredOption(string name, object type)
		{
			allowedOptions.put(name, type);
			requiredOptions.add(name);
		}

		// The options of the map that this parameter knows, with the defaults of those not given,
		// from option name to value. Options it does not know are left out.
		public virtual global::java.util.Map processSuppliedOptions(net.sf.saxon.ma.map.MapItem supplied, net.sf.saxon.expr.XPathContext context)
		{
			global::java.util.Map result = new global::java.util.HashMap();
			global::java.util.Iterator names = allowedOptions.keySet().iterator();
			while (names.hasNext())
			{
				string name = (string)names.next();
				net.sf.saxon.om.GroundedValue value = supplied.get(new net.sf.saxon.value.StringValue(name));
				if (value != null)
				{
					result.put(name, value);
				}
				else if (defaultValues.containsKey(name))
				{
					result.put(name, defaultValues.get(name));
				}
				else if (requiredOptions.contains(name))
				{
					throw new net.sf.saxon.trans.XPathException("No value supplied for required option: " + name, errorCodeForAbsentValue);
				}
			}
			return result;
		}

		public virtual void setAllowCastFromString(bool allow)
		{
			this.allowCastFromString = allow;
		}

		public virtual void setErrorCodeForAbsentValue(string code)
		{
			this.errorCodeForAbsentValue = code;
		}
	}
}
