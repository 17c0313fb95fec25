/*
 * A schema facet that rewrites a lexical value by evaluating an XPath assertion with the input
 * bound to the assertion's value variable, and can optionally map a value back through a second,
 * reverse assertion. It never restricts a type: it reports itself as non-constraining, accepts
 * every atomic value and performs no restriction checks. The assertions come from the constructor
 * or the setters. The facet can also be written out through a schema serializer, or exposed as a
 * one-argument function item that answers property queries by name.
 */
namespace com.weldelia.ee.schema{
using ObjectValue = net.sf.saxon.value.ObjectValue;
using StringValue = net.sf.saxon.value.StringValue;
using ValidationException = net.sf.saxon.type.ValidationException;
public class PreprocessFacet : Facet
{
	public override string getName()
{
return "preprocess";
}
	internal  net.sf.saxon.Configuration config;
	/// <summary>
	/// Used by preprocess, serializeFacet and the function item's "action" property without a null
	/// check, so it must be set before any of them runs.
	/// </summary>
	internal  Assertion action;
	/// <summary>
	/// Optional: when null, postprocess returns its input unchanged, serialization omits it and the
	/// "reverse action" property yields an empty sequence.
	/// </summary>
	internal  Assertion reverseAction;
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 170, 104 })]
	public PreprocessFacet() : base()
	{
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 173, 104, 103, 103 })]
	public PreprocessFacet(Assertion action, Assertion reverseAction) : this()
	{
		this.action = action;
		this.reverseAction = reverseAction;
	}
	public override bool isConstraining()
{
		return false;
	}
	/// <summary>
	/// Returns null because the facet's content lies in its assertions, not in one value string.
	/// </summary>
	public override string getValue()
{
		return null;
	}
	public virtual Assertion getAction()
{
		return action;
	}
	public virtual Assertion getReverseAction()
{
		return reverseAction;
	}
	public virtual void  setAction(Assertion action)
{
		this.action = action;
	}
	public virtual void  setReverseAction(Assertion action)
{
		this.reverseAction = action;
	}
	/// <summary>
	/// Intentionally empty, so deriving a type with this facet never fails on the base type.
	/// </summary>
	[IKVM.Attributes.ThrowsAttribute(new System.Type[] { typeof(net.sf.saxon.type.SchemaException), typeof(ValidationException) })]
	public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
{
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 113, 138, 140, 103, 109, 159, 10, 127, 35, 98 })]
	[IKVM.Attributes.ThrowsAttribute(new System.Type[] { typeof(ValidationException) })]
	public virtual java.lang.CharSequence preprocess(java.lang.CharSequence input)
{
		// Each call builds a fresh dynamic context and evaluates the expression for a single item,
		// returning that item's string value as the rewritten text.
		net.sf.saxon.sxpath.XPathExpression cond = this.action.getCondition();
		try
{
			net.sf.saxon.sxpath.XPathDynamicContext dc = cond.createDynamicContext();
			// If the assertion declares no value variable, the expression is evaluated without
			// access to the input.
			if (this.action.getValueVariable() != null)
{
				dc.setVariable(this.action.getValueVariable(), new StringValue(input));
			}
			java.lang.CharSequence evalString = cond.evaluateSingle(dc).getStringValueCS();
			return evalString;
		}
		catch (net.sf.saxon.trans.XPathException err)
{
			// XPath evaluation errors are rethrown as validation errors, so callers handle one
			// exception type.
			throw new ValidationException(err);
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 108, 138, 104, 146, 141, 105, 109, 159, 11, 127, 37, 98 })]
	[IKVM.Attributes.ThrowsAttribute(new System.Type[] { typeof(ValidationException) })]
	public virtual java.lang.CharSequence postprocess(java.lang.CharSequence input)
{
		// Without a reverse assertion, the value passes through unchanged.
		Assertion rb = this.reverseAction;
		if (rb == null)
{
			return input;
		}
		net.sf.saxon.sxpath.XPathExpression cond = rb.getCondition();
		try
{
			net.sf.saxon.sxpath.XPathDynamicContext dc = cond.createDynamicContext();
			if (rb.getValueVariable() != null)
{
				dc.setVariable(rb.getValueVariable(), new StringValue(input));
			}
			// Same evaluation steps as preprocess, but using the reverse assertion.
			java.lang.CharSequence evalString = cond.evaluateSingle(dc).getStringValueCS();
			return evalString;
		}
		catch (net.sf.saxon.trans.XPathException err)
{
			throw new ValidationException(err);
		}
	}
	public override bool testAtomicValue(net.sf.saxon.value.AtomicValue value)
{
		return true;
	}
	[IKVM.Attributes.ThrowsAttribute(new System.Type[] { typeof(net.sf.saxon.trans.XPathException) })]
	public override void  serializeFacet(SchemaModelSerializer serializer)
{
		// Writes the element start, then "fixed" only when set, then the action, then the reverse
		// action if present, then the element end.
		serializer.startElement(getName());
		if (this.isFixed())
{
			serializer.emitAttribute("fixed", "true");
		}
		this.action.serialize(serializer);
		if (this.reverseAction != null)
{
			this.reverseAction.serialize(serializer);
		}
		serializer.endElement();
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 160, 66, 231, 83 })]
	public override net.sf.saxon.om.Function getFacetAsFunctionItem()
{
// Arity 1: the single argument is the name of the property to look up.
return new net.sf.saxon.functions.CallableFunction(1, new FacetAsFunction(this), net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
	}
	internal class FacetAsFunction : java.lang.Object, net.sf.saxon.expr.Callable
	{
		internal  PreprocessFacet facet;
		internal FacetAsFunction(PreprocessFacet facet)
		{
			this.facet = facet;
		}
		[IKVM.Attributes.ThrowsAttribute(new System.Type[] { typeof(net.sf.saxon.trans.XPathException) })]
		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
{
			// Only the first argument's first item is read; for example "fixed" returns a boolean,
			// while an unknown name such as "value" falls to the default and yields an empty
			// sequence.
			string property = arguments[0].head().getStringValue();
			switch (property)
{
				case "class":
					return new StringValue(facet.getName());
				case "implementation":
					// Returns the facet object itself wrapped as an external value.
					return new ObjectValue(facet);
				case "action":
					return facet.action.getComponentAsFunction();
				case "reverse action":
					if (facet.reverseAction == null)
{
						return net.sf.saxon.value.EmptySequence.getInstance();
					}
					return facet.reverseAction.getComponentAsFunction();
				case "fixed":
					return net.sf.saxon.value.BooleanValue.@get(facet.isFixed());
				default:
					return net.sf.saxon.value.EmptySequence.getInstance();
			}
		}
	}
}
}
