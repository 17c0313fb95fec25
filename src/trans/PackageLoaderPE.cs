/*
 * Extends a base package loader so that it can rebuild extra expression kinds from an exported
 * package tree, such as function coercions, currying, partial application, dynamic XPath
 * evaluation, Java extension calls, assignment and loops. The static constructor maps element
 * local names to small loader objects in the inherited expressionLoaders table. Each loader object
 * forwards to a static method that reads the element's attributes and child expressions and
 * returns the rebuilt Expression. Where the target of a reference may not be loaded yet, the
 * method stores an Action in completionActions or adds the reference to the list on top of fixups,
 * so it can be bound afterwards. Three overrides change how the base reads schema imports, creates
 * user functions and binds function references.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.config;
using com.weldelia.expr;
using com.weldelia.functions.hof;
using com.weldelia.xsltextn.instruct;
using ikvm.@internal;
using ikvm.runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.style;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using java.lang;
using java.util;
using StringBuilder = java.lang.StringBuilder;
using ArrayList = java.util.ArrayList;
using LinkedList = java.util.LinkedList;
using Iterator = java.util.Iterator;

namespace com.weldelia.trans
{
    /// <summary>
    /// Adds the extra element kinds and overrides on top of the base loader, reusing its helpers
    /// for attributes, child expressions and sequence types.
    /// </summary>
    public class PackageLoaderPE : PackageLoaderHE
    {

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PackageLoaderPE(ProfessionalConfiguration config) : base(config)
	{
	}

	/// <summary>
	/// Registers loaders in expressionLoaders, which every instance reads. Each key must equal the
	/// local name of the exported element it handles, and putting an existing key replaces the
	/// earlier loader.
	/// </summary>
	static PackageLoaderPE()
	{
		expressionLoaders.put("acFnRef", new AtomicConstructorRefLoader());
		expressionLoaders.put("assign", new AssignLoader());
		expressionLoaders.put("coercedFn", new CoercedFunctionLoader());
		expressionLoaders.put("curriedFunc", new CurriedFunctionLoader());
		expressionLoaders.put("do", new DoLoader());
		expressionLoaders.put("evaluate", new EvaluateLoader());
		expressionLoaders.put("fnCoercer", new FnCoercerLoader());
		expressionLoaders.put("fnRef", new SystemFunctionRefLoader());
		expressionLoaders.put("inlineFn", new UserFunctionRefLoader());
		expressionLoaders.put("javaCall", new JavaCallLoader());
		expressionLoaders.put("origF", new OriginalFunctionLoader());
		expressionLoaders.put("partialApply", new PartialApplyLoader());
		expressionLoaders.put("ufRef", new VariableRefLoader());
		expressionLoaders.put("while", new WhileLoader());
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void fixupCoercedFunction(CoercedFunction coerced, PackageLoaderHE pkgLoader, SymbolicName name)
	{
		coerced.setTargetFunction((net.sf.saxon.om.Function)pkgLoader.userFunctions.get(name));
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void fixupAssign(StructuredQName qName, PackageLoaderHE pkgLoader, Assign assign)
	{
		// Rebuilds the symbolic name of the global variable from its QName so the variable can be
		// found as a component of the package being loaded.
		SymbolicName name = new SymbolicName(206, qName);
		// Expects the package to hold a component for this name already, which is why this runs as
		// a completion action and not inside loadAssign.
		GlobalVariable variable = (GlobalVariable)pkgLoader.getPackage().getComponent(name).getActor();
		assign.fixup(variable);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadAtomicConstructorRef(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		StructuredQName typeName = pkgLoader.getQNameAttribute(expr, "name");
		SchemaType type = pkgLoader.getConfiguration().getSchemaType(typeName);
		// A missing type also ends here, because null fails the type test. For example, a name
		// that resolves to a complex type gives "No atomic type … found".
		if (!(type is AtomicType))
		{
			throw new XPathException(new StringBuilder().append("No atomic type ").append(typeName.getEQName()).append(" found").ToString());
		}
		AtomicConstructorFunction constructor = new AtomicConstructorFunction((AtomicType)type, null);
		// The constructor is returned as a function literal, so it is used as a function item and
		// not called.
		return new FunctionLiteral(constructor);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadAssign(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		// The license check comes before any attribute is read, so an unlicensed load fails before
		// it builds anything.
		pkgLoader.needsPELicense("saxon:assign");
		StructuredQName qName = pkgLoader.getQNameAttribute(expr, "name");
		Expression select = pkgLoader.getFirstChildExpression(expr);
		Assign assign = new Assign(select);
		// The Assign is returned without its variable; AssignFixup binds the global variable
		// later, once it has been loaded.
		pkgLoader.completionActions.add(new AssignFixup(qName, pkgLoader, assign));
		return assign;
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadCoercedFunction(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		ItemType type = pkgLoader.parseItemTypeAttribute(expr, "type");
		Expression target = pkgLoader.getFirstChildExpression(expr);
		CoercedFunction coerced;
		// Only two child forms are accepted. A reference to a user function gets its target later
		// through TargetFunctionFixup. A function literal already holds its function, so the
		// target is passed in now. Any other child raises AssertionError.
		if (target is UserFunctionReference)
		{
			coerced = new CoercedFunction((SpecificFunctionType)type);
			SymbolicName name = ((UserFunctionReference)target).getSymbolicName();
			pkgLoader.completionActions.add(new TargetFunctionFixup(coerced, pkgLoader, name));
		}
		else if (target is FunctionLiteral)
		{
			net.sf.saxon.om.Function fn = (net.sf.saxon.om.Function)((Literal)target).getValue();
			coerced = new CoercedFunction(fn, (SpecificFunctionType)type);
		}
		else
		{
			throw new AssertionError();
		}
		// The coerced function is wrapped as a literal value, so it is not evaluated again at run
		// time.
		return Literal.makeLiteral(coerced);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadCurriedFunction(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		Expression target = pkgLoader.getFirstChildExpression(expr);
		// The first child must load as a literal whose value is a function item; any other form
		// fails on the casts.
		net.sf.saxon.om.Function fn = (net.sf.saxon.om.Function)((Literal)target).getValue();
		NodeInfo argsElement = pkgLoader.getChild(expr, 1);
		int count = 0;
		// The first pass only counts child elements so the array can be sized. The iterator is
		// then made again for the second pass.
		AxisIterator kids = argsElement.iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
		while (kids.next() != null)
		{
			count++;
		}
		net.sf.saxon.om.Sequence[] boundArgs = new net.sf.saxon.om.Sequence[count];
		kids = argsElement.iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
		count = 0;
		NodeInfo child;
		while ((child = kids.next()) != null)
		{
			// An element named x marks an argument left open and stays null. For example, children
			// x and then a literal 5 give boundArgs [null, 5], which fixes the second argument and
			// leaves the first one free.
			if (String.instancehelper_equals(child.getLocalPart(), "x"))
			{
				boundArgs[count++] = null;
			}
			else
			{
				Expression arg = pkgLoader.loadExpression(child);
				// Every bound argument must load as a Literal; its value is stored and not the
				// expression.
				boundArgs[count++] = ((Literal)arg).getValue();
			}
		}
		CurriedFunction curried = new CurriedFunction(fn, boundArgs);
		return Literal.makeLiteral(curried);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadDo(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		Expression body = pkgLoader.getFirstChildExpression(expr);
		return new DoInstr(body);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadEvaluateInstr(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		net.sf.saxon.value.SequenceType resultType = pkgLoader.parseSequenceType(expr, "as");
		// Any of these role children can be absent. Only options and wp are checked for null here
		// before use; the other roles go straight into the constructor.
		Expression xpath = pkgLoader.getExpressionWithRole(expr, "xpath");
		Expression cxt = pkgLoader.getExpressionWithRole(expr, "cxt");
		Expression baseUri = pkgLoader.getExpressionWithRole(expr, "baseUri");
		Expression ns = pkgLoader.getExpressionWithRole(expr, "nsCxt");
		Expression schemaAware = pkgLoader.getExpressionWithRole(expr, "sa");
		Expression withParams = pkgLoader.getExpressionWithRole(expr, "wp");
		Expression options = pkgLoader.getExpressionWithRole(expr, "options");
		EvaluateInstr result = new EvaluateInstr(xpath, resultType, cxt, baseUri, ns, schemaAware);
		if (options != null)
		{
			result.setOptionsExpression(options);
		}
		string schNS = expr.getAttributeValue("", "schNS");
		if (schNS != null)
		{
			// schNS is a space-separated list, and the token ## stands for no namespace. For
			// example, "## urn:a" imports the empty namespace and then urn:a.
			string[] namespaces = String.instancehelper_split(schNS, " ");
			for (int i = 0; i < namespaces.Length; i++)
			{
				string schemaNamespace = namespaces[i];
				if (String.instancehelper_equals(schemaNamespace, "##"))
				{
					schemaNamespace = "";
				}
				result.importSchemaNamespace(schemaNamespace);
			}
		}
		// Only withParam elements in the export namespace are taken as static parameters; all
		// other children were read above by role.
		NameTest test = new NameTest(net.sf.saxon.type.Type.ELEMENT, "http://ns.weldelia.com/xslt/export", "withParam", pkgLoader.getConfiguration().getNamePool());
		AxisIterator kids = expr.iterateAxis(AxisInfo.CHILD, test);
		ArrayList methods = new ArrayList();
		int count = 0;
		NodeInfo child;
		while ((child = kids.next()) != null)
		{
			WithParam wp = new WithParam();
			StructuredQName qName = pkgLoader.getQNameAttribute(child, "name");
			wp.setVariableQName(qName);
			// Slots are numbered from 0 in document order, so three withParam children get slots
			// 0, 1 and 2.
			wp.setSlotNumber(count++);
			net.sf.saxon.value.SequenceType requiredType = pkgLoader.parseSequenceType(child, "as");
			wp.setRequiredType(requiredType);
			// The parameter's select expression is set with the evaluate instruction as its
			// parent.
			wp.setSelectExpression(result, pkgLoader.getFirstChildExpression(child));
			((java.util.List)methods).add(wp);
		}
		// The static parameters are always set, even when the list is empty. The dynamic parameter
		// expression from the wp role is added after them, only when present.
		result.setActualParameters((WithParam[])((java.util.List)methods).toArray(new WithParam[0]));
		if (withParams != null)
		{
			result.setDynamicParams(withParams);
		}
		return result;
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadFnCoercer(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		// Only the primary item type of the "to" sequence type is kept, and it must be a specific
		// function type or the cast fails.
		SpecificFunctionType fnType = (SpecificFunctionType)pkgLoader.parseSequenceType(expr, "to").getPrimaryType();
		// The diag attribute is turned back into the RoleDiagnostic that the coercer receives with
		// its argument.
		RoleDiagnostic role = RoleDiagnostic.reconstruct(expr.getAttributeValue("", "diag"));
		Expression arg = pkgLoader.getFirstChildExpression(expr);
		return new FunctionSequenceCoercer(arg, fnType, role);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadSystemFunctionRef(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		pkgLoader.needsPELicense("higher order functions");

		    string name = expr.getAttributeValue("", "name");
            int arity = pkgLoader.getIntegerAttribute(expr, "arity");
            RetainedStaticContext rsc = pkgLoader.makeRetainedStaticContext(expr);
            SystemFunction bif = null;
            // A name in EQName form is sent to a function set chosen by its URI: the math, map and
            // array namespaces, or the vendor namespace whose set comes from the professional
            // configuration. Any other URI leaves bif null.
            if (name.StartsWith("Q{"))
            {
                StructuredQName qName = StructuredQName.fromEQName(name);
                string uri = qName.getURI();
                switch (uri)
                {
                    case "http://www.w3.org/2005/xpath-functions/math":
                        bif = MathFunctionSet.getInstance().makeFunction(qName.getLocalPart(), arity);
                        break;
                    case "http://www.w3.org/2005/xpath-functions/map":
                        bif = MapFunctionSet.getInstance().makeFunction(qName.getLocalPart(), arity);
                        break;
                    case "http://www.w3.org/2005/xpath-functions/array":
                        bif = ArrayFunctionSet.getInstance().makeFunction(qName.getLocalPart(), arity);
                        break;
                    case "http://saxon.sf.net/":
                        bif = ((ProfessionalConfiguration)pkgLoader.getConfiguration()).
                                getVendorFunctionSet().makeFunction(qName.getLocalPart(), arity);
                        break;
                }
            }
            else
            {
                // A plain name such as concat with arity 3 goes to the standard function table,
                // which also receives the static context.
                bif = SystemFunction.makeFunction(name, rsc, arity);
            }
            // Both an unknown name and an unsupported arity end here, reported as name#arity, for
            // example foo#2.
            if (bif == null)
            {
                string message = new StringBuilder().append("Unknown system function ").append(name).append("#").append(arity).ToString();
                throw new XPathException(message, "SXPK0002");
            }

            // The static context is set again after either branch, so functions made from an
            // EQName also get it.
            bif.setRetainedStaticContext(rsc);
            return new FunctionLiteral(bif);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadUserFunctionRef(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		// The first child is a full function definition, read now with readFunction, and is not a
		// reference to a function defined elsewhere.
		NodeInfo child = pkgLoader.getChild(expr, 0);
		net.sf.saxon.expr.instruct.UserFunction uf = pkgLoader.readFunction(child);
		return new UserFunctionReference(uf);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadJavaCall(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		StructuredQName qName = pkgLoader.getQNameAttribute(expr, "name");
		// The arity used for binding is the number of child argument expressions.
		Expression[] args = PackageLoaderHE.getChildExpressionArray(pkgLoader, expr);
		pkgLoader.needsPELicense("Java extension functions");
		FunctionLibrary lib = ((ProfessionalConfiguration)pkgLoader.getConfiguration()).getExtensionBinder("java");
		SymbolicName.F functionName = new SymbolicName.F(qName, args.Length);
		IndependentContext staticContext = new IndependentContext(pkgLoader.getConfiguration());
		ArrayList reasons = new ArrayList();
		// The binder fills reasons with explanations when it cannot bind. These are added to the
		// error message, each one after ". ".
		Expression fn = lib.bind(functionName, args, staticContext, reasons);
		if (fn == null)
		{
			StringBuilder builder = new StringBuilder(new StringBuilder().append("Failed to load Java extension function ").append(qName.getEQName()).ToString());
			Iterator iterator = ((java.util.List)reasons).iterator();
			while (iterator.hasNext())
			{
				string reason = (string)iterator.next();
				builder.append(". ").append(reason);
			}
			throw new XPathException(builder.ToString());
		}
		// A call that is still unresolved needs one type attribute per argument, named arg0type,
		// arg1type and so on. With two arguments both arg0type and arg1type must be present, and
		// the first one missing stops loading with an error.
		if (fn is JavaExtensionLibrary.UnresolvedExtensionFunctionCall)
		{
			net.sf.saxon.value.SequenceType[] argTypes = new net.sf.saxon.value.SequenceType[args.Length];
			int i = 0;
			while (i < args.Length)
			{
				if (expr.getAttributeValue("", new StringBuilder().append("arg").append(i).append("type").ToString()) != null)
				{
					argTypes[i] = pkgLoader.parseSequenceType(expr, new StringBuilder().append("arg").append(i).append("type").ToString());
					i++;
					continue;
				}
				throw new XPathException("SEF file needs to be re-exported using Saxon 9.7.0.12 or later: see bug 3019");
			}
			// Resolving with the declared argument types replaces fn with the bound call.
			fn = ((JavaExtensionLibrary.UnresolvedExtensionFunctionCall)fn).resolve(argTypes);
		}
		if (fn is JavaExtensionFunctionCall)
		{
			((JavaExtensionFunctionCall)fn).prepareForDynamicCall(pkgLoader.getConfiguration());
			// declType is optional. When its primary type is a Java external object type, the
			// required result type of the call is narrowed to it. Any other declared type is
			// ignored.
			string declType = expr.getAttributeValue("", "declType");
			if (declType != null)
			{
				net.sf.saxon.value.SequenceType decl = pkgLoader.parseSequenceType(expr, "declType");
				if (decl.getPrimaryType() is JavaExternalObjectType)
				{
					((JavaExtensionFunctionCall)fn).adjustRequiredType((JavaExternalObjectType)decl.getPrimaryType());
				}
			}
		}
		return fn;
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadOriginalFunction(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		StructuredQName qName = pkgLoader.getQNameAttribute(expr, "name");
		string packName = expr.getAttributeValue("", "pack");
		// pack is a key into the packages already loaded. A missing key fails here and is not
		// passed on to getComponent.
		StylesheetPackage sourcePack = (StylesheetPackage)pkgLoader.stylesheetPackages.get(packName);
		if (sourcePack == null)
		{
			throw new XPathException(new StringBuilder().append("Unknown package key ").append(packName).ToString());
		}
		int arity = pkgLoader.getIntegerAttribute(expr, "arity");
		SymbolicName.F fName = new SymbolicName.F(qName, arity);
		// The component is looked up by name and arity in the source package, not in the package
		// being loaded.
		Component comp = sourcePack.getComponent(fName);
		OriginalFunction func = new OriginalFunction(comp);
		return new FunctionLiteral(func);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadPartialApply(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		// The first pass counts all child elements. The first child is the base function and the
		// rest are arguments, so three children give an args array of length 2.
		AxisIterator kids = expr.iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
		int count = 0;
		while (kids.next() != null)
		{
			count++;
		}
		Expression baseFunc = null;
		Expression[] args = new Expression[count - 1];
		count = 0;
		kids = expr.iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
			NodeInfo child;

		while ((child = kids.next()) != null)
		{
			if (count == 0)
			{
				baseFunc = pkgLoader.loadExpression(child);
			}
			else if (String.instancehelper_equals(child.getLocalPart(), "null"))
			{
				args[count - 1] = null;
			}
			else
			{
				// Argument i goes to args[i - 1] because index 0 belongs to the base function.
				args[count - 1] = pkgLoader.loadExpression(child);
			}
			count++;
		}
		return new PartialApply(baseFunc, args);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadVariableRef(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		StructuredQName qName = pkgLoader.getQNameAttribute(expr, "name");
		int arity = pkgLoader.getIntegerAttribute(expr, "arity");
		SymbolicName.F fName = new SymbolicName.F(qName, arity);
		// Despite the element name ufRef, this builds an unbound reference to a user function,
		// identified by name and arity.
		UserFunctionReference uf = new UserFunctionReference(fName);
		// The binding slot from the export is kept on the reference.
		int bSlot = pkgLoader.getIntegerAttribute(expr, "bSlot");
		uf.setBindingSlot(bSlot);
		((java.util.List)pkgLoader.fixups.peek()).add(uf);
		return uf;
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Expression loadWhile(PackageLoaderHE pkgLoader, NodeInfo expr)
	{
		pkgLoader.needsPELicense("saxon:while");
		Expression test = pkgLoader.getFirstChildExpression(expr);
		// The first child is the loop test and the second child is the body; the constructor
		// expects them in this order.
		Expression body = pkgLoader.getSecondChildExpression(expr);
		return new com.weldelia.xsltextn.instruct.While(test, body);
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected internal override void readSchemaNamespaces(NodeInfo packageElement)
	{
		// Only schema elements in the export namespace are examined; each one names one namespace
		// in its ns attribute.
		AxisIterator kids = packageElement.iterateAxis(AxisInfo.CHILD, new NameTest(net.sf.saxon.type.Type.ELEMENT, "http://ns.weldelia.com/xslt/export", "schema", getConfiguration().getNamePool()));
		Configuration config = getConfiguration();
		NodeInfo child;
		while ((child = kids.next()) != null)
		{
			string ns = child.getAttributeValue("", "ns");
			// The anonymous-type namespace is allowed without a schema. Any other namespace must
			// be available in this configuration, and an empty ns is reported as a no-namespace
			// schema.
			if (!config.isSchemaAvailable(ns) && !String.instancehelper_equals(ns, "http://ns.weldelia.com/anonymous-type"))
			{
				string msg = new StringBuilder().append("The XSLT package requires access to ").append(String.instancehelper_isEmpty(ns) ? "a no-namespace schema" : new StringBuilder().append("a schema for namespace ").append(ns).ToString()).append(", but this is not available in this Configuration").ToString();
				throw new XPathException(msg, "SXPK0003");
			}
			((StylesheetPackage)fixupStack.peek()).getSchemaNamespaces().add(ns);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected internal override net.sf.saxon.expr.instruct.UserFunction makeFunction(string flags)
	{
		// A flags string that contains m gives a MemoFunction; any other flags give a plain
		// UserFunction. For example, "pm" gives a memo function and "p" does not.
		return (!String.instancehelper_contains(flags, "m")) ? new net.sf.saxon.expr.instruct.UserFunction() : new MemoFunction();
	}

	[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected internal override bool processComponentReference(StylesheetPackage pack, ComponentInvocation call)
	{
		// Only user function references found in the given package are handled here. Missing
		// components and all other kinds of call go to the base method.
		SymbolicName name = call.getSymbolicName();
		if (call is UserFunctionReference)
		{
			Component comp = pack.getComponent(name);
			if (comp == null)
			{
				return base.processComponentReference(pack, call);
			}
			((UserFunctionReference)call).setFunction((net.sf.saxon.expr.instruct.UserFunction)comp.getActor());
			return false;
		}
		return base.processComponentReference(pack, call);
	}

	/// <summary>
	/// Keeps the coerced function and its target's symbolic name until the deferred action runs,
	/// then sets the target.
	/// </summary>
	private sealed class TargetFunctionFixup : Action
	{
		private readonly CoercedFunction coerced;
		private readonly PackageLoaderHE pkgLoader;
		private readonly SymbolicName name;

		internal TargetFunctionFixup(CoercedFunction coerced, PackageLoaderHE pkgLoader, SymbolicName name)
		{
			this.coerced = coerced;
			this.pkgLoader = pkgLoader;
			this.name = name;
		}

		public void doAction()
		{
			fixupCoercedFunction(coerced, pkgLoader, name);
		}
	}

	/// <summary>
	/// Keeps the QName and the Assign until the global variable can be found, then binds it.
	/// </summary>
	private sealed class AssignFixup : Action
	{
		private readonly StructuredQName qName;
		private readonly PackageLoaderHE pkgLoader;
		private readonly Assign assign;

		internal AssignFixup(StructuredQName qName, PackageLoaderHE pkgLoader, Assign assign)
		{
			this.qName = qName;
			this.pkgLoader = pkgLoader;
			this.assign = assign;
		}

		public void doAction()
		{
			fixupAssign(qName, pkgLoader, assign);
		}
	}

	/// <summary>
	/// Each loader class below only adapts the ExpressionLoader interface to one static method and
	/// keeps no state, so one instance can serve all loads.
	/// </summary>
	private sealed class AtomicConstructorRefLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadAtomicConstructorRef(pkgLoader, expr);
		}
	}

	private sealed class AssignLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadAssign(pkgLoader, expr);
		}
	}

	private sealed class CoercedFunctionLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadCoercedFunction(pkgLoader, expr);
		}
	}

	private sealed class CurriedFunctionLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadCurriedFunction(pkgLoader, expr);
		}
	}

	private sealed class DoLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadDo(pkgLoader, expr);
		}
	}

	private sealed class EvaluateLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadEvaluateInstr(pkgLoader, expr);
		}
	}

	private sealed class FnCoercerLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadFnCoercer(pkgLoader, expr);
		}
	}

	/// <summary>
	/// Registered under fnRef; sends system function references to loadSystemFunctionRef.
	/// </summary>
	private sealed class SystemFunctionRefLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadSystemFunctionRef(pkgLoader, expr);
		}
	}

	/// <summary>
	/// Registered under inlineFn; the function definition comes in the element itself.
	/// </summary>
	private sealed class UserFunctionRefLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadUserFunctionRef(pkgLoader, expr);
		}
	}

	private sealed class JavaCallLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadJavaCall(pkgLoader, expr);
		}
	}

	private sealed class OriginalFunctionLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadOriginalFunction(pkgLoader, expr);
		}
	}

	private sealed class PartialApplyLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadPartialApply(pkgLoader, expr);
		}
	}

	/// <summary>
	/// Registered under ufRef; produces a function reference that is bound later, despite its class
	/// name.
	/// </summary>
	private sealed class VariableRefLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadVariableRef(pkgLoader, expr);
		}
	}

	/// <summary>
	/// Registered under while; the license check happens inside loadWhile.
	/// </summary>
	private sealed class WhileLoader : PackageLoaderHE.ExpressionLoader
	{
		public Expression loadFrom(PackageLoaderHE pkgLoader, NodeInfo expr)
		{
			return loadWhile(pkgLoader, expr);
		}
	}
    }
}
