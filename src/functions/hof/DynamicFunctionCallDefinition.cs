/*
 * Defines an extension function that takes a function item followed by any number of further
 * arguments and calls that function with them. The definition class gives the function's name, its
 * argument-count range and its static argument and result types, and creates a new
 * DynamicFunctionCall for each call expression. At compile time the call object checks a licensed
 * feature before the default rewrite. At run time it checks that the number of trailing arguments
 * equals the function's arity, converts each argument to its declared parameter type, calls the
 * function and converts the result to the declared result type.
 */
namespace com.weldelia.functions.hof {
	using SpecificFunctionType = net.sf.saxon.type.SpecificFunctionType;
	
	
	public class DynamicFunctionCallDefinition : net.sf.saxon.lib.ExtensionFunctionDefinition {
		
		[IKVM.Attributes.ModifiersAttribute(IKVM.Attributes.Modifiers.Private | IKVM.Attributes.Modifiers.Static | IKVM.Attributes.Modifiers.Final)]
		private static net.sf.saxon.om.StructuredQName qName;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName()]
		public static void initClass() {
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {
				159, 
				170, 
				232, 
				160, 
				100})]
		public DynamicFunctionCallDefinition() : 
				base() {
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTableAttribute(((ushort) (125)))]
		public override net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression() {
			return new DynamicFunctionCallDefinition.DynamicFunctionCall();
		}
		
		public override net.sf.saxon.om.StructuredQName getFunctionQName() {
			return qName;
		}
		
		public override int getMinimumNumberOfArguments() {
			// At least the function item itself must be supplied, so a call with no trailing
			// arguments is valid only for a zero-arity function.
			return 1;
		}
		
		public override int getMaximumNumberOfArguments() {
			// Gives room for up to 9998 trailing arguments. Whether the count fits the function is
			// checked only at run time in call.
			return 9999;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {
				23, 
				103, 
				104, 
				104})]
		public override net.sf.saxon.value.SequenceType[] getArgumentTypes() {
			// The first argument is typed as exactly one function item. ANY_SEQUENCE puts no
			// static limit on the other arguments, which call checks against the function's own
			// parameter types.
			net.sf.saxon.value.SequenceType[] type = new net.sf.saxon.value.SequenceType[2];
			type[0] = net.sf.saxon.type.AnyFunctionType.SINGLE_FUNCTION;
			type[1] = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
			return type;
		}
		
		public override bool dependsOnFocus() {
			// Returns true because call passes the caller's dynamic context into the invoked
			// function item.
			return true;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {
				62, 
				111, 
				149})]
		public override net.sf.saxon.value.SequenceType getResultType(net.sf.saxon.value.SequenceType[] suppliedArgumentTypes) {
			// Uses the static type of the function argument to narrow the result. For example, a
			// first argument typed as a function returning xs:integer gives xs:integer; any less
			// specific function type falls back to any sequence.
			net.sf.saxon.type.ItemType primaryType = suppliedArgumentTypes[0].getPrimaryType();
			if (primaryType is SpecificFunctionType) {
				return ((SpecificFunctionType)primaryType).getResultType();
			}
			return net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
		}
		
		[IKVM.Attributes.LineNumberTableAttribute(((ushort) (30)))]
		static DynamicFunctionCallDefinition() {
			qName = new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "call");
		}
		
		[IKVM.Attributes.SourceFileAttribute("DynamicFunctionCallDefinition.java")]
		[IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Public | IKVM.Attributes.Modifiers.Static)]
		public class DynamicFunctionCall : net.sf.saxon.lib.ExtensionFunctionCall {
			
			[IKVM.Attributes.ModifiersAttribute(IKVM.Attributes.Modifiers.Static | IKVM.Attributes.Modifiers.Final | IKVM.Attributes.Modifiers.Synthetic)]
			internal static bool assertionsDisabled;
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[System.Runtime.CompilerServices.SpecialName()]
			public static void initClass() {
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTableAttribute(((ushort) (128)))]
			public DynamicFunctionCall() : 
					base() {
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.ThrowsAttribute(new string[] {
					"net.sf.saxon.trans.XPathException"})]
			[IKVM.Attributes.LineNumberTableAttribute(new byte[] {
					103, 
					109})]
			public override net.sf.saxon.expr.Expression rewrite(net.sf.saxon.expr.StaticContext context, net.sf.saxon.expr.Expression[] arguments) {
				// Runs the feature check before the default rewrite, so an exception thrown here
				// stops compilation of this call.
				context.getConfiguration().checkLicensedFeature(8, null);
				return base.rewrite(context, arguments);
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.ThrowsAttribute(new string[] {
					"net.sf.saxon.trans.XPathException"})]
			[IKVM.Attributes.LineNumberTableAttribute(new byte[] {
					112, 
					105, 
					117, 
					103, 
					103, 
					103, 
					191, 
					20, 
					103, 
					107, 
					108, 
					135, 
					109, 
					106, 
					104, 
					104, 
					108, 
					145, 
					252, 
					60, 
					232, 
					72, 
					107, 
					110})]
			public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments) {
				// The first argument is declared as a single function, so its head is the function
				// item. The null check runs only when assertions are enabled.
				net.sf.saxon.om.Item item = arguments[0].head();
				if (!assertionsDisabled && (item == null)) {
					throw new java.lang.AssertionError();
				}
				net.sf.saxon.om.FunctionItem function = ((net.sf.saxon.om.FunctionItem)((object)item));
				int arity = function.getArity();
				// The count excludes the function item at index 0. For example, an arity-2
				// function given three trailing arguments has arguments.Length 4, and 3 != 2
				// raises XPTY0004 with "required = 2; number supplied = 3".
				if (arity != (arguments.Length - 1)) {
					net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append("Error in dynamic function call. Number of arguments required = ").append(arity).append("; number supplied = ").append((arguments.Length - 1)).toString());
					err.setXPathContext(context);
					err.setErrorCode("XPTY0004");
					err.setLocator((javax.xml.transform.SourceLocator)getContainer());
					throw err;
				}
				net.sf.saxon.type.TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
				net.sf.saxon.type.FunctionItemType ftype = function.getFunctionItemType(th);
				net.sf.saxon.om.Sequence[] convertedArgs = new net.sf.saxon.om.Sequence[arity];
				// Trailing argument i+1 is converted against parameter type i. The role uses the
				// 1-based position i+1, so a conversion error names the argument as the caller
				// counts it.
				for (int i = 0; (i < arity); i++) {
					net.sf.saxon.value.SequenceType argType = ftype.getArgumentTypes()[i];
					net.sf.saxon.expr.parser.RoleLocator role = new net.sf.saxon.expr.parser.RoleLocator(0, "saxon:call", (i + 1));
					convertedArgs[i] = th.applyFunctionConversionRules(arguments[(i + 1)], argType, role, getContainer());
				}
				net.sf.saxon.om.Sequence result = function.call(context, convertedArgs);
				// Converts the raw result to the function's declared result type. The role's
				// position of -1 marks that this is not a parameter.
				net.sf.saxon.expr.parser.RoleLocator resultRole = new net.sf.saxon.expr.parser.RoleLocator(5, "saxon:call", -1);
				return th.applyFunctionConversionRules(result, ftype.getResultType(), resultRole, getContainer());
			}
			
			[IKVM.Attributes.LineNumberTableAttribute(((ushort) (128)))]
			static DynamicFunctionCall() {
				// Reads the assertion setting once, when the class is initialised, from the
				// enclosing class's desired assertion status.
				assertionsDisabled = !ikvm.@internal.ClassLiteral<DynamicFunctionCallDefinition>.Value.desiredAssertionStatus();
			}
		}
	}
}
