/*
 * Emits code that reads a variable reference at run time in one of four forms: as an iterator, as
 * a single item, pushed item by item to a receiver, or as a boolean. Each form loads the
 * reference's binding through ExpressionCompiler.allocateStatic, then the dynamic context, and
 * calls Binding.evaluateVariable to get a Sequence, which it then adapts to the form asked for.
 * All four methods write into the generator and method that the CompilerService currently holds,
 * so they must run while that method is being built. The boolean form falls back to the base class
 * when its shortcut does not apply.
 */
namespace com.weldelia.bytecode
{
	public class VariableReferenceCompiler : global::com.weldelia.bytecode.ToIteratorCompiler
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[global::IKVM.Attributes.LineNumberTable(24)]
public VariableReferenceCompiler() : base()
		{
		}
		
		/// <summary>
		/// Leaves a SequenceIterator on the operand stack by evaluating the variable into a
		/// Sequence and calling iterate on it.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[global::IKVM.Attributes.LineNumberTable(new byte[]
			{
				159, 180, 103, 108, 107, 103, 102, 126, 
				118
			})]
[global::IKVM.Attributes.Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
public override void  compileToIterator(global::com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
{
			global::com.weldelia.bytecode.util.Generator g = compiler.getCurrentGenerator();
			// The cast expects a VariableReference; any other expression throws
			// InvalidCastException here, while compiling.
			net.sf.saxon.expr.Binding variableBinding = ((net.sf.saxon.expr.VariableReference) expression).getBinding();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-Iterator");
			
			// evaluateVariable is an instance call on Binding taking an XPathContext, so the
			// binding must sit below the context on the stack; that is why allocateStatic is
			// called before generateGetContext.
			global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, variableBinding);
			compiler.generateGetContext();
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Binding>.Value, "evaluateVariable", global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate");
		}
		
		/// <summary>
		/// Leaves exactly one Item on the stack. A value that is already an Item is used as it is,
		/// and any other Sequence is converted with SequenceTool.asItem.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[global::IKVM.Attributes.LineNumberTable(new byte[]
			{
				9, 103, 103, 108, 108, 109, 107, 104, 
				102, 126, 102, 108, 107, 103, 103, 126, 
				103
			})]
[global::IKVM.Attributes.Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
public override void  compileToItem(global::com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
{
			global::com.weldelia.bytecode.util.Generator g = compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo gmi = compiler.getCurrentMethod();
			global::com.weldelia.bytecode.util.LabelInfo notItem = gmi.newLabel("notItem");
			global::com.weldelia.bytecode.util.LabelInfo endVarRef = gmi.newLabel("endVarRef");
			net.sf.saxon.expr.Binding variableBinding = ((net.sf.saxon.expr.VariableReference) expression).getBinding();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-Item");
			
			global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, variableBinding);
			compiler.generateGetContext();
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Binding>.Value, "evaluateVariable", global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
			// The copy is needed because ifNotInstance consumes one reference; whichever branch is
			// taken, the other copy stays on the stack.
			g.dup();
			g.ifNotInstance(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, notItem);
			// On this path the value is known to be an Item, and the cast lets the stack type
			// match the join point.
			g.checkClass(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value);
			g.goTo(endVarRef);
			gmi.placeLabel(notItem);
			// Reached only when the value is not an Item, with the spare copy still on the stack
			// as the Sequence argument.
			g.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "asItem", global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value);
			// Both branches meet here, each with a single value on the stack.
			gmi.placeLabel(endVarRef);
		}
		
		/// <summary>
		/// Sends every item of the variable's value to the current receiver, one append call per
		/// item, and leaves nothing on the stack.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[global::IKVM.Attributes.LineNumberTable(new byte[]
			{
				40, 103, 103, 108, 107, 103, 102, 126, 
				108, 135, 109, 103, 118, 109, 104, 109, 
				104, 118, 102, 109, 102, 102, 126, 136, 
				104, 102, 104, 103
			})]
