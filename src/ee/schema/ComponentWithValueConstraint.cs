using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema
{
	/// <summary>
	/// A component (element declaration, attribute declaration or attribute use) that can carry a
	/// fixed or default value.
	/// </summary>
	public interface ComponentWithValueConstraint
	{
		void setValueConstraint(ValueConstraint vc);

		ValueConstraint getValueConstraint();

		ValueConstraint getFixedValueConstraint();

		ValueConstraint getDefaultValueConstraint();

		string getFixedValueLexicalForm();

		string getDefaultValueLexicalForm();

		AtomicSequence getFixedValue();

		AtomicSequence getDefaultValue();

		Sequence getValueConstraintAsFunction(ComponentWithValueConstraint component);

		/// <summary>
		/// Default bodies for the interface methods. Each takes the implementing object as self.
		/// </summary>
		public static class __DefaultMethods
		{
			public static ValueConstraint getFixedValueConstraint(ComponentWithValueConstraint self)
			{
				ValueConstraint vc = self.getValueConstraint();
				// Null when there is no constraint or it is a default, so fixed and default are
				// never both non-null.
				return vc != null && vc.getVariety() == ValueConstraint.Variety.FIXED ? vc : null;
			}

			public static ValueConstraint getDefaultValueConstraint(ComponentWithValueConstraint self)
			{
				ValueConstraint vc = self.getValueConstraint();
				return vc != null && vc.getVariety() == ValueConstraint.Variety.DEFAULT ? vc : null;
			}

			public static string getFixedValueLexicalForm(ComponentWithValueConstraint self)
			{
				ValueConstraint vc = self.getFixedValueConstraint();
				// The lexical form and value accessors follow the same rule and yield null when
				// there is no matching constraint.
				return vc != null ? vc.getLexicalForm() : null;
			}

			public static string getDefaultValueLexicalForm(ComponentWithValueConstraint self)
			{
				ValueConstraint vc = self.getDefaultValueConstraint();
				return vc != null ? vc.getLexicalForm() : null;
			}

			public static AtomicSequence getFixedValue(ComponentWithValueConstraint self)
			{
				ValueConstraint vc = self.getFixedValueConstraint();
				return vc != null ? vc.getValue() : null;
			}

			public static AtomicSequence getDefaultValue(ComponentWithValueConstraint self)
			{
				ValueConstraint vc = self.getDefaultValueConstraint();
				return vc != null ? vc.getValue() : null;
			}

			/// <summary>
			/// Reads component, not self. No constraint gives the empty sequence rather than null.
			/// </summary>
			public static Sequence getValueConstraintAsFunction(ComponentWithValueConstraint self, ComponentWithValueConstraint component)
			{
				ValueConstraint vc = component.getValueConstraint();
				return vc != null ? vc.asFunction() : EmptySequence.getInstance();
			}
		}
	}
}
