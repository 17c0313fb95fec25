/*
 * Generates bytecode for a castable test that leaves 1 or 0 on the operand stack. compileToBoolean
 * emits a loop over the operand's items, atomizing nodes and taking atomic items as they are. A
 * running count of atomic values turns the answer false once it exceeds one. Each single value is
 * stored in a local and passed to compileIsCastable, which emits the per-value check. Which
 * branches are emitted depends on whether the operand's static type can overlap nodes or atomic
 * values.
 */
using ikvm.@internal;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode.util;
using Type = org.objectweb.asm.Type;
namespace com.weldelia.ee.bytecode
{
	
	public class CastableExpressionCompiler:ToBooleanCompiler
	{
		/// <summary>
		/// Emits code that reads the AtomicValue in local atomicVar and leaves 1 if it can be cast
		/// to the target type, 0 if not. Every path reaches endLabel with exactly that one value on
		/// the stack.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]{106, 103, 103, 103, 108, 109, 102, 109, 104, 103, 118, 108, 127, 7, 109, 104, 104, 109, 108, 109, 103, 135, 104, 104, 118, 114, 103, 135, 136, 104, 104, 108, 126, 136, 104, 104, 98, 135, 103, 126, 112, 134, 105})]
		public  virtual void  compileIsCastable(CompilerService compiler, CastableExpression castableExpr, int atomicVar)
		{
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			Generator gen = compiler.getCurrentGenerator();
			Converter conv = castableExpr.getConverter();
			LabelInfo endLabel = methodInfo.newLabel("endCastable");
			LabelInfo notSuccessful = methodInfo.newLabel("notSuccessful");
			
			
			
			
			// With no converter fixed at compile time, the generated code looks one up at run time
			// from the value's primitive type and the target type. A null converter gives false
			// before convert could be called on it.
			if (conv == null)
			{
				ConversionRules convRules = compiler.getConfiguration().getConversionRules();
				ExpressionCompiler.allocateStatic(compiler, convRules);
				gen.loadLocal(atomicVar);
				gen.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getPrimitiveType", new Class[]{});
				ExpressionCompiler.allocateStatic(compiler, castableExpr.getTargetType());
				gen.invokeInstanceMethod(ClassLiteral<ConversionRules>.Value, "getConverter", new Class[]{ClassLiteral<AtomicType>.Value, ClassLiteral<AtomicType>.Value});
				
				int convVar = methodInfo.allocateLocal(ClassLiteral<Converter>.Value);
				gen.storeLocal(convVar);
				
				gen.loadLocal(convVar);
				
				LabelInfo notNullLabel = methodInfo.newLabel("notNull1");
				LabelInfo tempLab = methodInfo.newLabel("notLabel");
				gen.ifNonNull(notNullLabel.label());
				gen.push(false);
				gen.goTo(endLabel);
				methodInfo.placeLabel(notNullLabel);
				gen.loadLocal(convVar);
				gen.invokeInstanceMethod(ClassLiteral<Converter>.Value, "isAlwaysSuccessful", new Class[]{});
				// A converter reporting that it always succeeds gives true without a trial
				// conversion.
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFEQ, notSuccessful.label());
				
				gen.push(true);
				gen.goTo(endLabel);
				
				methodInfo.placeLabel(notSuccessful);
				
				// setNamespaceResolver returns a converter, and that result replaces the one in
				// convVar so the trial conversion uses it.
				if (castableExpr.getNamespaceResolver() != null)
				{
					gen.loadLocal(convVar);
					ExpressionCompiler.allocateStatic(compiler, castableExpr.getNamespaceResolver());
					gen.invokeInstanceMethod(ClassLiteral<Converter>.Value, "setNamespaceResolver", new Class[]{ClassLiteral<NamespaceResolver>.Value});
					gen.storeLocal(convVar);
				}
				
				
				gen.loadLocal(convVar);
				
				// The local can be released here because the converter it held is already on the
				// stack for the convert call below.
				methodInfo.releaseLocal(convVar);
			}
			else
			{
				// A converter fixed at compile time is embedded as a static and used directly,
				// with no null or always-successful shortcut.
				ExpressionCompiler.allocateStatic(compiler, conv);
			}
			
