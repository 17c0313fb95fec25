using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using StringBuilder = java.lang.StringBuilder;
using BigDecimal = java.math.BigDecimal;
using Iterator = java.util.Iterator;
using StreamResult = javax.xml.transform.stream.StreamResult;
using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
using XPathExpression = net.sf.saxon.sxpath.XPathExpression;
using XPathVariable = net.sf.saxon.sxpath.XPathVariable;
using XPathStaticContext = net.sf.saxon.sxpath.XPathStaticContext;
using Console = System.Console;
using Environment = System.Environment;
using IList = System.Collections.IList;

namespace com.weldelia.schema
{
	/// <summary>Model group in a schema content model: maps to an XSD sequence</summary>
	[Serializable()]
	public class SequenceModelGroup:ModelGroup
	{
        /// <summary>Constructor for use when parsing a schema document</summary>
	
		[LineNumberTable(10)]
		public SequenceModelGroup():base()
		{
		}
		
		/// <summary>Say whether the model group is emptiable, that is, whether every
		/// particle it contains is emptiable</summary>
		/// <returns> true if the model group is emptiable</returns>
		[LineNumberTable(new byte[]{159, 159, 127, 1, 104, 130, 98})]
		[Throws(new System.String[]{
										   "net.sf.saxon.type.UnresolvedReferenceException"
									   })]
		public override bool isEmptiable()
		{
			// A sequence is emptiable only if every particle is, so the loop stops at the first
			// particle that needs content. An empty content model never enters the loop and counts
			// as emptiable.
			for (Iterator i = contentModel.iterator(); i.hasNext(); )
			{
				Particle p = (Particle) i.next();
				if (!p.isEmptiable())
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>Determine whether a model group is pointless, given the containing model
		/// group. This returns true if the model group is empty, contains exactly one particle,
		/// or is contained in another sequence.<br/>
		/// This method is used when assembling the content model; pointless model groups are collapsed.</summary>
		/// <param name="container"> the enclosing model group</param>
		/// <returns> true if the model group is pointless</returns>
		[LineNumberTable(31)]
		public override bool isPointless(ModelGroup container)
		{
			// The conditional operator binds more loosely than ||, so the three tests are combined
			// first and then mapped to 1 or 0. A group with zero or one particle, or one directly
			// inside another sequence, adds no structure of its own and can be collapsed.
			return (contentModel.size() == 0 || contentModel.size() == 1 || (container is SequenceModelGroup) ? 1 : 0) != 0;
		}
		
		/// <summary> <p><i>This method is part of the schema component model interface and is therefore
		/// <b>not intended for use by applications</b>. It may change or be removed in any future
		/// release without notice.</i></p>
		/// </summary>
		/// <param name="compiler"> the SchemaCompiler: used for reporting errors</param>
		[LineNumberTable(new byte[]{159, 182, 105, 108, 130})]
		[Throws(new System.String[]{
										   "net.sf.saxon.type.SchemaException"
									   })]
		public override bool validate(SchemaCompiler compiler)
		{
			// An xs:all group is not allowed inside a sequence. The error is reported and the
			// inherited checks are skipped.
			if (containsAll(false))
			{
				compiler.error("An <xs:sequence> model group must not contain an <xs:all> model group", this);
				return false;
			}
			return base.validate(compiler);
		}
		
		/// <summary> Get the name of the compositor as used in schema documents
		/// (such as "all", "choice", or "sequence")
		/// </summary>
		public override System.String getCompositorName()
		{
			return "sequence";
		}

        [HideFromJava]
        protected SequenceModelGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
	}

    /// <summary>This class is a model group composed using xsd:choice</summary>
    [Serializable()]
    public class ChoiceModelGroup:ModelGroup
    {
        /// <summary>Constructor for use when parsing a schema document</summary>
		[LineNumberTable(10)]
		public ChoiceModelGroup():base()
		{
		}
		
		/// <summary>Say whether the model group is emptiable, that is, whether at least one
		/// of the particles it contains is emptiable</summary>
		/// <returns> true if the model group is emptiable</returns>
		[LineNumberTable(new byte[]{159, 161, 127, 1, 104, 130, 98})]
		[Throws(new System.String[]{
										   "net.sf.saxon.type.UnresolvedReferenceException"
									   })]
		public override bool isEmptiable()
		{
			// A choice is emptiable if any one branch is. An empty choice has no branch and so is
			// not emptiable, which is the reverse of the sequence rule.
			for (Iterator i = contentModel.iterator(); i.hasNext(); )
			{
				Particle p = (Particle) i.next();
				if (p.isEmptiable())
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>Determine whether a model group is pointless, given the containing model
		/// group. This returns true if the model group is empty, contains exactly one particle,
		/// or is contained in another choice.<br/>
		/// This method is used when assembling the content model; pointless model groups are collapsed.</summary>
		/// <param name="container"> the enclosing model group</param>
		/// <returns> true if the model group is pointless</returns>
		[LineNumberTable(33)]
		public override bool isPointless(ModelGroup container)
		{
			// This is written as the negation of the non-pointless case. The group is pointless
			// when it is empty, when it has exactly one particle, or when its container is itself
			// a choice.
			return (contentModel.isEmpty() == false && contentModel.size() != 1 && !(container is ChoiceModelGroup) ? 0 : 1) != 0;
		}
		
		/// <summary> <p><i>This method is part of the schema component model interface and is therefore
		/// <b>not intended for use by applications</b>. It may change or be removed in any future
		/// release without notice.</i></p>
		/// </summary>
		[LineNumberTable(new byte[]{159, 131, 163, 99, 127, 1, 103, 130, 127, 1, 104, 134, 98})]
		public override void  markVulnerableSubParticles(bool isRepeatable)
		{
			// When the choice can repeat, every direct branch is marked vulnerable.
			if (isRepeatable)
			{
				for (Iterator i = contentModel.iterator(); i.hasNext(); )
				{
					Particle p = (Particle) i.next();
					p.setVulnerable(true);
				}
			}
			// Nested model groups are always asked to mark their own sub-particles, whether or not
			// this choice repeats.
			for (Iterator i = contentModel.iterator(); i.hasNext(); )
			{
				Particle p = (Particle) i.next();
				if (p is ModelGroupParticle)
				{
					p.markVulnerableSubParticles();
				}
			}
		}
		
		/// <summary> <p><i>This method is part of the schema component model interface and is therefore
		/// <b>not intended for use by applications</b>. It may change or be removed in any future
		/// release without notice.</i></p>
		/// </summary>
		/// <param name="compiler"> the SchemaCompiler: used for reporting errors</param>
		[LineNumberTable(new byte[]{16, 105, 108, 130})]
		[Throws(new System.String[]{
										   "net.sf.saxon.type.SchemaException"
									   })]
		public override bool validate(SchemaCompiler compiler)
		{
			// An xs:all group is not allowed inside a choice either. The error is reported and the
			// inherited checks are skipped.
			if (containsAll(false))
			{
				compiler.error("A choice model group must not contain an <xs:all> model group", this);
				return false;
			}
			return base.validate(compiler);
		}
		
		/// <summary> Get the name of the compositor as used in schema documents
		/// (such as "all", "choice", or "sequence")
		/// </summary>
		public override System.String getCompositorName()
		{
			return "choice";
		}

        [HideFromJava]
        protected ChoiceModelGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>An xs:assert declaration on an XSD 1.1 element type definition</summary>
    [Serializable()]
    [Implements(new string[] {
                                              "net.sf.saxon.type.SchemaComponent","com.weldelia.schema.SerializableSchemaComponent"
                                          })]
    public class Assertion:SchemaStructure, java.io.Serializable.__Interface, net.sf.saxon.type.SchemaComponent, SerializableSchemaComponent
    {
        // Static accessor that gives code outside this class read access to the private condition
        // text.
        [LineNumberTable(37)]
        [Modifiers(Modifiers.Static | Modifiers.Synthetic)]
        internal static System.String ReadConditionText(Assertion a)
        {
            return a.conditionText;
        }
        
        // Static accessor that gives code outside this class read access to the private static
        // context.
        [LineNumberTable(37)]
        [Modifiers(Modifiers.Static | Modifiers.Synthetic)]
        internal static XPathStaticContext ReadStaticContext(Assertion a)
        {
            return a.staticContext;
        }
        
        // The internal expression of this compiled condition alone decides equality and hashing.
        private XPathExpression condition;
    
        private XPathVariable valueVariable;

        // Maps each declared parameter name to the variable it is bound through when the assertion
        // is evaluated.
        [Signature("Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/sxpath/XPathVariable;>;")]
        private java.util.Map declaredParams;

        private System.String conditionText;

        private System.String message;

        private XPathStaticContext staticContext;

        [LineNumberTable(new byte[]{6, 104, 103, 103, 103, 104, 104})]
        [Signature("(Lcom/weldelia/config/EnterpriseConfiguration;Lnet/sf/saxon/sxpath/XPathExpression;Lnet/sf/saxon/sxpath/XPathVariable;Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/sxpath/XPathVariable;>;Ljava/lang/String;)V")]
        public Assertion(EnterpriseConfiguration config, XPathExpression condition, XPathVariable valueVariable, java.util.Map @params, System.String text)
        {
            setConfiguration(config);
            this.condition = condition;
            this.valueVariable = valueVariable;
            declaredParams = @params;
            conditionText = text;
        }

        /// <summary> Get the XPath expression that forms the body of the assertion</summary>
        /// <returns> the expression in the form of an {@link XPathExpression}
        /// </returns>
        public virtual net.sf.saxon.sxpath.XPathExpression getCondition()
        {
            return condition;
        }

        /// <summary> Set the message associated with this constraint</summary>
        /// <param name="message">the message declared using the <code>message</code> attribute on the xsc:constraint element
        /// </param>
        public virtual void setMessage(System.String message)
        {
            this.message = message;
        }

        /// <summary> Get the message associated with this constraint, if any</summary>
        /// <returns> the message declared using the <code>message</code> attribute on the xsc:constraint element,
        /// or null if not present
        /// </returns>
        public virtual System.String getMessage()
        {
            return message;
        }

        /// <summary> Set the static context used to compile this condition</summary>
        /// <param name="staticContext">the static context
        /// </param>
        public virtual void setStaticContext(net.sf.saxon.sxpath.XPathStaticContext staticContext)
        {
            this.staticContext = staticContext;
        }

        /// <summary> Get the static context used to compile this condition</summary>
        /// <returns> the static context
        /// </returns>
        public virtual net.sf.saxon.sxpath.XPathStaticContext getStaticContext()
        {
            return staticContext;
        }

        /// <summary>
        /// Test a candidate sequence to see if it satisfies the assertion
        /// </summary>
        /// <param name="contextItem">the context item on which the assertion is to be evaluated
        /// </param>
        /// <param name="value"> the actual value supplied as an instance of the value variable</param>
        /// <param name="rules">the conversion rules to be used</param>
        /// <returns> null if the test passes; if the assertion is a call on empty(), the offending items
        /// (at most 100); otherwise an empty list if the test fails</returns>
        [LineNumberTable(new byte[]{98, 139, 108, 103, 108, 110, 247, 71, 127, 10, 116, 111, 100, 140, 143, 247, 69, 226, 61, 130, 178, 108, 246, 69, 237, 76, 104, 191, 14, 109, 108, 112, 111, 99, 131, 105, 112, 130, 100, 137, 106, 98, 159, 5, 115, 157, 191, 1, 162, 184, 2, 193})]
        [Signature("(Lnet/sf/saxon/om/Item;Lnet/sf/saxon/om/Sequence;Lnet/sf/saxon/lib/ConversionRules;)Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
        public virtual java.util.List test(net.sf.saxon.om.Item contextItem, net.sf.saxon.om.Sequence value, net.sf.saxon.lib.ConversionRules rules)
        {
            net.sf.saxon.Controller controller;
            net.sf.saxon.Configuration config;
            net.sf.saxon.type.ValidationParams validationParams;

            net.sf.saxon.sxpath.XPathDynamicContext context;
            // Only a ValidationContext supplies a controller and validation parameters. With any
            // other conversion rules, evaluation uses a bare dynamic context and no declared
            // parameter is bound.
            if (rules is com.weldelia.validate.ValidationContext)
            {
                try
                {
                    controller = ((com.weldelia.validate.ValidationContext) rules).getController();
                    config = controller.getConfiguration();
                    validationParams = ((com.weldelia.validate.ValidationContext) rules).getValidationParams();
                    context = condition.createDynamicContext(controller, contextItem);
                    context.setURIResolver(new ValidatingUriResolver(this, controller.getConfiguration()));
                    // Each declared parameter takes the value supplied under its name in the
                    // validation parameters, or its own default when none is supplied.
                    for (java.util.Iterator iter = declaredParams.keySet().iterator(); iter.hasNext(); )
                    {
                        net.sf.saxon.om.StructuredQName qName = (net.sf.saxon.om.StructuredQName) iter.next();
                        net.sf.saxon.sxpath.XPathVariable var = (net.sf.saxon.sxpath.XPathVariable) declaredParams.get(qName);
                        net.sf.saxon.om.Sequence actual = (net.sf.saxon.om.Sequence) validationParams.get(qName);
                        if (actual != null)
                        {
                            context.setVariable(var, actual);
                        }
                        else
                        {
                            context.setVariable(var, var.getDefaultValue());
                        }
                    }
                }
                catch (net.sf.saxon.trans.XPathException ex)
                {
                    net.sf.saxon.trans.XPathException err = ex;
                    // Setup failures are rethrown unchecked with only the message kept, so no
                    // XPathException escapes from this stage.
                    throw new java.lang.IllegalStateException(java.lang.Throwable.instancehelper_getMessage(err));
                }
            }
            else
            {
                context = condition.createDynamicContext();
                config = condition.getInternalExpression().getExecutable().getConfiguration();
            }
            context.setURIResolver(new DefaultUriResolver(this, config));
            try
            {
                if (getValueVariable() != null)
                {
                    // A null value is bound as the empty sequence, so the condition always sees a
                    // sequence.
                    context.setVariable((net.sf.saxon.sxpath.XPathVariable)(getValueVariable()), (net.sf.saxon.om.Sequence) (value != null ? value : net.sf.saxon.value.EmptySequence.getInstance()));
                }
                // if the condition is a call on empty(), return the items that make it fail
                net.sf.saxon.expr.Expression exp = condition.getInternalExpression();
                // When the whole condition is a call on empty(), its argument is evaluated
                // directly. This collects the items that make the assertion false, not just a
                // boolean outcome.
                if (exp is net.sf.saxon.functions.Empty)
                {
                    net.sf.saxon.expr.Expression arg = ((net.sf.saxon.functions.Empty)exp).getArguments()[0];
                    net.sf.saxon.om.SequenceIterator iter = arg.iterate(context.getXPathContextObject());
                    int i = 0;
                    java.util.ArrayList badBoys = null;
                    while (true)
                    {
                        net.sf.saxon.om.Item next = iter.next();
                        if (next == null)
                        {
                            break;
                        }
                        // The counter is tested before an item is added, so at most 100 items are
                        // collected and the 101st ends the loop.
                        if (i++ >= 100)
                        {
                            break;
                        }
                        // The list is created lazily. If the argument yields no items, null is
                        // returned, which callers read as a pass.
                        if (badBoys == null)
                        {
                            badBoys = new java.util.ArrayList(20);
                        }
                        badBoys.add(next);
                    }
                    return badBoys;
                }
                // null means the condition held, and an empty list means it failed.
                if (net.sf.saxon.expr.parser.ExpressionTool.effectiveBooleanValue(condition.iterate(context)))
                {
                    return null;
                }
                else
                {
                    return java.util.Collections.emptyList();
                }
            }
            catch (net.sf.saxon.trans.XPathException ex)
            {
                // A dynamic error in the condition is reported as a warning and counted as a
                // failure of the assertion. A failure to deliver the warning is ignored.
                net.sf.saxon.trans.XPathException err = ex;
                try
                {
                    context.getErrorListener().warning(err);
                }
                catch (javax.xml.transform.TransformerException canBeIgnored)
                {
                }
                return java.util.Collections.emptyList();
            }
        }

        /// <summary> Computes a hash code. This is used in comparing two particles
        /// for equivalence. Two Assertions must have the same hashCode() as well
        /// as satisfying the equals() method</summary>
        [LineNumberTable(239)]
        public override int hashCode()
        {
            // This must stay consistent with equals. Both depend only on the condition's internal
            // expression, so two assertions with equal expressions are equal whatever their
            // messages or static contexts.
            return condition.getInternalExpression().hashCode();
        }

        /// <summary> Determines whether two Assersions are equivalent (corresponding
        /// to the equals() method on Java objects). Two Assertions are equivalent if
        /// they are the same expression</summary>
        /// <param name="other">the other Assertion to be compared with this one
        /// </param>
        [LineNumberTable(248)]
        public override bool equals(System.Object other)
        {
            return (other is Assertion && condition.getInternalExpression().equals(((Assertion) other).condition.getInternalExpression())) ? true : false;
        }

        /// <summary>
        /// Serialize the assertion using the supplied schema model serializer
        /// </summary>
        [LineNumberTable(new byte[]{160, 143, 107, 113, 113, 118, 118, 102})]
        [Throws(new System.String[]{
                                                 "net.sf.saxon.trans.XPathException"
                                             })]
        public virtual void  serialize(SchemaModelSerializer serializer)
        {
            serializer.startElement("assertion");
            // The test text may use namespace prefixes, so the bindings from the static context
            // are written with it. staticContext must be set before serializing, as it is
            // dereferenced here and below.
            serializer.emitNamespaceContext(staticContext.getNamespaceResolver());
            serializer.emitAttribute("test", getConditionText());
            serializer.emitAttribute("defaultNamespace", staticContext.getDefaultElementNamespace());
            serializer.emitAttribute("xml:base", staticContext.getBaseURI());
            serializer.endElement();
        }

        [LineNumberTable(new byte[] { 160, 152, 231, 79 })]
        public virtual net.sf.saxon.om.FunctionItem getComponentAsFunction()
        {
            // Wraps this assertion as an anonymous function item of arity 1.
            return new com.weldelia.functions.hof.CallableFunctionItem(null, 1,
                new ComponentFunctionCallable(this),
                net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        /// <summary>Get the XPath text defining the test
        /// </summary>
        /// <returns> the text of the expression
        /// </returns>
        public virtual System.String getConditionText()
        {
            return conditionText;
        }

        /// <summary>
        /// Get the variable used to refer to the value (bound to the value of the node being tested)
        /// </summary>
        /// <returns> the variable used to refer to the value
        /// </returns>
        public virtual net.sf.saxon.sxpath.XPathVariable getValueVariable()
        {
            return valueVariable;
        }

        /// <summary> <p><i>This method is part of the schema component model interface and is therefore
        /// <b>not intended for use by applications</b>. It may change or be removed in any future
        /// release without notice.</i></p>
        /// </summary>
        [HideFromJava]
        protected Assertion(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
