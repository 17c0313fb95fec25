/*
 * Implements the XSD pattern facet: the pattern text is stored as a StringValue, and compile turns
 * it, together with the flags and the configuration's XSD version, into a RegularExpression.
 * testAtomicValue then checks a value's string form against that expression. addBranch merges
 * another pattern into this one by alternation and recompiles. The facet's properties are exposed
 * to XPath through a one-argument function item that delegates to getFacetProperty.
 */
namespace com.weldelia.ee.schema
{
	using System;
	
	using List = java.util.List;
	using AssertionError = java.lang.AssertionError;
	
	using Configuration = net.sf.saxon.Configuration;
	using CallableFunction = net.sf.saxon.functions.CallableFunction;
	using Callable = net.sf.saxon.expr.Callable;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using RegularExpression = net.sf.saxon.regex.RegularExpression;
	using XPathException = net.sf.saxon.trans.XPathException;
	using EmptySequence = net.sf.saxon.value.EmptySequence;
	using ObjectValue = net.sf.saxon.value.ObjectValue;
	using StringValue = net.sf.saxon.value.StringValue;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using Function = net.sf.saxon.om.Function;
	using Sequence = net.sf.saxon.om.Sequence;

    public class PatternFacet : Facet
    {
        internal Configuration config;

        internal StringValue requiredValue;

        internal RegularExpression regex;

        /// <summary>
        /// Starts empty rather than null; setFlags can replace it, and compile passes whatever is
        /// current to the regex compiler.
        /// </summary>
        internal String flags = "";

        internal bool noMerge;

        public virtual RegularExpression getRegularExpression()
        {
            return regex;
        }

        public virtual String getFlags()
        {
            return flags;
        }

        public PatternFacet(Configuration config)
        {
            this.config = config;
        }

        public virtual void  setValue(String value)
        {
            requiredValue = StringValue.makeStringValue(value);
        }

        public override String getValue()
        {
            return requiredValue.getStringValue();
        }

        /// <summary>
        /// Must run after setValue and after any setFlags call, because it reads both and is the
        /// only place regex is assigned.
        /// </summary>
        public virtual void compile(List warnings)
        {
            try
            {
                String version;
                // Only an exact XSD 1.1 setting selects "XSD11"; any other version value compiles
                // with "XSD10" rules.
                if (config.getXsdVersion() == Configuration.XSD11)
                {
                    version = "XSD11";
                }
                else
                {
                    version = "XSD10";
                }
                regex = config.compileRegularExpression(getValue(), flags, version, warnings);
            }
            catch (XPathException e)
            {
                // The regex error is rethrown as a SchemaException carrying only its message.
                throw new SchemaException(e.getMessage());
            }
        }

        public override String getName()
        {
            return "pattern";
        }

        private Sequence getFacetProperty(XPathContext context, Sequence[] arguments)
        {
            String propertyName = arguments[0].head().getStringValue();
            // Property names match exactly; "value" returns the stored StringValue object itself,
            // and unknown names give the empty sequence.
            switch (propertyName)
            {
                case "class":  {
                    String className = this.getName();
                    return new StringValue(className);
                }

                case "implementation":  {
                    object implObject = this;
                    return new ObjectValue(implObject);
                }

                case "value":  {
                    return this.requiredValue;
                }

                default:  {
                    return EmptySequence.getInstance();
                }
            }
        }

        public virtual void setFlags(String flags)
        {
            this.flags = flags;
        }

        public virtual void setDoNotMerge(bool dont)
        {
            noMerge = dont;
        }

        public virtual bool isDoNotMerge()
        {
            return noMerge;
        }

        public virtual void addBranch(String pat)
        {
            try
            {
                // Wraps both sides in parentheses so each keeps its own grouping; for a current
                // value "a+" and pat "b" the new value is "(a+)|(b)".
                setValue("(" + getValue() + ")|(" + pat + ")");
                // Recompiles with no warnings list, so any regex warnings from the merged pattern
                // are not collected.
                compile(null);
            }
            catch (SchemaException e)
            {
                // we know the facet value is valid, so this can't happen
                throw new AssertionError(e);
            }
        }

        public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
        {
        }

        /// <summary>
        /// Needs compile to have run, since regex stays unset until then.
        /// </summary>
        public override bool testAtomicValue(net.sf.saxon.value.AtomicValue value)
        {
            // Tests the string value, not the canonical lexical form.
            return regex.matches(value.getStringValueCS());
        }

        public override Function getFacetAsFunctionItem()
        {
            // The function takes one argument, the property name, which FacetCallable forwards
            // unchanged to getFacetProperty.
            Callable callable = new PatternFacet.FacetCallable(this);
            return new CallableFunction(1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        /// <summary>
        /// Holds a reference to its facet so the function item reads the facet's current state at
        /// each call rather than a snapshot.
        /// </summary>
        private sealed class FacetCallable : Callable
        {
            private readonly PatternFacet facet;
            internal FacetCallable(PatternFacet facet)
            {
                this.facet = facet;
            }
            public Sequence call(XPathContext context, Sequence[] arguments)
            {
                return facet.getFacetProperty(context, arguments);
            }
        }
    }
}
