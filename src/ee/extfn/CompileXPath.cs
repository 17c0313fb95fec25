/*
 * Compiles an XPath expression or pattern supplied at run time and returns its exported expression
 * tree. The call method reads the options map to set up a static context: namespaces, global
 * variables, error variables and dynamic variables with preset slots. It also builds a function
 * list from the calling package, plus placeholder user functions held in LocalFunctionLibrary. It
 * then parses, type-checks and walks the tree with setSlots, which numbers new local variables
 * above the highest preset slot and turns references to declared globals into global references.
 * Finally it serializes the tree through ExpressionPresenter into a built document and returns a
 * map of that tree and its static type.
 */
using System;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.extfn
{
	
using Builder = net.sf.saxon.@event.Builder;
using Receiver = net.sf.saxon.@event.Receiver;
using ExecutableFunctionLibrary = net.sf.saxon.functions.ExecutableFunctionLibrary;
using FunctionLibrary = net.sf.saxon.functions.FunctionLibrary;
using FunctionLibraryList = net.sf.saxon.functions.FunctionLibraryList;
using SystemFunction = net.sf.saxon.functions.SystemFunction;
using BuiltInFunctionSet = net.sf.saxon.functions.registry.BuiltInFunctionSet;
using Expression = net.sf.saxon.expr.Expression;
using ForExpression = net.sf.saxon.expr.ForExpression;
using GlobalVariableReference = net.sf.saxon.expr.GlobalVariableReference;
using LetExpression = net.sf.saxon.expr.LetExpression;
using LocalVariableReference = net.sf.saxon.expr.LocalVariableReference;
using Operand = net.sf.saxon.expr.Operand;
using QuantifiedExpression = net.sf.saxon.expr.QuantifiedExpression;
using StaticContext = net.sf.saxon.expr.StaticContext;
using StringLiteral = net.sf.saxon.expr.StringLiteral;
using UserFunctionCall = net.sf.saxon.expr.UserFunctionCall;
using XPathContext = net.sf.saxon.expr.XPathContext;
using CodeInjector = net.sf.saxon.expr.parser.CodeInjector;
using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
using Location = net.sf.saxon.expr.parser.Location;
using XPathParser = net.sf.saxon.expr.parser.XPathParser;
using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
using LocalVariableBinding = net.sf.saxon.expr.flwor.LocalVariableBinding;
using Pattern = net.sf.saxon.pattern.Pattern;
using NameTest = net.sf.saxon.pattern.NameTest;
using NodeInfo = net.sf.saxon.om.NodeInfo;
using StructuredQName = net.sf.saxon.om.StructuredQName;
using UserFunction = net.sf.saxon.expr.instruct.UserFunction;
using UserFunctionParameter = net.sf.saxon.expr.instruct.UserFunctionParameter;
using SlotManager = net.sf.saxon.expr.instruct.SlotManager;
using IndependentContext = net.sf.saxon.sxpath.IndependentContext;
using XPathVariable = net.sf.saxon.sxpath.XPathVariable;
using AnyItemType = net.sf.saxon.type.AnyItemType;
using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;

using StylesheetFunctionLibrary = net.sf.saxon.style.StylesheetFunctionLibrary;
using PublicStylesheetFunctionLibrary = net.sf.saxon.style.PublicStylesheetFunctionLibrary;

using SymbolicName = net.sf.saxon.trans.SymbolicName;
using StylesheetPackage = net.sf.saxon.style.StylesheetPackage;

using Int64Value = net.sf.saxon.value.Int64Value;
using SequenceExtent = net.sf.saxon.value.SequenceExtent;
using StringValue = net.sf.saxon.value.StringValue;
using AtomicValue = net.sf.saxon.value.AtomicValue;
using BooleanValue = net.sf.saxon.value.BooleanValue;


using Function = net.sf.saxon.om.Function;
using Sequence = net.sf.saxon.om.Sequence;
using net.sf.saxon;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using java.util;



/// <summary>
/// Extension function that compiles an XPath expression supplied at run time.
/// </summary>
public partial class CompileXPath : SystemFunction
{
    /// <summary>
    /// Marker compared against getLocalSlotNumber() in setSlots to tell which bindings still need a
    /// slot.
    /// </summary>
    private const int UNALLOCATED_SLOT_NUMBER = -999;

    // The namespace of the export format that the compiled expression is written in.
    private readonly string exportURI = "http://ns.weldelia.com/xslt/export";

    /// <summary>
    /// Maps a type string onto a SequenceType, keeping only one distinction. A string starting with
    /// "map(", such as "map(xs:string, item())", becomes exactly one map of any kind. Anything
    /// else, such as "xs:integer", becomes item()*.
    /// </summary>
    private SequenceType makeType(string str) {
        SequenceType seqType = SequenceType.ANY_SEQUENCE;
        if (java.lang.String.instancehelper_startsWith(str, "map(") )
        {
            seqType = SequenceType.makeSequenceType(MapType.ANY_MAP_TYPE, net.sf.saxon.expr.StaticProperty.EXACTLY_ONE);
        }
        return seqType;
    }

    /**
     * Factory method: make an expression by parsing an XPath expression string
	 * @param expression The XPath expression as a character string
	 * @param env The static context for the expression
	 * @param start Position within the string where parsing is to start
	 * @param terminator Identifies a character that marks the end of
	 * the expression; or -1 if the expression is to be terminated only
	 * by the end of the string
	 * @param codeInjector provides a hook to allow an external class to modify the
	 * expression tree
	 * @param inCatch true if the expression is parsed as if within a catch clause
	 * @return the Expression object that results from parsing
	 * @throws net.sf.saxon.trans.XPathException if the expression contains a syntax error
     */
    [MethodImpl(MethodImplOptions.NoInlining)]
	
	public static Expression make(string expression, StaticContext env, int start, int terminator, CodeInjector codeInjector, bool inCatch)
    {        int catchAsInt = inCatch ? 1 : 0;

        // The parser is created for the XPath version the static context reports, so the
        // expression is checked against that language level.
        int language = env.getXPathVersion();
        XPathParser parser = env.getConfiguration().newExpressionParser("XP", false, language);
        // Catch depth 1 makes the parser treat the text as if it sat inside one catch clause.
        if (catchAsInt != 0) {
            parser.setCatchDepth(1);
        }
        if (codeInjector != null)
        {
            parser.setCodeInjector(codeInjector);
        }
        // The -1 "end of string" terminator is passed to the parser as 0.
        if (terminator == -1)
        {
            terminator = 0;
        } 
		Expression exp = parser.parse(expression, start, terminator, env);
        
		// The retained static context is attached to every node before simplify, so simplification
		// and later export can read it.
		ExpressionTool.setDeepRetainedStaticContext(exp, env.makeRetainedStaticContext());

		exp = exp.simplify();
        return exp;
    }

    /// <summary>
    /// Walks the tree depth-first and gives each let, for and quantified variable that still has
    /// the unallocated marker the current slotno, then increments it. Its binding is recorded by
    /// name in env, and unallocated local references are fixed up from that map. Because slotno is
    /// passed by value, a node's children see its increments but siblings all start from the same
    /// number, so sibling subtrees reuse slots. Entries are keyed by name only, so a later binding
    /// of the same name replaces the earlier entry for the rest of the walk.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	private Expression setSlots(Expression exp, ArrayList globalVarNames, HashMap env, int slotno) {

        // The root itself may be a reference to a declared global; the replacement is returned in
        // its place.
        Expression gref = isGlobalReference(exp, globalVarNames);
        if (gref != null) {
            return gref;
        }

        // The let, for and quantified cases share one pattern: a binding of the variable's static
        // type is created with the same slot number as the expression.
        if (exp is LetExpression) {
            LetExpression let = (LetExpression)exp;
            if (let.getLocalSlotNumber() == UNALLOCATED_SLOT_NUMBER) {
                StructuredQName name = let.getVariableQName();
                LocalVariableBinding binding = new LocalVariableBinding(name, let.getStaticType());
                binding.setSlotNumber(slotno);
                let.setSlotNumber(slotno);
                env.put(name, binding);
                slotno++;
            }
        }
        if (exp is ForExpression) {
            ForExpression forx = (ForExpression)exp;
            if (forx.getLocalSlotNumber() == UNALLOCATED_SLOT_NUMBER) {
                StructuredQName name = forx.getVariableQName();
                LocalVariableBinding binding = new LocalVariableBinding(name, forx.getStaticType());
                binding.setSlotNumber(slotno);
                forx.setSlotNumber(slotno);
                env.put(name, binding);
                slotno++;
            }
        }
        if (exp is QuantifiedExpression) {
            QuantifiedExpression some = (QuantifiedExpression)exp;
            if (some.getLocalSlotNumber() == UNALLOCATED_SLOT_NUMBER) {
                StructuredQName name = some.getVariableQName();
                LocalVariableBinding binding = new LocalVariableBinding(name, some.getStaticType());
                binding.setSlotNumber(slotno);
                some.setSlotNumber(slotno);
                env.put(name, binding);
                slotno++;
            }
        }
        // A reference whose binding is still unallocated is rebound to whatever binding the walk
        // has recorded under its name.
        if (exp is LocalVariableReference) {
            LocalVariableReference va = (LocalVariableReference)exp;
            if (va.getBinding().getLocalSlotNumber() == UNALLOCATED_SLOT_NUMBER) {
                StructuredQName name = va.getVariableName();
                va.fixup((net.sf.saxon.expr.Binding)env.get(name));
            }
        }

        // Children that are global references are swapped in place through their Operand; every
        // other child is recursed into with this node's current slot number.
        java.lang.Iterable iter = exp.operands();
        for (java.util.Iterator i = iter.iterator(); i.hasNext();) {
            Operand o = (Operand)i.next();
            Expression child = o.getChildExpression();
            gref = isGlobalReference(child, globalVarNames);
            if (gref != null) {
                o.setChildExpression(gref);
            } else {
                setSlots(child, globalVarNames, env, slotno);
            }
        }
        return exp;
    }

    /// <summary>
    /// Returns a new GlobalVariableReference when exp is a variable reference whose Clark name is
    /// in globalVarNames, or null otherwise. The new reference keeps the old one's retained static
    /// context.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	private Expression isGlobalReference(Expression exp, ArrayList globalVarNames) {
        if (exp is net.sf.saxon.expr.VariableReference) {
            String refEQName = ((net.sf.saxon.expr.VariableReference)exp).getEQName();
            if (!java.lang.String.instancehelper_startsWith(refEQName, "Q{")) {
                refEQName = "Q{}" + refEQName;
            }
            // The match uses the Clark name form "{uri}local", the same form the "globals" keys
            // are stored in by call.
            if (globalVarNames.contains(((net.sf.saxon.expr.VariableReference)exp).getVariableName().getClarkName())) {
                GlobalVariableReference gref = new GlobalVariableReference(((net.sf.saxon.expr.VariableReference)exp).getVariableName());
                gref.setRetainedStaticContext(exp.getRetainedStaticContext());
                return gref;
            } else {
                return null;
            }
        } else {
            return null;
        }
    }

    /// <summary>
    /// Arguments are the expression text, an options map, and a map of extra variables that may be
    /// empty. The result is a map whose "expr" entry is the root element of the exported tree and
    /// whose "type" entry is the static type's export string.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	
	public override Sequence call(XPathContext context, Sequence[] arguments)
    {
        Controller controller = context.getController();
        Configuration config = controller.getConfiguration();
        // Only the first item of each argument is read; an empty third argument leaves extras
        // null, which is handled below.
        net.sf.saxon.value.AtomicValue xpath = (net.sf.saxon.value.AtomicValue) arguments[0].head();
        MapItem options = (MapItem)arguments[1].head();

        MapItem extras = (MapItem)arguments[2].head();

        StringValue type = (StringValue)options.get(new StringValue("type"));

        String expression = xpath.getStringValue();
        // Warnings raised while compiling are routed through this context so they carry the
        // expression text.
        IndependentContext env = new DynamicExpressionContext(this, config, expression, context);

        // An absent option counts as false, both here and for "inCatch".
        BooleanValue backwardsCompat = (BooleanValue)options.get(new StringValue("backwardCompatibility"));
        env.setBackwardsCompatibilityMode(((backwardsCompat != null && backwardsCompat.getBooleanValue()) ? true : false));

        BooleanValue incatch = (BooleanValue)options.get(new StringValue("inCatch"));
        int inCatch = (incatch != null && incatch.getBooleanValue()) ? 1 : 0;

        StringValue contextType = (StringValue)options.get(new StringValue("context-type"));

        AnyItemType contextItemType = AnyItemType.getInstance();

        // Each key is a prefix. A value of "~" asks for the conventional URI of that prefix. If no
        // such URI is known, only "map" and "array" are filled in; any other prefix raises an
        // error.
        MapItem namespaces = (MapItem)options.get(new StringValue("namespaces"));
        if (namespaces != null)
        {
            AtomicIterator nskeys = namespaces.keys();
            AtomicValue nskey;
            while ((nskey = nskeys.next()) != null)
            {
                String prefix = nskey.getStringValue();
                String uri = namespaces.get(nskey).getStringValue();
                if (java.lang.String.instancehelper_equals(uri, "~"))
                {
                    uri = NamespaceConstant.getUriForConventionalPrefix(prefix);
                }
                if (uri == null)
                {
                    switch (prefix)
                    {
                        case "map":
                            uri = NamespaceConstant.MAP_FUNCTIONS;
                            break;
                        case "array":
                            uri = NamespaceConstant.ARRAY_FUNCTIONS;
                            break;
                        default:
                            throw new XPathException("Unknown URI for defaulted prefix " + prefix);
                    }
                }
                env.declareNamespace(prefix, uri);
            }
        }

        // Each global is keyed by its Clark name and its value is a node whose sType attribute
        // gives the type. The names are also kept in globalVarNames so setSlots can turn
        // references to them into global references.
        MapItem static_variables = (MapItem)options.get(new StringValue("globals"));
        ArrayList globalVarNames = new ArrayList();
        if (static_variables != null)
        {
            AtomicIterator vkeys = static_variables.keys();
            AtomicValue vkey;
            while ((vkey = vkeys.next()) != null)
            {
                globalVarNames.add(vkey.getStringValue());
                NodeInfo varInfo = (NodeInfo)static_variables.get(vkey);
                String varType = varInfo.getAttributeValue("", "sType");
                XPathVariable var = env.declareVariable(StructuredQName.fromClarkName(vkey.getStringValue()));
                var.setRequiredType(makeType(varType));
            }
        }
        // Each name in StandardNames.errorVariables is declared, so expressions compiled as if in
        // a catch clause can refer to the error variables.
        StructuredQName[] errorNames = StandardNames.errorVariables;
        for (int i = 0; i < errorNames.Length; i++) {
            StructuredQName name = errorNames[i];
            env.declareVariable(name);
        }

        // slotNo tracks the largest preset slot. For example, dynamic variables on slots 0 and 3
        // give slotNo 3, and setSlots then starts numbering new locals at 4.
        int slotNo = 0;
        MapItem dynamic_variables = extras;
        if (dynamic_variables != null)
        {
            AtomicIterator vkeys = dynamic_variables.keys();
            AtomicValue vkey;
            while ((vkey = vkeys.next()) != null)
            {
                // Each value is a sequence: item 1 is the slot number as an integer and item 2 is
                // the type string.
                SequenceExtent varInfo = (SequenceExtent)dynamic_variables.get(vkey);
                String varType = varInfo.itemAt(2).getStringValue();
                int slot = (int)((Int64Value)varInfo.itemAt(1)).longValue();
                if (slot > slotNo) {
                    slotNo = slot;
                }
                XPathVariable var = env.declareVariable(StructuredQName.fromClarkName(vkey.getStringValue()));
                var.setSlotNumber(slot);
                var.setRequiredType(makeType(varType));
            }
        }

        // libList copies the calling package's libraries with substitutions, and the local
        // placeholder functions go last.
        FunctionLibraryList libList = new FunctionLibraryList();
        LocalFunctionLibrary localFunctions = new LocalFunctionLibrary(this, context.getController().getConfiguration());

        StylesheetPackage sourcePackage = (StylesheetPackage)getRetainedStaticContext().getPackageData();
        FunctionLibraryList lib = sourcePackage.getFunctionLibrary();
        for (java.util.Iterator ss = lib.getLibraryList().iterator(); ss.hasNext(); ) {
            FunctionLibrary m = (FunctionLibrary)ss.next();
            // The standard fn function set is replaced by the three sets added here; stylesheet
            // and executable libraries are wrapped as public libraries, and all others are added
            // unchanged.
            if (m is BuiltInFunctionSet && java.lang.String.instancehelper_equals(((BuiltInFunctionSet)m).getNamespace(), NamespaceConstant.FN)) {
                libList.addFunctionLibrary(com.weldelia.functions.registry.XPath31HOFunctionSet.getInstance());
                libList.addFunctionLibrary(net.sf.saxon.functions.registry.XSLT30FunctionSet.getInstance());
                libList.addFunctionLibrary(new VendorFunctionSetEE((com.weldelia.config.EnterpriseConfiguration)config));
            } else if (m is StylesheetFunctionLibrary || m is ExecutableFunctionLibrary) {
                    libList.addFunctionLibrary(new PublicStylesheetFunctionLibrary(m));
            } else {
                libList.addFunctionLibrary(m);
            }
        }
        // Keys have the form "{uri}local#arity". Each value is a node whose parent carries the
        // "as" result type and "arg" children in the export namespace.
        MapItem user_functions = (MapItem)options.get(new StringValue("globalFunctions"));
        // Type strings here are parsed as XPath 3.1 against a fresh IndependentContext, so the
        // prefixes declared in env do not apply to them.
        XPathParser parser = config.newExpressionParser("XP", false, 31);
        IndependentContext taskEnv = new IndependentContext(config);
        if (user_functions != null)
        {
            // Create a stylesheet package
            NameTest exportTest = new NameTest(net.sf.saxon.type.Type.ELEMENT, this.exportURI, "arg", config.getNamePool());
            StylesheetPackage pkg = new StylesheetPackage(config);
            
            AtomicIterator fkeys = user_functions.keys();
            AtomicValue fkey;
            while ((fkey = fkeys.next()) != null)
            {
                string name = fkey.getStringValue();
                NodeInfo fnode = (NodeInfo)user_functions.get(fkey);
                // The node given in the map is stepped up to its parent, which is read as the
                // function's declaration.
                fnode = fnode.getParent();
                
                SequenceType resultType = SequenceType.ANY_SEQUENCE;
                String rtype = fnode.getAttributeValue("", "as");
                if (rtype != null)
                {
                    resultType = parser.parseSequenceType(rtype, taskEnv);
                }
                AxisIterator parameters = fnode.iterateAxis(AxisInfo.CHILD, exportTest);
                // Keys have the form "{uri}local#arity". For example, "{u}f#2" gives the name {u}f
                // with 2 arguments. A key without '#' fails when parts[1] is read.
                string[] parts = java.lang.String.instancehelper_split(name, "#");
                int nargs = java.lang.Integer.parseInt(parts[1]);
                SymbolicName.F symbolicName = new SymbolicName.F(StructuredQName.fromClarkName(parts[0]), nargs);
                UserFunction function = new UserFunction();
                function.setFunctionName( symbolicName.getComponentName() );
                NodeInfo parsed = fnode.getParent();
                // A new package stands in as both declaring and containing package, so each
                // function gets a public component.
                net.sf.saxon.expr.Component component = net.sf.saxon.expr.Component.makeComponent(function, net.sf.saxon.trans.Visibility.PUBLIC, net.sf.saxon.trans.VisibilityProvenance.DEFAULTED, pkg, pkg);
                function.setDeclaringComponent(component);

                function.setResultType(resultType);

                // The body is only a string literal naming the function, so the function is a
                // placeholder.
                function.setBody(new StringLiteral("BODY("+name+")"));

                // The array holds nargs entries, filled in order by the arg children that are
                // found; the stack frame gets one slot for each parameter read.
                UserFunctionParameter[] args = new UserFunctionParameter[nargs];
                int i = 0;
                for (NodeInfo pi; (pi = parameters.next()) != null; ) {
                    UserFunctionParameter param = new UserFunctionParameter();
                    String pname = pi.getAttributeValue("", "name");
                    SequenceType ptype = SequenceType.ANY_SEQUENCE;
                    String stype = fnode.getAttributeValue("", "as");
                    if (stype != null)
                    {
                        ptype = parser.parseSequenceType(stype, taskEnv);
                    }
                    param.setRequiredType(ptype);
                    param.setVariableQName(StructuredQName.fromEQName(pname));
                    args[i++] = param;
                }
                function.setParameterDefinitions(args);
                function.setStackFrameMap(new SlotManager(i));

                localFunctions.addFunction(function);
            }
        }
        // Added last, so the placeholder functions come after every library copied from the
        // package.
        libList.addFunctionLibrary(localFunctions);
        
        env.setFunctionLibrary(libList);

        Expression exp;
        try {
            // The "type" option "pattern" compiles the text as a pattern; any other value, or
            // none, compiles it as an expression from position 0 to the end of the string.
            if (type != null && "pattern".Equals(type.getStringValue())) {
                exp = Pattern.make(expression, env, null);
            } else {
                exp = make(expression, env, 0, -1, null, inCatch != 0);
            }
        } catch (XPathException err) {
            // Any static error is rethrown under code XTDE3160, with the original message and the
            // expression text.
            XPathException tce = new XPathException("Static error in XPath expression supplied to saxon:compile-XPath: " + err.getMessage() + ". Expression: {"+expression+"}");
            tce.setErrorCode("XTDE3160");
            throw tce;
        }
        ExpressionVisitor visitor = new ExpressionVisitor(config);
        visitor.setStaticContext(env);
        
        // The context item is typed as item(). Type checking runs before setSlots, so the slot
        // walk sees the checked tree.
        exp = exp.typeCheck(visitor, new ContextItemStaticInfo(contextItemType, false));

		HashMap binding = new HashMap();
        // New locals are numbered from one above the largest preset slot, keeping them clear of
        // the dynamic variables.
        exp = setSlots(exp, globalVarNames, binding, slotNo+1);

        // The export is written as events into a tree builder, with timing switched off.
        Builder builder = context.getController().makeBuilder();
        builder.setTiming(false);
        Receiver r = builder;

        ExpressionPresenter presenter = new ExpressionPresenter(config, r);
        presenter.setDefaultNamespace(this.exportURI);
        exp.export(presenter);
        // The first child of the built root is the element written by export, and it is what the
        // "expr" entry holds.
        NodeInfo funct = builder.getCurrentRoot().iterateAxis(AxisInfo.CHILD).next();

        StringValue exp_type = new StringValue(exp.getStaticType().toExportString());

        // initialPut fills the new map directly and the map is returned as the function result.
        HashTrieMap map = new HashTrieMap();
        map.initialPut(new StringValue("expr"), funct);
        map.initialPut(new StringValue("type"), exp_type);
        return map;
    }

    /// <summary>
    /// Public constructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public CompileXPath()
    {
    }

    /// <summary>
    /// A static context that adds the expression text to warnings and passes them to the running
    /// controller.
    /// </summary>
    internal class DynamicExpressionContext : IndependentContext
    {
        private readonly CompileXPath outer;
        private readonly string expressionText;
        private readonly XPathContext dynamicContext;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DynamicExpressionContext(CompileXPath outer, Configuration config, string expressionText, XPathContext dynamicContext) : base(config)
        {
            this.outer = outer;
            this.expressionText = expressionText;
            this.dynamicContext = dynamicContext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void issueWarning(string message, Location location)
        {
            // For example, a warning "X" for the expression "1+" is sent as "In dynamic expression
            // {1+}: X".
            string text = "In dynamic expression {" + expressionText + "}: " + message;
            dynamicContext.getController().warning(text, null, null);
        }
    }

    /// <summary>
    /// Holds the placeholder user functions declared through "globalFunctions", looked up by name
    /// and arity.
    /// </summary>
    internal class LocalFunctionLibrary : ExecutableFunctionLibrary
    {
        private readonly CompileXPath outer;
        /// <summary>
        /// Maps SymbolicName.F (name plus arity) to UserFunction, so f#1 and f#2 are separate
        /// entries.
        /// </summary>
        private HashMap lib;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal LocalFunctionLibrary(CompileXPath outer, Configuration config) : base(config)
        {
            this.outer = outer;
            this.lib = new HashMap();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool isAvailable(SymbolicName.F functionName)
        {
            return lib.containsKey(functionName);
        }
        
        /// <summary>
        /// Returns null when no function with this name and arity is stored. Otherwise it replaces
        /// the stored function's parameter list with one item()* parameter per supplied argument,
        /// which overrides the types set in call, and returns a call carrying the arguments and
        /// name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Expression bind(SymbolicName.F functionName, Expression[] arguments, StaticContext env, java.util.List reasons)
        {
            UserFunction userFunction = (UserFunction) lib.get(functionName);
            if (userFunction == null)
            {
                return null;
            }
            UserFunctionParameter[] parameters = new UserFunctionParameter[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                UserFunctionParameter parameter = new UserFunctionParameter();
                parameter.setRequiredType(SequenceType.ANY_SEQUENCE);
                parameters[i] = parameter;
            }
            userFunction.setParameterDefinitions(parameters);
            UserFunctionCall expr = new UserFunctionCall();
            expr.setArguments(arguments);
            expr.setFunctionName(functionName.getComponentName());
            return expr;
        }

        public override FunctionLibrary copy()
        {
            return null;
        }

        /// <summary>
        /// The key is built from the function's own name and arity, so a second function with the
        /// same pair replaces the first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void addFunction(UserFunction function)
        {
            lib.put(new SymbolicName.F(function.getFunctionName(), function.getArity()), function);
        }

        /// <summary>
        /// Returns the stored UserFunction, or null when the name and arity are not in the map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Function getFunctionItem(SymbolicName.F functionName, StaticContext env)
        {
            return (Function) lib.get(functionName);
        }
    }
}

}
