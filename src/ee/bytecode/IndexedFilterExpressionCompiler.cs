/*
 * Generates bytecode that evaluates a filter of the form in the class summary by searching an
 * indexed form of the variable being filtered. The base expression must be a variable reference,
 * and its value is loaded into a local. If that value is not already a SearchableValue, it is
 * converted, and for local and global bindings the new form is written back into the variable. An
 * empty sequence or a zero-length searchable value yields the empty iterator. Otherwise
 * SearchableValue.findItems runs with the use expression, the compiled search iterator and a
 * context-bound comparer, so each path leaves one SequenceIterator on the stack at the end label.
 */
using com.weldelia.ee.bytecode.util;

using com.weldelia.ee.optim;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.value;
using org.objectweb.asm;


namespace com.weldelia.ee.bytecode
{

	/// <summary>
	/// Compile an IndexedFilterExpression, which is found under the covers of an expression of the form X[@div = $foo]
	/// </summary>
	public class IndexedFilterExpressionCompiler : ToIteratorCompiler
	{
		[LineNumberTable(21)]
		public IndexedFilterExpressionCompiler()
		{
		}

		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[LineNumberTable(new byte[]
		{
			159, 168, 103, 103, 103, 103, 104, 145, 104, 233,
			69, 109, 104, 109, 109, 109, 109, 104, 109, 118,
			107, 136, 104, 104, 205, 104, 118, 126, 136, 105,
			105, 102, 114, 104, 159, 12, 172, 102, 118, 104,
			118, 126, 104, 107, 104, 191, 9, 112, 102, 104,
			118, 121, 136, 104, 104, 203, 118, 103, 114, 118,
			136, 104, 104, 168, 104, 107, 104, 104, 108, 103,
			104, 104, 102, 190, 198, 127, 39, 136, 106
  })]
		public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo gen = compiler.getCurrentMethod();
			IndexedFilterExpression ixf = (IndexedFilterExpression) expression;
			net.sf.saxon.expr.Expression baseExpr = ixf.getBaseExpression();
			// Any other base expression aborts compilation of this expression, since the code
			// below reads and rewrites the variable's binding.
			if (!(baseExpr is net.sf.saxon.expr.VariableReference)) {
                throw new CannotCompileException("IndexedFilterExpression has been rewritten", false);
			}
			net.sf.saxon.expr.VariableReference v = (net.sf.saxon.expr.VariableReference) baseExpr;
            VariableReferenceCompiler.genEvaluateVariable(compiler, generator, v);
			// The local first holds the variable's value and is overwritten with a searchable form
			// before the isSearchable label.
			int valueVar = gen.allocateLocal(ClassLiteral<net.sf.saxon.om.GroundedValue>.Value);
			generator.storeLocal(valueVar);
			LabelInfo notEmpty = gen.newLabel("IXFnotEmpty");
			LabelInfo isSearchable = gen.newLabel("isIdxVal");
			LabelInfo end = gen.newLabel("endIxFlt");
			LabelInfo nonZero = gen.newLabel("notZero");
			generator.loadLocal(valueVar);
			generator.ifNotInstance(ClassLiteral<net.sf.saxon.value.EmptySequence>.Value, notEmpty);
			// The cast gives the empty iterator the same SequenceIterator type that findItems
			// leaves at the end label.
			generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "getInstance");
			generator.checkClass(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
			generator.goTo(end);
			gen.placeLabel(notEmpty);
			generator.loadLocal(valueVar);
			generator.ifInstance(ClassLiteral<SearchableValue>.Value, isSearchable);
			generator.loadLocal(valueVar);
			// The searchable form is built from an iterator over the value and replaces the
			// local's contents.
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate");
			generator.invokeStaticMethod(ClassLiteral<SearchableValue>.Value, "makeSearchableValue", ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
			generator.storeLocal(valueVar);
			net.sf.saxon.expr.Binding binding = v.getBinding();
			// For a local binding, the new value goes into the context's slot for that variable,
			// so later reads of the variable in this context get the searchable form.
			if (binding is net.sf.saxon.expr.LocalBinding) {
				compiler.generateGetContext();
				generator.push(((net.sf.saxon.expr.LocalBinding) binding).getLocalSlotNumber());
				generator.loadLocal(valueVar);
				generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setLocalVariable", java.lang.Integer.TYPE, ClassLiteral<net.sf.saxon.om.Sequence>.Value);
			}
			else {
				if (binding is GlobalVariable) {
					compiler.generateGetContext();
					// The stack builds up as Controller, then PackageData from the binding, giving
					// the Bindery. The binding is pushed again and cast to GlobalVariable as the
					// first argument of setGlobalVariable, and the searchable value is the second.
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController");
					ExpressionCompiler.allocateStatic(compiler, binding);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.instruct.Actor>.Value, "getPackageData");
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "getBindery", ClassLiteral<net.sf.saxon.expr.PackageData>.Value);
					ExpressionCompiler.allocateStatic(compiler, binding);
					generator.checkClass(ClassLiteral<GlobalVariable>.Value);
					generator.loadLocal(valueVar);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.instruct.Bindery>.Value, "setGlobalVariable", ClassLiteral<GlobalVariable>.Value, ClassLiteral<net.sf.saxon.om.GroundedValue>.Value);
				}
				else {
					// For any other binding nothing is written back, and the local is replaced by
					// a new IndexedValue built over an iterator of the value produced above.
					generator.newInstance(Type.getType(ClassLiteral<IndexedValue>.Value));
					generator.dup();
					generator.loadLocal(valueVar);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate");
					generator.invokeConstructor(ClassLiteral<IndexedValue>.Value, ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
					generator.storeLocal(valueVar);
				}
			}
			gen.placeLabel(isSearchable);
			generator.loadLocal(valueVar);
			generator.checkClass(ClassLiteral<SearchableValue>.Value);
			generator.invokeInstanceMethod(ClassLiteral<SearchableValue>.Value, "getLength");
			generator.push(0);
			// With NE a non-zero length jumps ahead; a zero-length value yields an
			// empty iterator instead of a search.
			generator.ifICmp(org.objectweb.asm.commons.GeneratorAdapter.NE, nonZero.label());
			generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "getInstance");
			generator.goTo(end);
			gen.placeLabel(nonZero);
			net.sf.saxon.expr.Expression use = ixf.getUseExpression();
			net.sf.saxon.expr.Expression search = ixf.getSearchExpression();
			// The stack is built in findItems argument order: receiver, use expression, iterator
			// over the search expression, the untyped-conversion flag, a false flag, the comparer
			// and the context.
			generator.loadLocal(valueVar);
			generator.checkClass(ClassLiteral<SearchableValue>.Value);
			ExpressionCompiler.allocateStatic(compiler, use);
			compiler.compileToIterator(search);
			generator.push(ixf.isConvertUntypedToOther());
			generator.push(false);
			AtomicComparer comparer = ixf.getComparer();
			ExpressionCompiler.allocateStatic(compiler, comparer);
			// The result of provideContext stays on the stack and is passed as the comparer
			// argument.
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value, "provideContext", ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
			compiler.generateGetContext();
			generator.invokeInstanceMethod(ClassLiteral<SearchableValue>.Value, "findItems", ClassLiteral<net.sf.saxon.expr.Expression>.Value, ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, java.lang.Boolean.TYPE, java.lang.Boolean.TYPE, ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
			gen.placeLabel(end);
			// The local is released only after the end label, where every path has finished with
			// it.
			gen.releaseLocal(valueVar);
		}
	}
}
