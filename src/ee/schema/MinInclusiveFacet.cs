/*
 * Enforces the minInclusive facet. testComparisonOK accepts a comparison result of zero or more,
 * so a value equal to requiredValue passes. Restriction checks are inherited unchanged from
 * ValueRangeFacet.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using StringBuilder = System.Text.StringBuilder;
using net.sf.saxon.type;
using net.sf.saxon.om;
using net.sf.saxon.regex;
using net.sf.saxon.value;
using net.sf.saxon.s9api;

using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using ikvm.runtime;
using Array = ikvm.runtime.Array;
using com.weldelia.xsltextn;
using com.weldelia.ee.schema;

#pragma warning disable 1591

namespace com.weldelia.ee.schema
{
	public class MinInclusiveFacet : ValueRangeFacet
{
	[LineNumberTable(6)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public MinInclusiveFacet()
	{
	}

	public override string getName()
	{
		return "minInclusive";
	}

	protected internal override bool testComparisonOK(int comparisonResult)
	{
		return comparisonResult >= 0;
	}
}
}
