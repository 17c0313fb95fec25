/*
 * Defines a Saxon extension function named compile-query that takes exactly one argument and is
 * declared to return a compiled XQuery expression wrapped as an external object. Its name and
 * result type are built once in the static constructor and shared by every instance.
 * makeCallExpression supplies a new CompileQueryCall each time it is asked.
 */
namespace com.weldelia.functions.extfn{
    using IKVM.Runtime;
    using net.sf.saxon.expr;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.type;
    using net.sf.saxon.value;

    public partial class CompileQuery : net.sf.saxon.lib.ExtensionFunctionDefinition
    {
        /// <summary>
        /// Public view of the declared result type, which getResultType also returns whatever
        /// argument types are supplied.
        /// </summary>
        public static net.sf.saxon.value.SequenceType compiledQueryType{get{return compiledQueryTypeValue;}}
        private static net.sf.saxon.om.StructuredQName qName;
        internal static net.sf.saxon.value.SequenceType compiledQueryTypeValue;
        
        public CompileQuery()
        {
        }
        
        public override net.sf.saxon.om.StructuredQName getFunctionQName()
        {
            return qName;
        }
        
        /// <summary>
        /// Minimum and maximum are both 1, so the function accepts exactly one argument.
        /// </summary>
        public override int getMinimumNumberOfArguments()
        {
            return 1;
        }
        
        public override int getMaximumNumberOfArguments()
        {
            return 1;
        }
        
        public override net.sf.saxon.value.SequenceType[] getArgumentTypes()
        {
            return new net.sf.saxon.value.SequenceType[1]
            {
                net.sf.saxon.value.SequenceType.hxm
            };
        }
        
        public override net.sf.saxon.value.SequenceType getResultType(net.sf.saxon.value.SequenceType[] suppliedArgumentTypes)
        {
            return compiledQueryTypeValue;
        }

        public override net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression()
        {
            return new CompileQuery.CompileQueryCall(null);
        }
        
        static CompileQuery()
        {
            qName = new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "compile-query");
            // The result type wraps XQueryExpression as an external object type; the second
            // argument to makeSequenceType sets its cardinality.
            compiledQueryTypeValue = net.sf.saxon.value.SequenceType.makeSequenceType(new net.sf.saxon.type.JavaExternalObjectType(ikvm.@internal.ClassLiteral<net.sf.saxon.query.XQueryExpression>.Value), 24576);
        }
    }
}
