using System;

namespace com.weldelia.ee.schema
{
	using CallableFunction = net.sf.saxon.functions.CallableFunction;
	using Callable = net.sf.saxon.expr.Callable;
	using Location = net.sf.saxon.expr.parser.Location;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using Sequence = net.sf.saxon.om.Sequence;
	using ConversionRules = net.sf.saxon.lib.ConversionRules;
	using UntypedAtomicValue = net.sf.saxon.value.UntypedAtomicValue;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using AnySimpleType = net.sf.saxon.type.AnySimpleType;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using AtomicSequence = net.sf.saxon.om.AtomicSequence;
	using Converter = net.sf.saxon.type.Converter;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using ValidationException = net.sf.saxon.type.ValidationException;
	using ValidationFailure = net.sf.saxon.type.ValidationFailure;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Err = net.sf.saxon.trans.Err;
	using EmptySequence = net.sf.saxon.value.EmptySequence;
	using StringValue = net.sf.saxon.value.StringValue;
	using Whitespace = net.sf.saxon.value.Whitespace;
	/// <summary>
	/// This class represents a "value constraint", which is an attribute defined in the schema to specify either
	/// that a fixed value is required for an element or attribute, or that a default value should be supplied
	/// if the element or attribute is omitted. 
	/// </summary>
	public class ValueConstraint
	{

		public enum Variety
		{
			DEFAULT,
			FIXED

		};



		private Variety variety;
		private string lexicalForm;
		private AtomicSequence typedValue;
		private IComparable comparisonKey;

		public virtual Variety getVariety()
		{
			return variety;
		}

		/// <summary>
		/// Create a function whose result is the typed value of this value constraint.
		/// </summary>
		/// <returns>An appropriate XPath function (with no arguments). </returns>