[global::IKVM.Attributes.Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
public override void  compileToPush(global::com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
{
			global::com.weldelia.bytecode.util.Generator g = compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo gmi = compiler.getCurrentMethod();
			net.sf.saxon.expr.Binding variableBinding = ((net.sf.saxon.expr.VariableReference) expression).getBinding();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-Push");
			
			global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, variableBinding);
			compiler.generateGetContext();
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Binding>.Value, "evaluateVariable", global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
			// The Sequence and its iterator are kept in locals so that the loop can reload the
			// iterator on each pass without keeping it on the stack.
			int result = gmi.allocateLocal(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value);
			g.storeLocal(result);
			global::com.weldelia.bytecode.util.LabelInfo doneVarRef = gmi.newLabel("doneVarRef");
			g.loadLocal(result);
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate");
			int extent = gmi.allocateLocal(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
			g.storeLocal(extent);
			global::com.weldelia.bytecode.util.LabelInfo loopVarRef = gmi.placeNewLabel("loopVarRef");
			g.loadLocal(extent);
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next");
			// next returns null at the end; the copy is tested, and the original is either
			// appended or left behind for the done label.
			g.dup();
			g.ifNull(doneVarRef.label());
			compiler.generateGetReceiver();
			// generateGetReceiver pushes the receiver above the item, and the swap puts them in
			// the order receiver then item that append expects.
			g.swap();
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.@event.SequenceReceiver>.Value, "append", global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value);
			g.goTo(loopVarRef);
			gmi.placeLabel(doneVarRef);
			// Drops the null left by the dup when the loop ends.
			g.pop();
			// The locals are released only after the loop, because the loop body reloads the
			// iterator on every pass.
			gmi.releaseLocal(extent);
			gmi.releaseLocal(result);
		}
		
		/// <summary>
		/// Computes the variable's boolean value directly when the static type allows at most one
		/// item and the type check marks it as node-like or boolean-like; otherwise it uses the
		/// base class's generic path.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[global::IKVM.Attributes.LineNumberTable(new byte[]
			{
				73, 103, 103, 108, 108, 107, 105, 111, 
				111, 103, 110, 113, 141, 103, 102, 126, 
				126, 109, 109, 109, 102, 109, 102, 103, 
				104, 136, 100, 105, 111, 107, 152, 107, 
				150, 232, 69
			})]
[global::IKVM.Attributes.Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
public override void  compileToBoolean(global::com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
{
			global::com.weldelia.bytecode.util.Generator g = compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo gmi = compiler.getCurrentMethod();
			net.sf.saxon.expr.Binding variableBinding = ((net.sf.saxon.expr.VariableReference) expression).getBinding();
			net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-toBoolean");
			net.sf.saxon.type.ItemType type = expression.getItemType(th);
			// The result is compared with AnyNodeTest: 0 or 2 sets the node flag, 4 sets the
			// boolean flag, and any other value counts as possibly atomic.
			int relation = th.relationship(type, net.sf.saxon.pattern.AnyNodeTest.getInstance());
			bool isNodeSubType = relation == 0 || relation == 2;
			bool isBoolSubType = relation == 4;
			bool mayBeAtomic = !isNodeSubType && !isBoolSubType;
			// A value that may hold many items, or that may be atomic, goes through the inherited
			// code.
			if (global::net.sf.saxon.value.Cardinality.allowsMany(expression.getCardinality()) || mayBeAtomic)
			{
				base.compileToBoolean(compiler, expression);
			}
			else
			{
				global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, variableBinding);
				compiler.generateGetContext();
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Binding>.Value, "evaluateVariable", global::ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
				// Because at most one item is allowed here, asItem yields that item, or null when
				// the value is empty.
				g.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "asItem", global::ikvm.@internal.ClassLiteral<net.sf.saxon.om.Sequence>.Value);
				global::com.weldelia.bytecode.util.LabelInfo end = gmi.newLabel("end");
				// The null check is generated only when the cardinality allows an empty value,
				// which then gives false; for example, an optional node variable bound to an empty
				// sequence produces false.
				if (global::net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality()))
				{
					global::com.weldelia.bytecode.util.LabelInfo notNull = gmi.newLabel("notNull");
					g.dup();
					g.ifNonNull(notNull.label());
					g.pop();
					g.push(false);
					g.goTo(end);
					gmi.placeLabel(notNull);
				}
				if (isNodeSubType)
				{
					// For a node-typed value the code pushes true without inspecting the item.
					g.push(true);
				}
				else if (th.isSubType(type, net.sf.saxon.type.BuiltInAtomicType.BOOLEAN))
				{
					// A static type under xs:boolean lets the item be cast to BooleanValue and
					// read directly.
					g.checkClass(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
					g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue");
				}
				else
				{
					// Any other type is cast to AtomicValue and uses its effectiveBooleanValue.
					g.checkClass(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
					g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "effectiveBooleanValue");
				}
				// The empty-value branch jumps here, so this label is placed even when no null
				// check was generated.
				gmi.placeLabel(end);
			}
		}
	}
}
