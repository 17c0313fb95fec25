namespace com.weldelia.ee.schema
{
	using MethodImplAttribute = System.Runtime.CompilerServices.MethodImplAttribute;
	using MethodImplOptions = System.Runtime.CompilerServices.MethodImplOptions;
	using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;

	/// <summary>
	/// A field within an Identity Constraint definition.
	/// </summary>
	public class IdentityField : FieldOrSelector
	{
		private BuiltInAtomicType builtInBaseType;

		private bool listValued;

		/// <summary>
		/// Determine the cardinality of the field expression.
		/// </summary>
		/// <returns> the statically-determined number of items in the sequence, as one of the values
		///         {StaticProperty.ALLOWS_ZERO_OR_ONE}, {StaticProperty.EXACTLY_ONE},
		///         {StaticProperty.ALLOWS_ONE_OR_MORE}, {StaticProperty.ALLOWS_ZERO_OR_MORE}. </returns>
		/// <exception cref="XPathException"> for example if type checking has not been done. </exception>
		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual int getCardinality(ExpressionVisitor visitor, ContextItemStaticInfo contextItemType)
		{
			// As a side effect, the stored select expression is replaced by its simplified,
			// type-checked and optimized form. Each call repeats all three steps on the expression
			// left by the previous one.
			selectExpression = selectExpression.simplify().typeCheck(visitor, contextItemType).optimize(visitor, contextItemType);
			return selectExpression.getCardinality();
		}

		/// <summary>
		/// Provide the field with the built-in base type to which the field expression evaluates to.
		/// </summary>
		/// <param name="builtInBaseType"> one of the predefined built-in types. </param>
		/// <param name="listValued"> true if the field holds a list value. </param>
		public virtual void setBuiltInBaseType(BuiltInAtomicType builtInBaseType, bool listValued)
		{
			// The type and the list flag are always set together, so they cannot disagree.
			this.builtInBaseType = builtInBaseType;
			this.listValued = listValued;
		}

		/// <summary>
		/// Get the Built-In base type for this field. The base type is the content type of the
		/// element node that should be compared.
		/// </summary>
		/// <returns> the type to use in comparisons. </returns>
		public virtual BuiltInAtomicType getBuiltInBaseType()
		{
			// This stays null until setBuiltInBaseType is called. typeCheck calls it only for
			// atomic field types, and serialize omits the type attribute while it is null.
			return builtInBaseType;
		}

		/// <summary>
		/// Determine whether a list value type has been defined for this field.
		/// </summary>
		/// <returns> true if this is a list value field. </returns>
		public virtual bool isListValued()
		{
			return listValued;
		}

		/// <summary>
		/// Create a IdentityField relative to the element being selected.
		/// </summary>
		/// <param name="xpath">  the XPath to access the location </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IdentityField(string xpath) : base()
		{
			setXPath(xpath);
		}
	}

}