		public virtual Sequence asFunction()
		{
			Callable callable = new PropertyCallable(this);
			// The arity is 1 because the single argument is the property name that getProperty
			// reads.
			return new CallableFunction(1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		public virtual string getLexicalForm()
		{
			return lexicalForm;
		}

		/// <summary>
		/// Get the (validated) typed value of this value constraint.
		/// </summary>
		/// <returns>The typed value</returns>

		public virtual AtomicSequence getValue()
		{
			return typedValue;
		}


		/// <summary>
		///  Ensure that the typed value corresponds to the lexical form; if not, throw an exception </summary>
		/// <param name="type"> </param>
		/// <param name="location"> </param>
		/// <exception cref="SchemaException"> </exception>

		internal virtual bool makeTypedValue(SchemaCompiler compiler, SimpleType type, NamespaceResolver resolver, net.sf.saxon.expr.parser.Location location)
		{
			int ws = type.getWhitespaceAction();
			// The stored lexical form is replaced by its whitespace-normalized text, so later
			// validation, conversion and serialization all see the normalized form.
			lexicalForm = Whitespace.applyWhitespaceNormalization(ws, lexicalForm).ToString();
			ConversionRules rules = compiler.getConfiguration().getConversionRules();
			// A null failure means the text is valid for the type; a failure is reported to the
			// compiler and false is returned instead of throwing.
			ValidationFailure failure = type.validateContent(lexicalForm, resolver, rules);
			if (failure != null)
			{
				string lex = Err.wrap(lexicalForm, Err.VALUE);
				compiler.error((variety == Variety.FIXED ? "Fixed" : "Default") + " value " + Err.wrap(lex) + " does not not conform to the declared type: " + failure.getMessage(), location);
				return false;
			}
			try
			{
				// Namespace-sensitive types need the resolver to bind prefixes in the text, so
				// they take this path before the plain atomic conversion.
				if (type.isNamespaceSensitive())
				{
					setValue(type.getTypedValue(lexicalForm, resolver, rules));
				}
				else if (type.isAtomicType())
				{
					setValue(Converter.convert(new StringValue(lexicalForm), (AtomicType)type, rules));
				}
				else if (type is AnySimpleType)
				{
					setValue(new UntypedAtomicValue(lexicalForm));
				}
				else if (getValue().getLength() == 1)
				{
					setValue(type.getTypedValue(lexicalForm, null, rules));
				}
				return true;
			}
			catch (XPathException err)
			{
				compiler.error(err.getMessage(), location);
				return false;
			}
		}




		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement(variety == Variety.FIXED ? "fixed" : "default");
			serializer.emitAttribute("lexicalForm", getLexicalForm());
			serializer.emitTypedValue(getValue());
			serializer.endElement();
		}

		/// <summary>
		/// Get a value that can be used to compare two values for equality, according to
		/// the rules of XSD comparison.
		/// </summary>
		/// <returns>A value that can be used for this test.</returns>

		public virtual IComparable getComparisonKey()
		{
			return comparisonKey;
		}

		/// <summary>
		/// Construct </summary>
		/// <param name="variety"> </param>
		/// <param name="lexicalForm"> </param>

		public ValueConstraint(Variety variety, string lexicalForm)
		{
			this.variety = variety;
			this.lexicalForm = lexicalForm;
			// The typed value starts as untyped atomic, but the comparison key stays null until
			// setValue is called.
			this.typedValue = new UntypedAtomicValue(lexicalForm);
		}

		internal virtual void setValue(AtomicSequence value)
		{
			this.typedValue = value;
			// The typed value and the comparison key are always set together here, so they stay
			// consistent.
			this.comparisonKey = value.getSchemaComparable();
		}

		/// <summary>
		/// Implement getProperty() in the ComponentInspector API
		/// </summary>
		/// <param name="context"> </param>
		/// <param name="args"> </param>
		/// <returns> </returns>
		/// <exception cref="XPathException"> </exception>

		private Sequence getProperty(XPathContext context, Sequence[] args)
		{
			// Only the first item of the argument is used; an unrecognized name gives an empty
			// sequence.
			string name = args[0].head().getStringValue();
			switch (name)
			{
			case "class":
				return new StringValue("Value Constraint");
			case "variety":
				return new StringValue(variety == Variety.FIXED ? "fixed" : "default");
			case "value":
				// If there is no typed value, the lexical form is returned as a string.
				AtomicSequence value = getValue() == null ? new StringValue(getLexicalForm()) : getValue();
				return value;
			case "lexical form":
				return new StringValue(getLexicalForm());
			default:
				return EmptySequence.getInstance();
			}
		}

		/// <summary>
		/// This changes only the text; the typed value and the comparison key are not updated.
		/// </summary>
		internal virtual void setLexicalForm(string lexicalForm)
		{
			this.lexicalForm = lexicalForm;
		}

		/// <summary>
		/// Test a value against a fixed value constraint
		/// </summary>
		/// <param name="config">      the configuration </param>
		/// <param name="value">       the value to be tested </param>
		/// <param name="type">        the type of the value to be tested </param>
		/// <param name="resolver">    the namespace resolver, required if the type is namespace-sensitive </param>
		/// <returns> true if the value matches, or if this is not a fixed value constraint; false if it does not match </returns>
		/// <exception cref="ValidationException"> </exception>

		public virtual bool testFixedValue(net.sf.saxon.Configuration config, java.lang.CharSequence value, net.sf.saxon.type.SimpleType type, net.sf.saxon.om.NamespaceResolver resolver)
		{
			if (variety != Variety.FIXED)
			{
				return true;
			}
			// The instance value is typed with its own type and compared by schema-comparable key,
			// so differing lexical forms of the same value can match.
			AtomicSequence fixedTypedValue = type.getTypedValue(value, resolver, config.getConversionRules());
			return fixedTypedValue.getSchemaComparable().Equals(getComparisonKey());
		}

	private sealed class PropertyCallable : Callable
	{
		private readonly ValueConstraint outerInstance;

		internal PropertyCallable(ValueConstraint outerInstance)
		{
			this.outerInstance = outerInstance;
		}

		public Sequence call(XPathContext context, Sequence[] args)
		{
			return outerInstance.getProperty(context, args);
		}
	}
	}

}
