/*
 * Implements a serialize function that turns a sequence into one string. Each node is written as
 * XML text through the configuration's serializer factory, atomic and object values contribute
 * their string value, and items are joined by single spaces. Output properties default to the xml
 * method unless a serialization-parameters element is supplied, in which case they come from
 * SerializationParamsHandler. Both evaluateItem, which evaluates the argument expressions itself,
 * and call, which receives already evaluated sequences, hand the same three inputs to
 * evalSerialize. Errors raised there carry this call's location and the dynamic context.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.functions.xpath3
{
    [Serializable]
    [Implements(new string[] { "net.sf.saxon.expr.Callable" })]
    public class Serialize : net.sf.saxon.functions.SystemFunctionCall, net.sf.saxon.expr.Callable
    {
        public static void EmptyInit()
        {
        }

        [LineNumberTable(new byte[]
		{
			9, 107, 151, 103, 99, 133, 99, 141, 130, 107,
			136, 117, 181, 103, 114, 99, 191, 14, 181, 103,
			104, 104, 201, 103, 136, 109, 109, 109, 148, 106,
			105, 103, 112, 103, byte.MaxValue, 3, 73, byte.MaxValue,
			14, 56, 98, 105, 141, 110, 108, 185, 114, 142,
			159, 8, 101, 127, 39, 98, 104, 104
		})]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        private net.sf.saxon.value.StringValue evalSerialize(net.sf.saxon.om.SequenceIterator input, net.sf.saxon.om.NodeInfo paramsElement, net.sf.saxon.expr.XPathContext context)
        {
            // Any XPathException from the loop is given this call as location and the current
            // context before being rethrown unchanged.
            try
            {
                net.sf.saxon.tree.util.FastStringBuffer serializedValue = new net.sf.saxon.tree.util.FastStringBuffer(1024);
                // A space goes between items but not before the first, so the items 1, "a" and 3
                // give "1 a 3", and empty input gives an empty string.
                bool firstOne = true;
                net.sf.saxon.om.Item item;
                while (true)
                {
                    item = input.next();
                    if (item == null)
                    {
                        break;
                    }
                    if (!firstOne)
                    {
                        serializedValue.append(" ");
                    }
                    else
                    {
                        firstOne = false;
                    }
                    if (item is net.sf.saxon.om.NodeInfo)
                    {
                        net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo)item;
                        // Node kinds 2 and 13 are rejected with SENR0001 before any output
                        // properties are built.
                        if (node.getNodeKind() == 2 || node.getNodeKind() == 13)
                        {
                            throw new net.sf.saxon.trans.XPathException("Attribute and namespace nodes cannot be serialized", "SENR0001");
                        }
                        java.util.Properties outputProperties = new java.util.Properties();
                        outputProperties.setProperty("method", "xml");
                        // When a parameter element is given, the handler's properties replace the
                        // whole set, so the xml method above survives only if the handler supplies
                        // it.
                        if (paramsElement != null)
                        {
                            // The element must be kind 1 with this namespace and local name, or
                            // XPTY0004 is raised; the check runs per node, so input with no nodes
                            // never validates the second argument.
                            if (paramsElement.getNodeKind() != 1 || !"http://www.w3.org/2010/xslt-xquery-serialization".Equals(paramsElement.getURI()) || !"serialization-parameters".Equals(paramsElement.getLocalPart()))
                            {
                                throw new net.sf.saxon.trans.XPathException("Second argument to fn:serialize() must be an element named {http://www.w3.org/2010/xslt-xquery-serialization}serialization-parameters", "XPTY0004");
                            }
                            com.weldelia.serialize.SerializationParamsHandler paramsHandler = new com.weldelia.serialize.SerializationParamsHandler();
                            // The handler receives this call as its locator before it reads the
                            // parameters.
                            paramsHandler.setLocator(this);
                            paramsHandler.setSerializationParams(paramsElement);
                            outputProperties = paramsHandler.getSerializationProperties();
                        }

                        try
                        {
                            java.io.StringWriter writer = new java.io.StringWriter();
                            // Output is redirected on a fresh minor context rather than on the
                            // caller's context, so the caller keeps its own receiver.
                            net.sf.saxon.expr.XPathContextMinor newContext = context.newMinorContext();
                            net.sf.saxon.lib.SerializerFactory sf = context.getConfiguration().getSerializerFactory();
                            net.sf.saxon.@event.PipelineConfiguration pipe = context.getConfiguration().makePipelineConfiguration();
                            pipe.setController(context.getController());
                            // The receiver writes into the StringWriter using the chosen output
                            // properties.
                            net.sf.saxon.@event.Receiver receiver = sf.getReceiver((javax.xml.transform.Result)new javax.xml.transform.stream.StreamResult((java.io.Writer)writer), pipe, outputProperties);
                            ((net.sf.saxon.expr.XPathContext)newContext).changeOutputDestination(receiver, null);
                            net.sf.saxon.@event.SequenceReceiver @out = ((net.sf.saxon.expr.XPathContext)newContext).getReceiver();
                            // The receiver is opened, the node copied into it, and then closed;
                            // the writer's text is read only after close.
                            @out.open();
                            node.copy(@out, 6, this.locationId);
                            @out.close();
                            serializedValue.append(writer.ToString());
                            // Skips the atomic-value test below, because this item has already
                            // been handled as a node.
                            continue;
                        }
                        catch (Exception ex3)
                        {
                            // A failure that does not map to a Java exception is rethrown as it
                            // is; an XPathException passes through, and any other exception is
                            // wrapped with code SEPM0016.
                            java.lang.Exception ex2 = IKVM.Runtime.ByteCodeHelper.MapException<java.lang.Exception>(ex3, IKVM.Runtime.ByteCodeHelper.MapFlags.None);
                            if (ex2 == null)
                            {
                                throw;
                            }
                            if (ex2 is net.sf.saxon.trans.XPathException)
                            {
                                throw (net.sf.saxon.trans.XPathException)ex2;
                            }
                            net.sf.saxon.trans.XPathException ex5 = new net.sf.saxon.trans.XPathException("Serialization unsuccessful", ex2);
                            ex5.setErrorCode("SEPM0016");
                            throw ex5;
                        }
                    }
                    // Atomic and object values add their plain string value, so the string a<b
                    // adds the text a<b with no escaping.
                    if (item is net.sf.saxon.value.AtomicValue || item is net.sf.saxon.value.ObjectValue)
                    {
                        serializedValue.append(item.getStringValue());
                        continue;
                    }
                    else
                    {
                        // Any other item, such as a function item, is rejected with SENR0001.
                        throw new net.sf.saxon.trans.XPathException("Function items cannot be serialized", "SENR0001");
                    }
                }
                return new net.sf.saxon.value.StringValue(serializedValue.condense());
            }
            catch (net.sf.saxon.trans.XPathException ex10)
            {
                ex10.maybeSetLocation(this);
                ex10.maybeSetContext(context);
                throw;
            }
        }

        [LineNumberTable(47)]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual net.sf.saxon.value.StringValue evaluateItem(net.sf.saxon.expr.XPathContext context)
        {
            // With one argument the parameter element is null; otherwise the second argument is
            // evaluated to a single item and cast to NodeInfo.
            return this.evalSerialize(((net.sf.saxon.expr.Expression)this.argument[0]).iterate(context), (this.argument.Length == 1) ? null : ((net.sf.saxon.om.NodeInfo)this.argument[1].evaluateItem(context)), context);
        }

        [LineNumberTable(new byte[]
		{
			159, 173, 136
		})]
        public Serialize()
        {
            // The location id starts at 0 and is later passed to node.copy when each node is
            // serialized.
            this.locationId = 0;
        }
        // Returning the call itself means it is never folded into a constant at compile time, even
        // when its arguments are constant.
        public override net.sf.saxon.expr.Expression preEvaluate(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
        {
            return this;
        }

        [LineNumberTable(52)]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
        {
            // Only the first item of the second argument is used as the parameter element.
            return this.evalSerialize(arguments[0].iterate(), (arguments.Length == 1) ? null : ((net.sf.saxon.om.NodeInfo)arguments[1].head()), context);
        }

        [HideFromJava]
        static Serialize()
        {
            // Runs the base class's static setup once, when this type is first used.
            net.sf.saxon.functions.SystemFunctionCall.afr();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(31)]
        [NameSig("evaluateItem", "(Lnet.sf.saxon.expr.XPathContext;)Lnet.sf.saxon.om.Item;")]
        public virtual net.sf.saxon.om.Item EvaluateAsItem(net.sf.saxon.expr.XPathContext x0)
        {
            // Lets callers that expect an Item result reach evaluateItem.
            return evaluateItem(x0);
        }

        // Used when an instance is rebuilt from serialized data; all state is restored by the base
        // constructor.
        [HideFromJava]
        protected Serialize(SerializationInfo info, StreamingContext context) : 
                base(info, context)
        {
        }

        // Nothing in this class changes the value after the constructor sets it.
        internal int locationId;
    }
}
