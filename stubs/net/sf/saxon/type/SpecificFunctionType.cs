// Stand-in for the base engine's SpecificFunctionType: a function type with given argument and
// result types.
namespace net.sf.saxon.type
{
	public class SpecificFunctionType : net.sf.saxon.type.AnyFunctionType
	{
		private readonly net.sf.saxon.value.SequenceType[] argTypes;

		private readonly net.sf.saxon.value.SequenceType resultType;

		private readonly net.sf.saxon.query.AnnotationList annotations;

		public SpecificFunctionType()
		{
		}

		public SpecificFunctionType(net.sf.saxon.value.SequenceType[] argTypes, net.sf.saxon.value.SequenceType resultType)
		{
			this.argTypes = argTypes;
			this.resultType = resultType;
		}

		public SpecificFunctionType(net.sf.saxon.value.SequenceType[] argTypes, net.sf.saxon.value.SequenceType resultType, net.sf.saxon.query.AnnotationList annotations)
		{
			this.argTypes = argTypes;
			this.resultType = resultType;
			this.annotations = annotations;
		}

		public virtual int getArity()
		{
			return argTypes.Length;
		}

		public override net.sf.saxon.value.SequenceType[] getArgumentTypes()
		{
			return argTypes;
		}

		public override net.sf.saxon.value.SequenceType getResultType()
		{
			return resultType;
		}

		public virtual net.sf.saxon.query.AnnotationList getAnnotationAssertions()
		{
			return annotations;
		}

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.expr.Expression makeFunctionSequenceCoercer(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.parser.RoleLocator roleLocator1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("SpecificFunctionType.makeFunctionSequenceCoercer is not available in the engine stand-in");
		}

		/// <summary>
		/// Throws here; Saxon compares argument and result types to give one of the TypeHierarchy
		/// relations.
		/// </summary>
		public override int relationship(net.sf.saxon.type.FunctionItemType other, net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("SpecificFunctionType.relationship is not available in the engine stand-in");
		}

		public override bool equals(object other)
		{
			if (!(other is SpecificFunctionType))
			{
				return false;
			}
			SpecificFunctionType f = (SpecificFunctionType)other;
			if (!java.util.Objects.equals(resultType, f.resultType) || (argTypes == null) != (f.argTypes == null))
			{
				return false;
			}
			if (argTypes != null)
			{
				if (argTypes.Length != f.argTypes.Length)
				{
					return false;
				}
				for (int i = 0; i < argTypes.Length; i++)
				{
					if (!java.util.Objects.equals(argTypes[i], f.argTypes[i]))
					{
						return false;
					}
				}
			}
			return true;
		}

		public override int hashCode()
		{
			return argTypes == null ? 0 : argTypes.Length;
		}
	}
}
