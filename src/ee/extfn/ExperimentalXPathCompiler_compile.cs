/*
 * Compiles one XPath expression or pattern taken from a SEF element into exported SEF plus a
 * static type. compileXPath picks or builds a static context, parses, type-checks against an
 * item() context, and numbers variable slots after the local variables already in use. It then
 * writes the expression tree through an ExpressionPresenter into a tree built by the controller.
 * The result is a map whose key expr holds the exported element and whose key type holds the
 * static type as marshalled text. parseSequenceType separately parses a SequenceType string
 * against a node's in-scope namespaces and returns its map form.
 */
using System;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.sxpath;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
    public partial class ExperimentalXPathCompiler
    {
        // Compile an XPath expression

        public virtual MapItem compileXPath(
            XPathContext context, String exprText, NodeInfo sefElement, MapItem localVariableMap, NodeInfo nsAttribute)
        {
            try 
            {
                Controller controller = context.getController();
                SEFStaticContext senv;
                // A uniform context is reused for every expression, so only its local variable map
                // is swapped in. Namespaces, defaults and collation stay those of the element it
                // was built from, not those of sefElement.
                if (uniformStaticContext != null) {
                    senv = uniformStaticContext;
                    senv.setLocalVariableMap(localVariableMap);
                } else {
                    // Otherwise a fresh context is built for this element; its namespace bindings
                    // still go through the compiler's shared cache.
                    senv = new SEFStaticContext(this, sefElement, localVariableMap, nsAttribute);
                }

                Expression exp0;
                try {
                    // Elements with local name pattern hold match patterns, which are parsed with
                    // Pattern.make rather than as expressions.
                    if ("pattern".Equals(sefElement.getLocalPart())) {
                        exp0 = Pattern.make(exprText, senv, null);
                    } else {
                        // The expression counts as catchable when sefElement has any ancestor
                        // element named catch, in any namespace; make turns this into a parser
                        // catch depth.
                        bool catchable = sefElement.iterateAxis(
                            AxisInfo.ANCESTOR, new LocalNameTest(
                                config.getNamePool(),
                                net.sf.saxon.type.Type.ELEMENT, "catch")).next() != null;
                        // Only the exact attribute value true enables empty expressions; an absent
                        // or different value gives false.
                        bool allowEmpty = "true".Equals(sefElement.getAttributeValue("", "allowEmpty"));
                        exp0 = ExperimentalXPathCompiler.make(
                            exprText, senv, catchable, allowEmpty);
                    }
                } catch (XPathException err) {
                    // A parse error is rewrapped with the expression text and a fixed error code,
                    // which replaces the original error's code.
                    XPathException e = new XPathException(
                        "Error in XPath expression {" + exprText + "}: " + err.getMessage());
                    e.setErrorCode("XTDE3160");
                    throw e;
                }


                // type-check the expression.
                ExpressionVisitor visitor = new ExpressionVisitor(config);
                visitor.setStaticContext(senv);
                // Nothing is known about the context item, so type-checking starts from item().
                ItemType contextItemType = AnyItemType.getInstance();
                exp0 = exp0.typeCheck(visitor, new ContextItemStaticInfo(contextItemType, false));

                // Slots 0 to size-1 belong to the variables in localVariableMap, so new bindings
                // are numbered after them. For example, with three locals the first let variable
                // gets slot 3.
                int nextFree = localVariableMap.size();
                nextFree = allocateSlots(exp0, nextFree, config.makeSlotManager());

                // Export the expression to SEF
                net.sf.saxon.@event.Builder destination = controller.makeBuilder();
                // The export targets JavaScript with static types added, and static-context
                // details are left out of the exported tree.
                destination.setTiming(false);
                ExpressionPresenter presenter = new ExpressionPresenter(config, destination);
                presenter.setDefaultNamespace("http://ns.weldelia.com/xslt/export");
                ExpressionPresenter.ExportOptions options = new ExpressionPresenter.ExportOptions();
                options.suppressStaticContext = true;
                options.target = "JS";
                options.targetVersion = 2;
                options.addStaticType = true;
                presenter.setOptions(options);
                exp0.export(presenter);
                // Closing the builder completes the tree before its root is read below.
                destination.close();

                // The exported expression is the first child of the built document root.
                NodeInfo exported = destination.getCurrentRoot().iterateAxis(AxisInfo.CHILD).next();
                
                // The static type is turned into its map form and then into a string value by the
                // marshaller.
                StringValue type = ExperimentalSequenceTypeMarshaller.unmarshal(
                    makeMap(exp0.getStaticType()));

                var result = new DictionaryMap();
                result.initialPut("expr", exported);
                result.initialPut("type", type);
                return result;
            }
            catch (Exception err) {
                throw err;
            }
        }

        // Debug
        public static void breakpoint(String s)
        {
            java.lang.System.err.println(s);
        }

        // Debug
        public static void stackTrace(XPathContext context)
        {
            StandardErrorListener.printStackTrace(context, context.getConfiguration().getLogger(), 2);
        }

        // Parse a sequence type and return its map representation
        public static MapItem parseSequenceType(
            XPathContext context, String input, NodeInfo nsContext, String xpathDefaultNamespace)
        {
            try {
                // A fresh context whose resolver maps the unprefixed default to
                // xpathDefaultNamespace, or to no namespace when that is null, and other prefixes
                // to nsContext's in-scope namespaces.
                IndependentContext env = new IndependentContext(context.getConfiguration());
                env.setNamespaceResolver(new SequenceTypeNamespaceResolver(xpathDefaultNamespace, nsContext));
                XPathParser parser = new XPathParser();
                // Sequence types are parsed with XPath 3.1 syntax.
                parser.setLanguage(XPathParser.XPATH, 31);
                SequenceType st = parser.parseSequenceType(input, env);
                return makeMap(st);
            } catch (XPathException ex) {
                throw ex;
            }
        }
    }
}
