/*
 * Extends the base package loader so it can read extra expression kinds from an exported
 * stylesheet package. The static constructor registers one loader object per element name in the
 * shared expressionLoaders table, so the registrations happen once, when the type is first used.
 * Each loader reads attributes and child expressions from its element and builds the matching
 * expression. Work that needs the finished package, such as space-stripping and streaming
 * preparation, is handed to the loader as completion actions. makeFunction chooses the function
 * type from flag letters.
 */
using System.Text.RegularExpressions;
using com.weldelia.config;
using com.weldelia.ee.optim;
using com.weldelia.ee.stream;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.trans
{
    public class PackageLoaderEE : com.weldelia.trans.PackageLoaderPE
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static PackageLoaderEE()
        {
            // Each key is the element name in the export. The object stored under it is the one
            // whose loadFrom builds the expression for that element.
            PackageLoaderHE.expressionLoaders.put("gcEE", new PackageLoaderEntry());
            PackageLoaderHE.expressionLoaders.put("indexedFilter", new PackageLoaderEntry6());
            PackageLoaderHE.expressionLoaders.put("indexedFilter2", new PackageLoaderEntry2());
            PackageLoaderHE.expressionLoaders.put("indexedLookup", new PackageLoaderEntry3());
            PackageLoaderHE.expressionLoaders.put("stream", new PackageLoaderEntry4());
            PackageLoaderHE.expressionLoaders.put("switch", new PackageLoaderEntry5());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackageLoaderEE(EnterpriseConfiguration config) : base(config)
        {
        }

        /// <summary>
        /// Builds a general comparison from the op attribute, the first two child expressions and
        /// the comparer named by the comp attribute.
        /// </summary>
        private sealed class PackageLoaderEntry : PackageLoaderHE.ExpressionLoader
        {
            internal PackageLoaderEntry()
            {
            }

            public Expression loadFrom(PackageLoaderHE loader, NodeInfo element)
            {
                var op = element.getAttributeValue("", "op");
                // The op attribute holds an operator token, which getOperator turns into the
                // operator code the comparison needs.
                var ops = PackageLoaderHE.getOperator(op);
                var lhs = loader.getFirstChildExpression(element);
                var rhs = loader.getSecondChildExpression(element);
                var coll = element.getAttributeValue("", "comp");
			    var comparer = loader.makeAtomicComparer(coll, element);
			    var expression = new GeneralComparisonEE(lhs, ops, rhs);
			    // The comparer is attached after construction, so a comparison loaded here always
			    // carries the comparer named by the comp attribute.
			    expression.setAtomicComparer(comparer);
			    return expression;
            }
        }

        /// <summary>
        /// The first child must be a VariableReference and the second a ComparisonExpression. Any
        /// other kind fails the cast with an InvalidCastException.
        /// </summary>
        private sealed class PackageLoaderEntry6 : PackageLoaderHE.ExpressionLoader
        {
            internal PackageLoaderEntry6()
            {
            }

            public Expression loadFrom(PackageLoaderHE loader, NodeInfo element)
            {
                var baseExpression = loader.getFirstChildExpression(element);
                var filter = loader.getSecondChildExpression(element);
                var use = element.getAttributeValue("", "use");
                // The flag is true only for use="left". Any other value, or a missing attribute,
                // gives false.
                return new IndexedFilterExpression((VariableReference)baseExpression, (ComparisonExpression)filter, "left".Equals(use));
            }
        }

        /// <summary>
        /// Queued as a completion action. Its doAction copies the package's space-stripping rule
        /// into the stored parse options.
        /// </summary>
        private sealed class SpaceStrippingAction : Action
        {
            private readonly ParseOptions options;
            private readonly PackageLoaderHE loader;

            internal SpaceStrippingAction(ParseOptions options, PackageLoaderHE loader)
            {
                this.options = options;
                this.loader = loader;
            }

            public void doAction()
            {
                PackageLoaderEE.applySpaceStripping(options, loader);
            }
        }

        /// <summary>
        /// Keeps the stream instruction together with the Block that wraps it, so prepareStreaming
        /// can later swap the instruction for its prepared form.
        /// </summary>
        private sealed class StreamingAction : Action
        {
            private readonly StreamInstr instruction;
            private readonly PackageLoaderHE loader;
            private readonly Block block;

            internal StreamingAction(StreamInstr instruction, PackageLoaderHE loader, Block block)
            {
                this.instruction = instruction;
                this.loader = loader;
                this.block = block;
            }

            public void doAction()
            {
                PackageLoaderEE.prepareStreaming(instruction, loader, block);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void addSwitchCase(PackageLoaderHE loader, SwitchExpression.SwitchCaseInfo info, NodeInfo caseElement)
        {
            Expression valueExpression = loader.getFirstChildExpression(caseElement);
            AtomicValue value = (AtomicValue)((Literal)valueExpression).getValue();
            java.util.List values = info.values;
            values.add((object)value);
            info.actions.add((object)loader.getSecondChildExpression(caseElement));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void applySpaceStripping(ParseOptions options, PackageLoaderHE loader)
        {
            PackageData packageData = loader.getPackage();
            options.setSpaceStrippingRule(packageData.getSpaceStrippingRule());
            return;
        }

        private sealed class PackageLoaderEntry2 : PackageLoaderHE.ExpressionLoader
        {
            internal PackageLoaderEntry2()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Expression loadFrom(PackageLoaderHE loader, NodeInfo element)
            {
                // Reads the three child expressions by their role attribute rather than by their
                // position.
                Expression @base = loader.getExpressionWithRole(element, "base");
                Expression use = loader.getExpressionWithRole(element, "use");
                Expression search = loader.getExpressionWithRole(element, "search");
                string comp = element.getAttributeValue("", "comp");
                AtomicComparer atomicComparer = loader.makeAtomicComparer(comp, element);
                string flags = element.getAttributeValue("", "flags");
                // Any "u" in the flags turns on untyped conversion. For example, "su" gives true,
                // and missing flags give false.
                bool convertUntypedToOther = flags != null && flags.Contains("u");
                return new IndexedFilterExpression(@base, use, search, atomicComparer, convertUntypedToOther);
            }
        }

        private sealed class PackageLoaderEntry3 : PackageLoaderHE.ExpressionLoader
        {
            internal PackageLoaderEntry3()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Expression loadFrom(PackageLoaderHE loader, NodeInfo element)
            {
                // Always throws, so a package that contains this element cannot be loaded by this
                // loader.
                var msg = "indexedLookup expression is no longer supported: please recompile stylesheet";
                throw new XPathException(msg);
            }
        }

        private sealed class PackageLoaderEntry4 : PackageLoaderHE.ExpressionLoader
        {
            internal PackageLoaderEntry4()
            {
            }

            public Expression loadFrom(PackageLoaderHE loader, NodeInfo element)
            {
                // The license check runs before any attribute is read.
                loader.needsEELicense("streaming");
                var validation = loader.getIntegerAttribute(element, "validation");
                // A value of int.MinValue is treated as "no validation given", and the mode falls
                // back to STRIP.
                int validationMode = validation != int.MinValue ? validation : Validation.STRIP;

                SchemaType topLevelType = null;
                var structuredQName = loader.getQNameAttribute(element, "schemaType");
                if (structuredQName != null)
                {
                    topLevelType = loader.getConfiguration().getSchemaType(structuredQName);
                    // A schemaType attribute overrides any validation attribute and forces BY_TYPE
                    // validation against that type.
                    validationMode = Validation.BY_TYPE;
                }

                var parseOptions = new ParseOptions(loader.getConfiguration().getParseOptions());
                parseOptions.setSchemaValidationMode(validationMode);
                parseOptions.setTopLevelType(topLevelType);
                var flags = element.getAttributeValue("", "flags");
                // Space stripping is queued only when the flags contain "s". Null flags queue
                // nothing.
                if (flags != null && flags.Contains("s"))
                {
                    loader.addCompletionAction(new PackageLoaderEE.SpaceStrippingAction(parseOptions, loader));
                }

                var body = loader.getExpressionWithRole(element, "body");
                var href = loader.getExpressionWithRole(element, "href");
                var streamInstr = new StreamInstr(href, body, parseOptions);
                var accumulatorNames = element.getAttributeValue("", "accum");
                PackageLoaderHE.processAccumulatorList(loader, streamInstr, accumulatorNames);
                // The instruction is wrapped in a one-operand Block so there is an operand slot
                // that prepareStreaming can rewrite later.
                Expression[] operanda = new Expression[] { streamInstr };
                var block = new Block(operanda);
                loader.addCompletionAction(new PackageLoaderEE.StreamingAction(streamInstr, loader, block));
                return block;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void prepareStreaming(StreamInstr instruction, PackageLoaderHE loader, Block block)
        {
            Expression expression = instruction.prepareForStreaming((PackageData)loader.getPackStack().peek());
            var parentExpression = block.getParentExpression();
            if (parentExpression != null)
            {
                var operand = ExpressionTool.findOperand(parentExpression, block);
                if (operand != null)
                {
                    operand.setChildExpression(expression);
                }
            }
            else if ((object)expression != (object)instruction)
            {
                block.getOperanda()[0].setChildExpression(expression);
            }

            return;
        }

        private sealed class PackageLoaderEntry5 : PackageLoaderHE.ExpressionLoader
        {
            internal PackageLoaderEntry5()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Expression loadFrom(PackageLoaderHE loader, NodeInfo element)
            {
                // Builds a switch from a shared value expression, a default action and every case
                // child element, read in document order.
                var switchCaseInfo = new SwitchExpression.SwitchCaseInfo();
                var attributeValue = element.getAttributeValue("", "coll");
                // The collation is looked up from the coll attribute through the configuration.
                switchCaseInfo.collation = loader.getConfiguration().getCollation(attributeValue);
                switchCaseInfo.commonlhs = loader.getExpressionWithRole(element, "value");
                switchCaseInfo.defaultAction = loader.getExpressionWithRole(element, "default");
                // Only child elements named case in the export namespace are visited. Each one
                // goes through CaseConsumer into addSwitchCase.
                var axisIterator = element.iterateAxis(AxisInfo.CHILD, new NameTest(net.sf.saxon.type.Type.ELEMENT, "http://ns.weldelia.com/xslt/export", "case", loader.getConfiguration().getNamePool()));
                ((SequenceIterator)axisIterator).forEachOrFail(new PackageLoaderEE.CaseConsumer(loader, switchCaseInfo));
                // The index is built only after every case has been added to values and actions.
                switchCaseInfo.makeIndex();
                return new SwitchExpression(switchCaseInfo);
            }
        }

        /// <summary>
        /// Adapts addSwitchCase to the iterator's per-item callback and casts each item to
        /// NodeInfo.
        /// </summary>
        private sealed class CaseConsumer : ItemConsumer
        {
            private readonly PackageLoaderHE loader;
            private readonly SwitchExpression.SwitchCaseInfo info;

            internal CaseConsumer(PackageLoaderHE loader, SwitchExpression.SwitchCaseInfo info)
            {
                this.loader = loader;
                this.info = info;
            }

            public void accept(Item item)
            {
                PackageLoaderEE.addSwitchCase(loader, info, (NodeInfo)item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override UserFunction makeFunction(string flags)
        {
            // The match succeeds when flags contain any of A, I, F, S, D or C. For example, "pS"
            // gives a StreamableUserFunction and "p" defers to the base class. Null flags make
            // Regex.IsMatch throw.
            if (!Regex.IsMatch(flags, @"\A.*[AIFSDC].*\z"))
                return base.makeFunction(flags);
            
            return new com.weldelia.ee.stream.StreamableUserFunction();
        }
    }
}
