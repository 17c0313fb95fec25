/*
 * Generates JVM bytecode for an Atomizer expression, which replaces items of a base expression by
 * their typed values. Each entry point emits the base expression's code through the compiler
 * service, then adds atomization for the requested result shape: a single item where null means
 * empty, a string or CharSequence, or an iterator. String targets for an untyped atomizer skip
 * atomization and read the item's string value directly; other primitive targets use the inherited
 * ToIteratorCompiler path.
 */
using System;
using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;
using Atomizer = net.sf.saxon.expr.Atomizer;
using Expression = net.sf.saxon.expr.Expression;
using Item = net.sf.saxon.om.Item;
using Cardinality = net.sf.saxon.value.Cardinality;
using StringValue = net.sf.saxon.value.StringValue;
using NodeTest = net.sf.saxon.pattern.NodeTest;
using ikvm.@internal;
namespace com.weldelia.ee.bytecode
{
	
	
	
	
	
	
	public class AtomizerCompiler:ToIteratorCompiler
	{
		
		public AtomizerCompiler():base()
		{
		}
		
		
		
		
		/// <summary>
		/// Leaves the head of the item's atomized sequence on the stack. When the atomizer's
		/// cardinality allows zero, a null item jumps straight to the exit label and stays on the
		/// stack as the empty result; the duplicate is consumed by the null test, so the non-null
		/// path atomizes the original item.
		/// </summary>
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			Atomizer atomizer = (Atomizer) expression;
			Expression baseExp = ((Atomizer) expression).getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "AtomizerCompiler-Item");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			compiler.compileToItem(baseExp);
			bool zeroOK = Cardinality.allowsZero(atomizer.getCardinality());
			LabelInfo atomizerExit = methodInfo.newLabel("endAtomizer");
			if (zeroOK)
			{
				generator.dup();
				generator.ifNull(atomizerExit.label());
			}
			generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "atomize", new java.lang.Class[]{});
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.AtomicSequence>.Value, "head", new java.lang.Class[]{});
			methodInfo.placeLabel(atomizerExit);
		}
		
		public  override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			if (requiredClass == ClassLiteral<string>.Value || requiredClass == ClassLiteral<java.lang.CharSequence>.Value)
			{
				// For an untyped atomizer the item's string value gives the wanted string, so the
				// atomize and head calls are skipped; typed atomizers use the inherited path.
				if (((Atomizer) expression).isUntyped())
				{
					Atomizer atomizer = (Atomizer) expression;
					Expression baseExp = ((Atomizer) expression).getBaseExpression();
					Generator generator = compiler.getCurrentGenerator();
					GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
					ExpressionCompiler.visitAnnotation(compiler, "AtomizerCompiler-String");
					ExpressionCompiler.visitLineNumber(compiler, generator, expression);
					
					bool zeroOK = Cardinality.allowsZero(atomizer.getCardinality());
					compiler.compileToItem(baseExp);
					// Stays null when the cardinality excludes zero, so neither empty handling nor
					// an exit label is emitted in that case.
					LabelInfo atomizerExit = null;
					if (zeroOK)
					{
						LabelInfo notNull = methodInfo.newLabel("ACstrNotNull");
						generator.dup();
						generator.ifNonNull(notNull.label());
						atomizerExit = methodInfo.newLabel("itemToStringExit");
						ExpressionCompiler.handleEmptyStringResult(onEmpty, generator, methodInfo, atomizerExit);
						methodInfo.placeLabel(notNull);
					}
					generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new java.lang.Class[]{});
					// getStringValueCS already satisfies a CharSequence target; only a String
					// target needs toString.
					if (requiredClass == ClassLiteral<string>.Value)
					{
						generator.invokeInstanceMethod(ClassLiteral<object>.Value, "toString", new java.lang.Class[]{});
					}
					if (atomizerExit != null)
					{
						methodInfo.placeLabel(atomizerExit);
					}
				}
				else
				{
					base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
				}
			}
			else
			{
				base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
			}
		}
		
		public  override void  compileToIterator(CompilerService compiler, Expression expression)
		{
			Expression baseExp = ((Atomizer) expression).getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "AtomizerCompiler-Itr");
			
			bool maybeUntypedAtomic = ((Atomizer) expression).isUntyped();
			compiler.compileToIterator(baseExp);
			// True only when the atomizer is untyped and the base's item type is a NodeTest;
			// pushed after the base iterator so getAtomizingIterator receives both arguments in
			// order.
			bool isNodeSequence = maybeUntypedAtomic && (baseExp.getItemType() is NodeTest);
			generator.push(isNodeSequence);
			generator.invokeStaticMethod(ClassLiteral<Atomizer>.Value, "getAtomizingIterator", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, java.lang.Boolean.TYPE});
		}
	}
}
