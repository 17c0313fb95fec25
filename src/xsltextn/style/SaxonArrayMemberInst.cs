/*
 * Compiles like xsl:sequence but passes the select expression, or its compiled sequence
 * constructor when select is absent, to the one-argument vendor function array-member. The
 * configuration must be a ProfessionalConfiguration, or the cast throws.
 */
using com.weldelia.config;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.style;

namespace com.weldelia.xsltextn.style
{
	public class SaxonArrayMemberInst : XSLSequence
	{
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			if (getSelectExpression() == null)
			{
				setSelectExpression(compileSequenceConstructor(exec, decl, false));
			}
			ProfessionalConfiguration professionalConfiguration = (ProfessionalConfiguration)exec.getConfiguration();
			SystemFunction systemFunction = professionalConfiguration.getVendorFunctionSet().makeFunction("array-member", 1);
			return systemFunction.makeFunctionCall(new Expression[]
			{
				getSelectExpression()
			});
		}

		public SaxonArrayMemberInst()
		{
		}
	}
}
