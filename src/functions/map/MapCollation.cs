/*
 * Defines map:collation as an extension function. It takes one map and returns, as a single
 * string, the name of the collation under which that map is sorted. The work of the call is done
 * by MapCollationCall, which receives this definition.
 */
using System;
using com.weldelia.functions.extfn;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
    /// <summary>A function to obtain the name of the collation under which a map is sorted</summary>
    [Serializable]
    public class MapCollation : ExtensionFunctionDefinition
    {
        private static StructuredQName name =
            new StructuredQName("", "http://www.w3.org/2005/xpath-functions/map", "collation");

        /// <summary>
        /// The one argument must be a single map, so supplying an empty sequence or several maps is
        /// a type error.
        /// </summary>
        private static SequenceType[] ARG_TYPES = { ImmutableMap.SINGLE_MAP_TYPE };

        public override StructuredQName getFunctionQName()
        {
            return name;
        }

        public override int getMinimumNumberOfArguments()
        {
            return 1;
        }

        public override SequenceType[] getArgumentTypes()
        {
            return ARG_TYPES;
        }

        public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
        {
            return SequenceType.SINGLE_STRING;
        }

        /// <summary>
        /// Returning true means the declared string type is trusted, so the processor does not
        /// check the values the call returns.
        /// </summary>
        public override bool trustResultType()
        {
            return true;
        }

        public override ExtensionFunctionCall makeCallExpression()
        {
            return new MapCollationCall(this);
        }



    }
}
