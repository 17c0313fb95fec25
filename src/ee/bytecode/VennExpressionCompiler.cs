/*
 * Emits bytecode that turns both operands of a union, intersect or except into iterators and
 * combines them with the merging enumeration for the operator. If an operand's special properties
 * lack the bit tested below, its iterator is first wrapped in a document-order sort. Each iterator
 * is kept in its own local slot, so the left one is off the stack before the right one is
 * compiled, and both can be reloaded in left-then-right order for the merge constructor. The
 * global order comparer is fetched for every sort wrapper and every merge, so sorting and merging
 * use the same ordering.
 */
#pragma warning disable 1591

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Compiles union, intersect and except over two node sequences into a merging iterator that
	/// expects both inputs in document order.
	/// </summary>
	public class VennExpressionCompiler : global::com.weldelia.ee.bytecode.ToIteratorCompiler
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(15)]
		public VennExpressionCompiler() : base()
		{
		}
		
		/// <summary>
		/// For the three known operators, the generated code leaves exactly one iterator on the
		/// stack. For example, a union of two paths emits the left iterator into lCSILocal, an
		/// optional sort wrapper, the right iterator into rCSILocal, then a UnionEnumeration built
		/// from left, right and comparer.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
			159, 184, 103, 103, 103, 105, 106, 136, 103, 109, 
			104, 110, 112, 102, 104, 118, 127, 2, 168, 104, 
			109, 104, 111, 112, 102, 104, 118, 127, 2, 168, 
			159, 6, 112, 102, 104, 104, 118, 127, 10, 131, 
			112, 102, 104, 104, 118, 127, 10, 131, 112, 102, 
			104, 104, 118, 127, 10, 131, 112, 134, 104, 104
		})]
		[global::IKVM.Attributes.Throws(typeof(global::com.weldelia.ee.bytecode.util.CannotCompileException))]
		public override void compileToIterator(global::com.weldelia.ee.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::net.sf.saxon.expr.VennExpression vennInstr = (global::net.sf.saxon.expr.VennExpression) expression;
			global::com.weldelia.ee.bytecode.util.Generator g = compiler.getCurrentGenerator();
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo gmi = compiler.getCurrentMethod();
			// Operands are taken by position: index 0 is the left and index 1 the right. The order
			// matters because except is not symmetric.
			global::net.sf.saxon.expr.Expression po1 = vennInstr.getOperands()[0];
			global::net.sf.saxon.expr.Expression po2 = vennInstr.getOperands()[1];
			int op = vennInstr.getOperator();
			compiler.compileToIterator(po1);
			// The slot is typed SequenceIterator, so it can hold either the raw iterator or the
			// DocumentOrderIterator that wraps it.
			int lCSILocal = gmi.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value);
			g.storeLocal(lCSILocal);
			// When bit 131072 of the special properties is clear, the operand is wrapped in a
			// DocumentOrderIterator, since the merge enumerations need sorted input.
			if ((po1.getSpecialProperties() & 131072) == 0)
			{
				// newInstance followed by dup leaves two references to the uninitialised object.
				// The constructor consumes one, and the other remains as the finished wrapper,
				// which is stored back into the same slot.
				g.newInstance(org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.DocumentOrderIterator>.Value));
				g.dup();
				g.loadLocal(lCSILocal);
				// The sort uses the same comparer instance as the merge below, so both agree on
				// what document order means.
				g.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.GlobalOrderComparer>.Value, "getInstance", new global::java.lang.Class[]{
			});
				g.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.DocumentOrderIterator>.Value, new global::java.lang.Class[]{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.ItemOrderComparer>.Value
			});
				g.storeLocal(lCSILocal);
			}
			// The right operand is compiled only after the left iterator is stored, so the left
			// result is off the stack first.
			compiler.compileToIterator(po2);
			int rCSILocal = gmi.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value);
			g.storeLocal(rCSILocal);
			// This repeats the left operand's check and wrapping independently, so either, both or
			// neither operand may be sorted.
			if ((po2.getSpecialProperties() & 131072) == 0)
			{
				g.newInstance(org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.DocumentOrderIterator>.Value));
				g.dup();
				g.loadLocal(rCSILocal);
				g.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.GlobalOrderComparer>.Value, "getInstance", new global::java.lang.Class[]{
			});
				g.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.DocumentOrderIterator>.Value, new global::java.lang.Class[]{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.ItemOrderComparer>.Value
			});
				g.storeLocal(rCSILocal);
			}
			// Each case builds the merging iterator for its operator, leaves it on the stack and
			// returns at once.
			switch(op)
			{
				case global::net.sf.saxon.expr.parser.Token.UNION:
				{
					// The stack is built as new object, its duplicate, left, right and comparer,
					// which matches the three-argument constructor. After the call, one
					// enumeration remains as the result.
					g.newInstance(org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.UnionEnumeration>.Value));
					g.dup();
					g.loadLocal(lCSILocal);
					g.loadLocal(rCSILocal);
					g.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.GlobalOrderComparer>.Value, "getInstance", new global::java.lang.Class[]{
				});
					g.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.UnionEnumeration>.Value, new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.ItemOrderComparer>.Value
				});
					return;
				}
				
				case global::net.sf.saxon.expr.parser.Token.INTERSECT:
				{
					// This is built exactly like the union case, and only the enumeration class
					// differs.
					g.newInstance(org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.IntersectionEnumeration>.Value));
					g.dup();
					g.loadLocal(lCSILocal);
					g.loadLocal(rCSILocal);
					g.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.GlobalOrderComparer>.Value, "getInstance", new global::java.lang.Class[]{
				});
					g.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.IntersectionEnumeration>.Value, new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.ItemOrderComparer>.Value
				});
					return;
				}
				
				case global::net.sf.saxon.expr.parser.Token.EXCEPT:
				{
					// Left is loaded before right, so the enumeration yields the nodes of the left
					// operand that do not occur in the right one, as XPath except requires.
					g.newInstance(org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.DifferenceEnumeration>.Value));
					g.dup();
					g.loadLocal(lCSILocal);
					g.loadLocal(rCSILocal);
					g.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.GlobalOrderComparer>.Value, "getInstance", new global::java.lang.Class[]{
				});
					g.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.DifferenceEnumeration>.Value, new global::java.lang.Class[]{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.sort.ItemOrderComparer>.Value
				});
					return;
				}
				
				default:
				{
					// An unknown operator still compiles, but the generated code throws at run
					// time.
					global::com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, new global::java.lang.UnsupportedOperationException("Unknown operator in Venn Expression"));
					g.throwException();
					break;
				}
				
			}
			gmi.releaseLocal(lCSILocal);
			gmi.releaseLocal(rCSILocal);
		}
	}
}