			gen.loadLocal(atomicVar);
			// The converter sits below the value as the receiver of convert. A ValidationFailure
			// result means the cast would fail, so the instanceof test is inverted to give 1 for
			// castable.
			gen.invokeInstanceMethod(ClassLiteral<Converter>.Value, "convert", new Class[]{ClassLiteral<AtomicValue>.Value});
			
			gen.instanceOf(Type.getType(ClassLiteral<ValidationFailure>.Value));
			gen.not();
			
			methodInfo.placeLabel(endLabel);
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable((ushort) 21)]
		public CastableExpressionCompiler():base()
		{
		}
		
		/// <summary>
		/// The local result counts atomic values seen, and each branch yields false once it exceeds
		/// one, so at most one value is ever tested. Example: for two integers, the first is
		/// tested, then the count reaches 2 on the second and false is pushed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new System.String[]{"com.weldelia.ee.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 168, 103, 103, 103, 103, 104, 117, 149, 104, 104, 139, 110, 110, 110, 110, 110, 110, 110, 103, 110, 105, 104, 110, 105, 174, 110, 105, 119, 103, 110, 103, 105, 137, 103, 103, 113, 115, 108, 119, 110, 105, 105, 119, 110, 105, 105, 105, 110, 105, 105, 104, 115, 104, 137, 105, 105, 115, 105, 104, 127, 0, 108, 105, 106, 115, 104, 137, 137, 137, 231, 75, 108, 105, 105, 104, 110, 105, 105, 104, 115, 104, 105, 105, 106, 115, 104, 203, 135, 105, 137, 104, 104, 107, 129, 105, 115, 104, 105, 105, 136, 105, 105, 107})]
		public  override void  compileToBoolean(com.weldelia.ee.bytecode.util.CompilerService compiler, Expression expression)
		{
			CastableExpression ce = (CastableExpression) expression;
			Expression et = ce.getBaseExpression();
			Configuration config = compiler.getConfiguration();
			TypeHierarchy th = config.getTypeHierarchy();
			ItemType itemType = et.getItemType();
			// These flags are decided while generating. A branch is emitted only if the operand's
			// static type is not disjoint from nodes, or from atomic values.
			int isRequiredNode = (th.relationship(itemType, AnyNodeTest.getInstance()) == TypeHierarchy.DISJOINT)?0:1;
			int isRequiredAtomic = (th.relationship(itemType, BuiltInAtomicType.ANY_ATOMIC) == TypeHierarchy.DISJOINT)?0:1;
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo container = compiler.getCurrentMethod();
			
			
			
			ExpressionCompiler.visitAnnotation(compiler, "CastableExpression-boolean");
			LabelInfo endCastable = container.newLabel("endCastable");
			LabelInfo doneCastable = container.newLabel("doneCastable");
			LabelInfo falseCond = container.newLabel("zeroLab");
			LabelInfo notNullCastable = container.newLabel("notNullCastable");
			LabelInfo notInstanceCastable = container.newLabel("notInstanceCastable");
			LabelInfo endLabel = container.newLabel("GTLab");
			LabelInfo endLabel2 = container.newLabel("GTLab2");
			
			compiler.compileToIterator(et);
			int iterVar = container.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			gen.storeLocal(iterVar);
			
			// var for accumulating result...
			gen.push(0);
			
			int result = gen.newLocal(Type.INT_TYPE);
			gen.storeLocal(result);
			
			// variable for storing each item value
			int atomicVar = container.allocateLocal(ClassLiteral<AtomicValue>.Value);
			
			LabelInfo loopLabel = container.placeNewLabel("loop");
			gen.loadLocal(iterVar);
			gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[]{});
			
			
			// ifNonNull consumes one copy of the item. At the end of the sequence the remaining
			// null is popped; otherwise one copy stays on the stack for the branches below.
			gen.dup();
			gen.ifNonNull(notNullCastable.label());
			gen.pop();
			gen.goTo(doneCastable);
			// returns true if no conversions fail...
			container.placeLabel(notNullCastable);
			
			
			if (isRequiredNode != 0)
			{
				gen.dup();
				gen.instanceOf(Type.getType(ClassLiteral<NodeInfo>.Value));
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFEQ, notInstanceCastable.label());
				gen.checkClass(ClassLiteral<NodeInfo>.Value);
				
