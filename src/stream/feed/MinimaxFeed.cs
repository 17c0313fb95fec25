/*
 * Streams atomic items one at a time through append, keeps a running extreme in min, and sends one
 * result to the downstream feed on close. open must run first. It picks the comparer, reversing it
 * for the max opcode so that the same "less than" test in append finds the maximum. It then opens
 * the result feed. append turns untyped values into doubles, records whether doubles, floats or
 * NaN were seen, and widens a common supertype. close uses those flags to promote and cast the
 * chosen value before appending it.
 */
namespace com.weldelia.stream.feed
{
	
	using AtomicComparer = net.sf.saxon.expr.sort.AtomicComparer;
	using DescendingComparer = net.sf.saxon.expr.sort.DescendingComparer;
	using Expression = net.sf.saxon.expr.Expression;
	using Minimax = net.sf.saxon.functions.Minimax;
	using ConversionRules = net.sf.saxon.lib.ConversionRules;
	using Item = net.sf.saxon.om.Item;
	using Converter = net.sf.saxon.type.Converter;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using StringToDouble = net.sf.saxon.type.StringToDouble;
	using Type = net.sf.saxon.type.Type;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using XPathException = net.sf.saxon.trans.XPathException;
	using UntypedAtomicValue = net.sf.saxon.value.UntypedAtomicValue;
	using Stack = java.util.Stack;
	
	/// <summary>
	/// Feed to evaluate the XPath minimum/maximum function
	/// </summary>
	
	public class MinimaxFeed:ItemFeed
	{      
		
	    //Each feed takes as input a set of items considered as a sequence, and produces
	    // as output a number of similar items to be processed by a downstream feed
	    
	    private const int MAX_OPCODE = 3;
	    
	    /// <summary>
	    /// Holds the current minimum, or the maximum when the comparer is reversed; it stays null
	    /// until the first item that is not skipped.
	    /// </summary>
	    private net.sf.saxon.value.AtomicValue min;
	    private AtomicComparer atomicComparer;
	    private bool foundDouble;
	    private bool foundFloat;
	    private bool foundNaN;
	    private AtomicType lowestCommonSuperType;
	    private bool ignoreNaN;
		
		public MinimaxFeed(Expression expr, Feed result, Stack contextStack) : base(expr, result, contextStack)
		{
			min = null;
			foundDouble = false;
			foundFloat = false;
			foundNaN = false;
		}
		
		public  override void  open()
		{
			Minimax inst = (Minimax) getExpression();
			atomicComparer = inst.getAtomicComparer(getContext());
			// With opcode 3 the DescendingComparer inverts every comparison, so the "val < min"
			// test in append is true when val is larger.
			if (inst.getDetails().opcode == MAX_OPCODE)
			{
				atomicComparer = new DescendingComparer(atomicComparer);
			}
			ignoreNaN = inst.isIgnoreNaN();
			getResult().open();
		}
		
		public  override void  append(Item item)
		{
			net.sf.saxon.value.AtomicValue val = (net.sf.saxon.value.AtomicValue) item;
			
			TypeHierarchy th = getContext().getConfiguration().getTypeHierarchy();
			
			// NOTE: this is a bit complex because of the need to ensure that every NaN encountered is
			// returned unchanged
			
			// Treat untypedAtomic as double
			
			if (val is UntypedAtomicValue)
			{
				try
				{
					StringToDouble converter = getContext().getConfiguration().getConversionRules().getStringToDoubleConverter();
					// Untyped input such as "12" becomes the double 12, and a string that cannot
					// be parsed raises FORG0001.
					val = new net.sf.saxon.value.DoubleValue(converter.stringToNumber(val.getStringValueCS()));
					foundDouble = true;
				}
				catch (java.lang.NumberFormatException)
				{
				    XPathException err = new XPathException("Failure converting " + net.sf.saxon.trans.Err.wrap(val.getStringValueCS()) + " to a number");
					err.setErrorCode("FORG0001");
					err.setXPathContext(getContext());
					throw err;
				}
			}
			else if (val is net.sf.saxon.value.DoubleValue)
			{
				foundDouble = true;
			}
			else if (val is net.sf.saxon.value.FloatValue)
			{
				foundFloat = true;  // we might need to convert the result to a float
			}
			
			// NaN is checked before the ordered-type test and is never compared. When it is not
			// ignored it only sets a flag, and close then returns NaN whatever the other items
			// were.
			if (val.isNaN())
			{
				if (ignoreNaN)
				{
					return ;
				}
				else
				{
					foundNaN = true;
				}
			}
			else if (!val.getPrimitiveType().isOrdered(false))
			{
				XPathException err = new XPathException("Type " + val.getPrimitiveType() + " is not an ordered type");
				err.setErrorCode("FORG0006");
				err.setIsTypeError(true);
				err.setXPathContext(getContext());
				throw err;
			}
			
			// The first kept item seeds both the running extreme and the common supertype, so no
			// comparison is made for it.
			if (min == null)
			{
  			    min = val;
				lowestCommonSuperType = val.getItemType();
				return ;
			}
			
			// The supertype is widened on each further item, for example integer followed by
			// decimal gives decimal, and close casts the result to it.
			lowestCommonSuperType = (AtomicType) Type.getCommonSuperType(lowestCommonSuperType, val.getItemType(), th);
			
			try
			{
			    if (atomicComparer.compareAtomicValues(val, min) < 0)
			    {
				    min = val;
			    }
			}
			catch (System.Exception ex)
			{
			    // Only a ClassCastException from the comparer, meaning the two values cannot be
			    // compared, becomes FORG0006; any other exception is rethrown unchanged.
			    if (!(ikvm.runtime.Util.mapException(ex) is java.lang.ClassCastException))
			    {
				    throw;
			    }
			    XPathException err = new XPathException("Cannot compare " + min.getItemType() + " with " + val.getItemType());
				err.setErrorCode("FORG0006");
				err.setIsTypeError(true);
				err.setXPathContext(getContext());
				throw err;
			}
	    }
				
		public  override void  close()
		{
			if (min == null)
			{
  			    // Empty input yields the empty sequence: no item, only the close.
				getResult().close();
			}
			else
			{
  			    if (foundNaN)
			    {
				    // NaN is set as a float here, and if a double was seen the conversion below
				    // turns it into a double NaN.
				    min = net.sf.saxon.value.FloatValue.NaN;
			    }
			
			    // Ensure that the min/max of a numeric mixture is always double or float
			    
		        ConversionRules rules = getContext().getConfiguration().getConversionRules();
			    // Double takes precedence over float: if float 1.5 is mixed with double 2.0, the
			    // result is a double even when the float was the extreme.
			    if (foundDouble)
			    {
				    if (!(min is net.sf.saxon.value.DoubleValue))
				    {
					    min = Converter.convert(min, BuiltInAtomicType.DOUBLE, rules);
						}
			    }
			    else if (foundFloat && !(min is net.sf.saxon.value.FloatValue))
			    {
				    min = Converter.convert(min, BuiltInAtomicType.FLOAT, rules);
			    }
			
			    // The final cast is to the common supertype of all kept items.
			    min = Converter.convert(min, lowestCommonSuperType, rules);
			    getResult().append(min);
                getResult().close();
		    }
    	}
	}
}
