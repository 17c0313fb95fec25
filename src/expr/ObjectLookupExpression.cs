/*
 * Runs a lookup step on external Java objects, either binding a method of the object or reading
 * named properties from it. typeCheck must run before iterate: it checks the step as one or more
 * strings and records whether container and step are each single. When the step is a string
 * literal other than "this", it also resolves a method of that name on the left side's Java class
 * into reflexiveFunction. At run time iterate curries that method with each object through
 * ReflexiveMapper, or, when no method is held, evaluates the step once and maps each object to its
 * named property values through PropertyMapper and lookupProperty.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.expr
{
	public partial class ObjectLookupExpression : LookupExpression
	{
		/// <summary>
		/// Set only by typeCheck for a literal method name; while it stays null, iterate falls back
		/// to property lookup.
		/// </summary>
		private Function reflexiveFunction;

		[LineNumberTable(new byte[]
		{
			159,
			169,
			234,
			61,
			199
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectLookupExpression(Expression start, Expression step) : base(start, step)
		{
			this.reflexiveFunction = null;
		}

		[LineNumberTable(new byte[]
		{
			50,
			97,
			125,
			103,
			103,
			103,
			108,
			108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy(RebindingMap rebindings)
		{
			// Both operands are copied with the same rebindings, so variable references inside
			// them follow the copy.
			ObjectLookupExpression objectLookupExpression = new ObjectLookupExpression(this.getLhsExpression().copy(rebindings), this.getRhsExpression().copy(rebindings));
			ExpressionTool.copyLocationInfo(this, objectLookupExpression);
			// The copy is always marked as neither an array nor a map lookup, whatever the source
			// held.
			objectLookupExpression.isArrayLookup = false;
			objectLookupExpression.isMapLookup = false;
			objectLookupExpression.isSingleEntry = this.isSingleEntry;
			objectLookupExpression.isSingleContainer = this.isSingleContainer;
			// The resolved method is carried over as is, so the copy needs no fresh typeCheck to
			// take the method path.
			objectLookupExpression.reflexiveFunction = this.reflexiveFunction;
			return objectLookupExpression;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Modifiers(Modifiers.Private | Modifiers.Synthetic)]
		[LineNumberTable(new byte[]
		{
			85,
			113,
			100
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private CurriedFunction bindReflexiveFunction(Item contextItem)
		{
			// Only slot 0 is filled, with the object; for a method of arity 3 the array is
			// [object, null, null].
			Sequence[] arguments = new Sequence[this.reflexiveFunction.getArity()];
			arguments[0] = contextItem;
			return new CurriedFunction(this.reflexiveFunction, arguments);
		}

		[LineNumberTable((ushort)143)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
		private static Item lookupProperty(Configuration configuration, string propertyName, GroundedValue rhsValue, Item contextItem)
		{
			// Each context item must be an ObjectValue and rhsValue one name of the step, a single
			// string; other values fail with a cast exception here.
			return (Item)configuration.externalObjectAsMap((ObjectValue)contextItem, propertyName).get((StringValue)rhsValue);
		}

		[LineNumberTable(new byte[]
		{
			159,
			173,
			108,
			117,
			113,
			97,
			119,
			109,
			99,
			137,
			200
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public sealed override ItemType getItemType()
		{
			// Example: with an external-object left side and the literal "size", the result is the
			// item type of the method named "size", or ErrorType if no such method is found.
			ItemType itemType = this.getLhsExpression().getItemType();
			if (itemType is JavaExternalObjectType && this.getRhsExpression() is StringLiteral)
			{
				string stringValue = ((StringLiteral)this.getRhsExpression()).getStringValue();
				Map map = this.getConfiguration().makeMethodMap(((JavaExternalObjectType)itemType).getJavaClass(), stringValue);
				Function function = (Function)map.get(stringValue);
				if (function != null)
				{
					return function.getFunctionItemType();
				}
				return ErrorType.getInstance();
			}
			// Any other left type or a non-literal step gives no static knowledge, so any item
			// type is reported.
			return AnyItemType.getInstance();
		}

		[SpecialName]
		private sealed class ReflexiveMapper : ItemMappingFunction
		{
			/// <summary>
			/// The outer expression is held so that reflexiveFunction is read at mapping time.
			/// </summary>
			private readonly ObjectLookupExpression expression;

			internal ReflexiveMapper(ObjectLookupExpression expression)
			{
				this.expression = expression;
			}

			/// <summary>
			/// Maps one object to one curried function, so the output has as many items as the left
			/// side.
			/// </summary>
			public Item mapItem(Item contextItem)
			{
				return this.expression.bindReflexiveFunction(contextItem);
			}
		}

		[SpecialName]
		private sealed class PropertyMapper : MappingFunction
		{
			private readonly Configuration configuration;

			private readonly GroundedValue rhsValue;

			internal PropertyMapper(Configuration configuration, GroundedValue rhsValue)
			{
				this.configuration = configuration;
				this.rhsValue = rhsValue;
			}

			public SequenceIterator map(Item contextItem)
			{
				// The object is looked up under each name of the step in turn; a name it lacks
				// gives nothing.
				ArrayList values = new ArrayList();
				SequenceIterator names = this.rhsValue.iterate();
				for (Item name = names.next(); name != null; name = names.next())
				{
					// The name is passed both as a string and as the item itself; the item is the
					// key used in the object's map.
					Item value = ObjectLookupExpression.lookupProperty(this.configuration, name.getStringValue(), name, contextItem);
					if (value != null)
					{
						values.add(value);
					}
				}
				// Results are grouped per object, in the order the step's names were given.
				return new SequenceExtent(values).iterate();
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			191,
			167,
			141,
			248,
			69,
			109,
			109,
			104,
			107,
			117,
			152,
			112,
			109,
			105,
			105,
			114,
			142,
			130,
			108,
			112,
			100,
			127,
			25,
			104,
			109,
			136,
			168
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo)
		{
			Configuration configuration = visitor.getConfiguration();
			// The left side is checked first so its cardinality is known before isSingleContainer
			// is set.
			this.getLhs().typeCheck(visitor, contextInfo);
			this.isSingleContainer = (this.getLhsExpression().getCardinality() == StaticProperty.EXACTLY_ONE);
			this.getRhs().typeCheck(visitor, contextInfo);
			RoleDiagnostic roleDiag = new RoleDiagnostic(1, "?", 1);
			TypeChecker typeChecker = configuration.getTypeChecker(false);
			SequenceType requiredType = BuiltInAtomicType.STRING.oneOrMore();
			// The step is required to be one or more strings; the checker may wrap it, so the
			// result replaces the old step.
			this.setRhsExpression(typeChecker.staticTypeCheck(this.getRhsExpression(), requiredType, roleDiag, visitor));
			// Read after wrapping, so a single literal name counts as exactly one entry.
			this.isSingleEntry = (this.getRhsExpression().getCardinality() == StaticProperty.EXACTLY_ONE);
			if (this.getRhsExpression() is StringLiteral)
			{
				ItemType itemType = this.getLhsExpression().getItemType();
				// A literal step assumes the left side's static type is a Java external object
				// type; any other type fails on this cast.
				JavaExternalObjectType javaExternalObjectType = (JavaExternalObjectType)itemType;
				Class javaClass = javaExternalObjectType.getJavaClass();
				string stringValue = ((StringLiteral)this.getRhsExpression()).getStringValue();
				// "this" takes no method and leaves reflexiveFunction null, so iterate uses
				// property lookup.
				if ("this".Equals(stringValue))
				{
					return this;
				}
				Map map = com.weldelia.functions.extfn.ObjectMap.makeMethodMap(configuration, javaClass, stringValue);
				Function function = (Function)map.get(stringValue);
				if (function == null)
				{
					// A name with no matching method is a static type error, XPTY0004, raised at
					// the expression's location.
					XPathException typeError = new XPathException("No unique method " + stringValue + " found in class " + javaClass, "XPTY0004");
					typeError.setIsTypeError(true);
					typeError.setLocation(this.getLocation());
					throw typeError;
				}
				this.reflexiveFunction = function;
			}
			return this;
		}

		protected internal override int computeCardinality()
		{
			// Example: one object and one name give at most one item, since the property may be
			// absent; any other mix gives zero or more.
			if (this.isSingleContainer && this.isSingleEntry)
			{
				return StaticProperty.ALLOWS_ZERO_OR_ONE;
			}
			return StaticProperty.ALLOWS_ZERO_OR_MORE;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<*>;")]
		[LineNumberTable(new byte[]
		{
			80,
			135,
			109,
			104,
			244,
			70,
			114,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator iterate(XPathContext context)
		{
			Configuration configuration = context.getConfiguration();
			SequenceIterator iter = this.getLhsExpression().iterate(context);
			if (this.reflexiveFunction != null)
			{
				// The method path ignores the step at run time; it was consumed in typeCheck.
				return new ItemMappingIterator(iter, new ObjectLookupExpression.ReflexiveMapper(this));
			}
			// The step is evaluated once per call and materialized, so each object reuses the same
			// names.
			GroundedValue groundedValue = this.getRhsExpression().iterate(context).materialize();
			return new MappingIterator(iter, new ObjectLookupExpression.PropertyMapper(configuration, groundedValue));
		}
	}
}