				gen.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "atomize", new Class[]{});
				int atomicSeq = container.allocateLocal(ClassLiteral<AtomicSequence>.Value);
				gen.storeLocal(atomicSeq);
				
				gen.loadLocal(atomicSeq);
				gen.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "getLength", new Class[]{});
				
				
				int length = gen.newLocal(Type.INT_TYPE);
				gen.storeLocal(length);
				
				// The whole atomized length is added to the count, so a node whose typed value has
				// two items gives false at once.
				gen.loadLocal(result);
				gen.loadLocal(length);
				gen.math(org.objectweb.asm.Opcodes.IADD, Type.INT_TYPE);
				gen.storeLocal(result);
				
				gen.loadLocal(result);
				gen.push(1);
				gen.ifICmp(org.objectweb.asm.Opcodes.IFLE, endLabel.label());
				gen.push(false);
				gen.goTo(endCastable);
				
				
				container.placeLabel(endLabel);
				
				gen.loadLocal(length);
				// A node with an empty typed value adds nothing, and the loop moves on to the next
				// item.
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFEQ, loopLabel.label());                    
				
				gen.loadLocal(atomicSeq);
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "itemAt", new Class[]{Integer.TYPE});
				gen.checkClass(ClassLiteral<AtomicValue>.Value);
				
				gen.storeLocal(atomicVar);
				compileIsCastable(compiler, ce, atomicVar);
				// A castable value returns control for the next item, while a value that cannot be
				// cast ends the test with false.
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFNE, loopLabel.label());
				
				gen.push(false);
				gen.goTo(endCastable);
				container.placeLabel(notInstanceCastable);
				container.releaseLocal(atomicSeq);
			}
			
			if (isRequiredAtomic != 0)
			{
				gen.checkClass(ClassLiteral<AtomicValue>.Value);
				gen.storeLocal(atomicVar);
				gen.loadLocal(result);
				gen.push(1);
				gen.math(org.objectweb.asm.Opcodes.IADD, Type.INT_TYPE);
				gen.storeLocal(result);
				
				gen.loadLocal(result);
				gen.push(1);
				gen.ifICmp(org.objectweb.asm.Opcodes.IFLE, endLabel2.label());
				gen.push(false);
				gen.goTo(endCastable);
				container.placeLabel(endLabel2);
				
				compileIsCastable(compiler, ce, atomicVar);
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFNE, loopLabel.label());
				gen.push(false);
				gen.goTo(endCastable);
			}
			else
			{
				// When the static type excludes atomic values, the leftover non-node item is
				// discarded and the loop continues.
				gen.pop();
			}
			
			gen.goTo(loopLabel);
			
			// The sequence is exhausted and every tested value was castable. An empty-allowing
			// cast answers true whatever the count. Otherwise a count of zero, from an empty
			// sequence or from nodes with empty typed values, gives false.
			container.placeLabel(doneCastable);
			if (ce.allowsEmpty())
			{
				gen.push(true);
				container.placeLabel(endCastable);
				return ;
			}
			else
			{
				gen.loadLocal(result);
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFEQ, falseCond.label());
				gen.push(true);
				gen.goTo(endCastable);
				container.placeLabel(falseCond);
				gen.push(false);
				container.placeLabel(endCastable);
			}
			
			
			container.releaseLocal(iterVar);
			container.releaseLocal(atomicVar);
		}
	}
}
