/*
 * Emits bytecode that turns a ValueOf instruction's content into a string and wraps it in a
 * parentless text node, or in push mode sends it to a Receiver as character data. compileToItem
 * first puts the content's string into a local. It takes a direct primitive path when the content
 * is a string that cannot be empty; otherwise it compiles an item, handles the empty case and
 * takes the item's string value. It then builds an Orphan from the runtime context's
 * configuration, makes it a text node holding that string and leaves it on the operand stack. The
 * two protected overrides supply the instruction's empty-handling flag, location and options.
 */
#pragma warning disable 1591

namespace com.weldelia.ee.bytecode
{
	public class ValueOfCompiler : global::com.weldelia.ee.bytecode.SimpleNodeConstructorCompiler
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(19)]
		public ValueOfCompiler() : base()
		{
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
			159, 175, 103, 103, 103, 103, 104, 104, 139, 110, 
			110, 110, 110, 159, 2, 113, 142, 103, 112, 103, 
			110, 103, 104, 103, 139, 108, 105, 137, 137, 105, 
			119, 105, 137, 113, 103, 102, 119, 122, 110, 105, 
			105, 104, 127, 0, 105, 105, 127, 0, 137, 137, 
			105, 105
		})]
		[global::IKVM.Attributes.Throws(typeof(global::com.weldelia.ee.bytecode.util.CannotCompileException))]
		public override void compileToItem(global::com.weldelia.ee.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::net.sf.saxon.Configuration config = compiler.getConfiguration();
			global::net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
			global::net.sf.saxon.expr.instruct.ValueOf vo = (global::net.sf.saxon.expr.instruct.ValueOf) expression;
			global::net.sf.saxon.expr.Expression content = vo.getContentExpression();
			global::com.weldelia.ee.bytecode.util.Generator g = compiler.getCurrentGenerator();
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo gmi = compiler.getCurrentMethod();
			global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(compiler, "ValueOfCompiler");
			// notNullValOf skips the empty-input handling, doneValOf is where both string paths
			// meet with the string in its local, and endValOf is where the result, an orphan or
			// null, is on the stack.
			global::com.weldelia.ee.bytecode.util.LabelInfo notNullValOf = gmi.newLabel("notNullValOf");
			global::com.weldelia.ee.bytecode.util.LabelInfo doneValOf = gmi.newLabel("doneValOf");
			global::com.weldelia.ee.bytecode.util.LabelInfo endValOf = gmi.newLabel("endValOf");
			// The string is kept in a local because it is computed before the orphan exists and is
			// only loaded after the node kind has been set.
			int stringRoot = gmi.allocateLocal(global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value);
			// Fast path: the content is a string that cannot be empty, so it is compiled straight
			// to a CharSequence with no Item wrapper and no null test.
			if (th.isSubType(content.getItemType(th), global::net.sf.saxon.type.BuiltInAtomicType.STRING) && !global::net.sf.saxon.value.Cardinality.allowsZero(content.getCardinality()))
			{
				compiler.compileToPrimitive(content, global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value, global::com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				g.storeLocal(stringRoot);
			}
			else
			{
				compiler.compileToItem(content);
				if (global::net.sf.saxon.value.Cardinality.allowsZero(content.getCardinality()))
				{
					// The item is duplicated so that ifNonNull consumes one copy and the other
					// stays for getStringValueCS; on the null branch the leftover copy is popped.
					g.dup();
					g.ifNonNull(notNullValOf.label());
					g.pop();
					if (vo.isNoNodeIfEmpty())
					{
						// Empty content with no-node-if-empty yields null and jumps past the
						// orphan construction, so null is the whole result.
						g.pushNull();
						g.goTo(endValOf);
					}
					else
					{
						// Otherwise empty content becomes an empty string and still produces a
						// text node.
						g.push("");
						g.storeLocal(stringRoot);
						g.goTo(doneValOf);
					}
					gmi.placeLabel(notNullValOf);
				}
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitLineNumber(compiler, g, expression);
				// Consumes the non-null item left on the stack and replaces it with its string
				// value.
				g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.Item>.Value, "getStringValueCS", new global::java.lang.Class[]{
			});
				g.storeLocal(stringRoot);
				gmi.placeLabel(doneValOf);
			}
			// new, then dup, then the constructor call leaves one initialised Orphan reference,
			// built from the runtime context's configuration.
			g.newInstance(org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.tree.util.Orphan>.Value));
			g.dup();
			compiler.generateGetContext();
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "getConfiguration", new global::java.lang.Class[]{
		});
			g.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.tree.util.Orphan>.Value, new global::java.lang.Class[]{
			global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.Configuration>.Value
		});
			int orphanSlot = gmi.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.tree.util.Orphan>.Value);
			g.storeLocal(orphanSlot);
			// Each of the two setters consumes an orphan reference, so the stored orphan is
			// reloaded before each call and once more at the end as the result.
			g.loadLocal(orphanSlot);
			g.push(net.sf.saxon.type.Type.TEXT);
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.tree.util.Orphan>.Value, "setNodeKind", new global::java.lang.Class[]{
			global::java.lang.Short.TYPE
		});
			g.loadLocal(orphanSlot);
			g.loadLocal(stringRoot);
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.tree.util.Orphan>.Value, "setStringValue", new global::java.lang.Class[]{
			global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value
		});
			g.loadLocal(orphanSlot);
			// Both branches arrive here with exactly one value on the stack: the new orphan, or
			// null from the no-node-if-empty path.
			gmi.placeLabel(endValOf);
			// Both slots are released only after the final load, because the generated code reads
			// them up to this point.
			gmi.releaseLocal(stringRoot);
			gmi.releaseLocal(orphanSlot);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(97)]
		protected internal override bool isNoNodeIfEmpty(global::net.sf.saxon.expr.Expression expr)
		{
			return ((global::net.sf.saxon.expr.instruct.ValueOf) expr).isNoNodeIfEmpty();
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
			59, 103, 103, 108, 108, 127, 15
		})]
		protected internal override void pushNode(global::com.weldelia.ee.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::net.sf.saxon.expr.instruct.ValueOf instruction = (global::net.sf.saxon.expr.instruct.ValueOf) expression;
			global::com.weldelia.ee.bytecode.util.Generator g = compiler.getCurrentGenerator();
			// Receiver.characters takes the receiver, a CharSequence and two ints, so the receiver
			// and the string must already be on the stack below these two pushed values.
			g.push(instruction.getLocationId());
			g.push(instruction.getOptions());
			g.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "characters", new global::java.lang.Class[]{
			global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value,
			global::java.lang.Integer.TYPE,
			global::java.lang.Integer.TYPE
		});
		}
	}
}
