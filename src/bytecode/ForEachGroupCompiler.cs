/*
 * Generates bytecode for a for-each-group instruction, either as an inline loop that pushes the
 * action's output or as an iterator that maps the action over each group. Both paths first call
 * getGroupIterator, which leaves one group iterator on the operand stack. That iterator is built
 * from the select sequence using the instruction's algorithm, optionally has its group and key
 * slots set, and is optionally wrapped in a sorted iterator. Each caller then stores the group
 * iterator in a local and installs it in a fresh major context as both the current iterator and
 * the current group iterator. Every local a method allocates is released before it returns, except
 * the one returned by sort-key compilation.
 */
using System;


namespace com.weldelia.bytecode
{
	
	public class ForEachGroupCompiler:ToPushCompiler
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(22)]
		public ForEachGroupCompiler()
		{
		}
		
		/// <summary>
		/// Emits a loop that advances the group iterator and compiles the action expression inline
		/// once per group. The emitted code leaves nothing on the operand stack.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 168, 103, 103, 103, 103, 135, 107, 136, 104, 109, 136, 
			102, 118, 109, 104, 137, 104, 104, 158, 104, 104, 158, 104, 102, 158, 109, 109, 
			104, 118, 141, 140, 104, 136, 134, 104, 136})]
		public override void  compileToPush(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.Configuration config = compiler.getConfiguration();
			net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
			net.sf.saxon.expr.instruct.ForEachGroup group = (net.sf.saxon.expr.instruct.ForEachGroup) expression;
			
			ExpressionCompiler.visitAnnotation(compiler, "ForEachGroupCompiler-Push");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			// Leaves the group iterator on the operand stack, and the next line stores it into a
			// local so it can be loaded once per iteration.
			getGroupIterator(compiler, expression);
			int ilocIter = method.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value);
			gen.storeLocal(ilocIter);
			// A new major context is created because the setCurrentGroupIterator and
			// setCurrentTemplateRule calls below are made on XPathContextMajor.
			compiler.generateGetContext();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new java.lang.Class[] { }
			);
			int ilocContext = method.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value);
			gen.storeLocal(ilocContext);
			// Registers the new context's local with the method, and popContextVariableInfo after
			// the loop removes it. The registration therefore covers the compilation of the action
			// expression, which happens between the two calls.
			method.pushContextVariableInfo(ilocContext,false);
			
			// Setting the same local as both the current iterator and the current group iterator
			// lets the action reach the current item and the current group through the context.
			// This matters because the item returned by next() below is only tested against null
			// and then discarded.
			gen.loadLocal(ilocContext);
			gen.loadLocal(ilocIter);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setCurrentIterator", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
			gen.loadLocal(ilocContext);
			gen.loadLocal(ilocIter);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentGroupIterator", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value});
			// The current template rule is cleared to null in the new context, as it is inside
			// other XSLT iteration instructions.
			gen.loadLocal(ilocContext);
			gen.pushNull();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentTemplateRule", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Rule>.Value});
			
			// The loop label is placed here, before the next() call, so the goTo at the loop's end
			// re-runs the advance step. The break label is only created now and is placed after
			// the loop.
			com.weldelia.bytecode.util.LabelInfo loopLabel = method.placeNewLabel("groupLoop");
			com.weldelia.bytecode.util.LabelInfo foo = method.newLabel("groupBreak");
			gen.loadLocal(ilocIter);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[] { }
			);
			// next() returning null means the groups are exhausted, so control jumps past the
			// loop. With an empty select sequence the action code never runs.
			gen.ifNull(foo.label());
			// The action is compiled exactly once into the loop body, and its generated code runs
			// once per group.
			compiler.compileToPush(group.getActionExpression());
			gen.goTo(loopLabel);
			method.placeLabel(foo);
			// Context info is popped and locals are released only after the break label, so the
			// slots stay reserved for the whole loop.
			method.popContextVariableInfo();
			method.releaseLocal(ilocContext);
			method.releaseLocal(ilocIter);
		}
		
		/// <summary>
		/// Emits code that leaves a ContextMappingIterator on the stack, which evaluates a mapping
		/// function compiled from the action expression once per group. The mapping function is
		/// generated before any group-iterator code, so its compilation does not touch this
		/// method's stack.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{160, 118, 103, 103, 103, 135, 107, 136, 237, 69, 104, 109, 
			232, 73, 107, 102, 135, 102, 118, 102, 104, 126, 102, 104, 126, 102, 102, 158, 
			159, 2, 136})]
		public override void  compileToIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.Configuration config = compiler.getConfiguration();
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
			net.sf.saxon.expr.instruct.ForEachGroup group = (net.sf.saxon.expr.instruct.ForEachGroup) expression;
			
			ExpressionCompiler.visitAnnotation(compiler, "ForEachGroupCompiler-Itr");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			com.weldelia.bytecode.map.CompiledContextMappingFunction function = SlashExpressionCompiler.generateMappingFunction(compiler, group.getActionExpression());
			getGroupIterator(compiler, expression);
			int ilocIter = method.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value);
			gen.storeLocal(ilocIter);
			// Creates the ContextMappingIterator and duplicates it, so one reference is consumed
			// by the constructor at the end and the other remains as the result.
			gen.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ContextMappingIterator>.Value);
			gen.dup();
			// The compiled mapping function becomes the constructor's first argument.
			ExpressionCompiler.allocateStatic(compiler, function);
			compiler.generateGetContext();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new java.lang.Class[] { }
			);
			// Each dup before a setter keeps the context reference on the stack after the setter
			// consumes its receiver. After the template-rule call, exactly one context remains as
			// the constructor's second argument. Stack before the constructor: [CMI, CMI,
			// function, context].
			gen.dup();
			gen.loadLocal(ilocIter);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setCurrentIterator", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
			gen.dup();
			gen.loadLocal(ilocIter);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentGroupIterator", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value});
			gen.dup();
			gen.pushNull();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentTemplateRule", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.trans.Rule>.Value});
			gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ContextMappingIterator>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ContextMappingFunction>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
			// The iterator's local can be released right away because the context, not the local,
			// now holds the reference the generated iterator uses.
			method.releaseLocal(ilocIter);
		}
		
		/// <summary>
		/// Emits code that resolves the instruction's collation-name expression at run time and
		/// leaves the matching StringCollator on the stack. It serves the group-by and
		/// group-adjacent cases when no collator was fixed at compile time.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{160, 165, 103, 231, 71, 150, 108, 127, 7, 102, 102, 158, 
		})]
		private void  getStringCollator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.instruct.ForEachGroup instruction)
		{
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
			// If the name expression yields an empty sequence, an empty string is pushed instead.
			compiler.compileToPrimitive(instruction.getCollationNameExpression(), ikvm.@internal.ClassLiteral<java.lang.String>.Value, com.weldelia.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
			// The instruction's static base URI is the second argument, so a relative collation
			// name can be expanded against it.
			ExpressionCompiler.allocateStatic(compiler, instruction.getBaseURI());
			gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.functions.CollatingFunction>.Value, "expandCollationURI", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.String>.Value, ikvm.@internal.ClassLiteral<java.net.URI>.Value});
			// Stack after expandCollationURI: [name]. Pushing the context gives [name, context].
			// The swap turns this into [context, name], which puts the receiver below the argument
			// as getCollation requires.
			compiler.generateGetContext();
			gen.swap();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getCollation", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.String>.Value});
		}
		
		/// <summary>
		/// Emits code that leaves a GroupIterator for the instruction's select expression on the
		/// operand stack. The algorithm decides whether items are grouped by key, by adjacency, by
		/// a starting pattern or by an ending pattern. Group and key slot bindings are applied to
		/// that iterator. If sort keys exist, it is wrapped in a SortedGroupIterator, and the
		/// bindings are applied again to the wrapper.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{26, 103, 103, 103, 103, 104, 135, 108, 109, 136, 159, 2, 
			102, 118, 109, 136, 104, 104, 158, 107, 102, 136, 108, 104, 104, 138, 172, 108, 
			104, 127, 15, 108, 159, 26, 104, 229, 69, 107, 102, 136, 108, 102, 104, 138, 
			172, 108, 102, 127, 15, 108, 127, 26, 197, 107, 102, 104, 118, 102, 127, 10, 
			197, 107, 102, 104, 118, 102, 127, 10, 162, 240, 81, 232, 71, 104, 102, 113, 
			158, 104, 102, 113, 158, 107, 109, 136, 107, 102, 102, 104, 103, 104, 110, 104, 
			98, 140, 103, 191, 18, 104, 102, 113, 158, 104, 102, 113, 158, 136})]
		private void  getGroupIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.Configuration config = compiler.getConfiguration();
			net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
			
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			net.sf.saxon.expr.instruct.ForEachGroup group = (net.sf.saxon.expr.instruct.ForEachGroup) expression;
			
			// The select iterator is kept in a local because each case pushes it as a constructor
			// argument after other values are already on the stack.
			compiler.compileToIterator(group.getSelectExpression());
			int ilocSelect = method.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
			gen.storeLocal(ilocSelect);
			
			// The algorithm code is read at compile time, so only one branch is emitted. Any value
			// other than 0 to 3 stops compilation with an AssertionError instead of emitting code.
			switch (group.getAlgorithm())
			{
				
				// A minor context whose current iterator is the select iterator is created here.
				// It is passed both to GroupByIterator and to makeSortComparer.
				case 0: 
					compiler.generateGetContext();
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext", new java.lang.Class[] { }
					);
					int ilocContext = method.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
					gen.storeLocal(ilocContext);
					gen.loadLocal(ilocContext);
					gen.loadLocal(ilocSelect);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setCurrentIterator", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
					// Stack trace: new, dup gives [G, G]. Then select, key, context and collator
					// are pushed, plus the int key type and a context. makeSortComparer folds the
					// last three into one comparer, giving [G, G, select, key, context, comparer].
					// Adding the composite flag gives six arguments, and the constructor consumes
					// them to leave [G].
					gen.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupByIterator>.Value);
					gen.dup();
					gen.loadLocal(ilocSelect);
					ExpressionCompiler.allocateStatic(compiler, group.getGroupingKey());
					gen.loadLocal(ilocContext);
					// A collation known at compile time is embedded as a static. Otherwise it is
					// computed at run time from the collation-name expression.
					if (group.getCollation() == null)
					{
						getStringCollator(compiler, group);
					}
					else
					{
						ExpressionCompiler.allocateStatic(compiler, group.getCollation());
					}
					gen.push(group.getKeyItemType());
					gen.loadLocal(ilocContext);
					gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.AtomicSortComparer>.Value, "makeSortComparer", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.lib.StringCollator>.Value, java.lang.Integer.TYPE, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					gen.push(group.isComposite());
					gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupByIterator>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Expression>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value, java.lang.Boolean.TYPE});
					// The minor context slot can be released because the constructed iterator now
					// holds the context it needs.
					method.releaseLocal(ilocContext);
					break;
				
				// For adjacent grouping, the calling context is passed directly rather than
				// through a new minor context. The context is fetched twice, once for the
				// constructor and once for makeSortComparer.
				case 1: 
					gen.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupAdjacentIterator>.Value);
					gen.dup();
					gen.loadLocal(ilocSelect);
					ExpressionCompiler.allocateStatic(compiler, group.getGroupingKey());
					compiler.generateGetContext();
					if (group.getCollation() == null)
					{
						getStringCollator(compiler, group);
					}
					else
					{
						ExpressionCompiler.allocateStatic(compiler, group.getCollation());
					}
					gen.push(group.getKeyItemType());
					compiler.generateGetContext();
					gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.AtomicSortComparer>.Value, "makeSortComparer", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.lib.StringCollator>.Value, java.lang.Integer.TYPE, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					gen.push(group.isComposite());
					gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupAdjacentIterator>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.Expression>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value, java.lang.Boolean.TYPE});
					break;
				
				// For starting and ending grouping, the grouping key is cast to PatternSponsor and
				// its pattern is embedded. No collator or comparer is built, so the constructors
				// take only the select iterator, the pattern and the context.
				case 2: 
					gen.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupStartingIterator>.Value);
					gen.dup();
					gen.loadLocal(ilocSelect);
					ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.pattern.PatternSponsor) group.getGroupingKey()).getPattern());
					compiler.generateGetContext();
					gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupStartingIterator>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.Pattern>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					break;
				
				case 3: 
					gen.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupEndingIterator>.Value);
					gen.dup();
					gen.loadLocal(ilocSelect);
					ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.pattern.PatternSponsor) group.getGroupingKey()).getPattern());
					compiler.generateGetContext();
					gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupEndingIterator>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.pattern.Pattern>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					break;
				
				default: 
					throw new java.lang.AssertionError("Unknown grouping algorithm");
				
			}
			// Released after the switch because every branch has already consumed the select
			// iterator as a constructor argument.
			method.releaseLocal(ilocSelect);
			
			// Apply binding for the grouping key and group
			if (group.getGroupBinding() != null)
			{
				// dup keeps the group iterator on the stack after setGroupSlot consumes its
				// receiver, so the stack ends up holding only the iterator again. The same applies
				// to setKeySlot below.
				gen.dup();
				gen.push(group.getGroupBinding().getLocalSlotNumber());
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value, "setGroupSlot", new java.lang.Class[]{java.lang.Integer.TYPE});
			}
			if (group.getKeyBinding() != null)
			{
				gen.dup();
				gen.push(group.getKeyBinding().getLocalSlotNumber());
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value, "setKeySlot", new java.lang.Class[]{java.lang.Integer.TYPE});
			}
			
			// Handle sorting of the result iterator
			if (group.getSortKeyDefinitions() != null)
			{
				// The unsorted group iterator is parked in a local because it must sit below the
				// newly created SortedGroupIterator and the context in the constructor's argument
				// order.
				int ilocGrpIter = method.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupByIterator>.Value);
				gen.storeLocal(ilocGrpIter);
				
				gen.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.SortedGroupIterator>.Value);
				gen.dup();
				compiler.generateGetContext();
				gen.loadLocal(ilocGrpIter);
				// The ForEachGroup instruction itself is embedded as the SortKeyEvaluator
				// argument.
				ExpressionCompiler.allocateStatic(compiler, group);
				// When no comparators were fixed at compile time, the local filled by
				// compileSortKeyDefinitions is passed in the AtomicComparer[] argument position.
				// Otherwise the compile-time comparators are embedded as a static.
				if (group.getSortKeyComparators() == null)
				{
					// Compile the sort key data into the generated code
					int ilocTuples = SortExpressionCompiler.compileSortKeyDefinitions(compiler, group.getSortKeyDefinitions());
					gen.loadLocal(ilocTuples);
				}
				else
				{
					// Fetch the sort comparators at runtime
					ExpressionCompiler.allocateStatic(compiler, group.getSortKeyComparators());
				}
				group.getSortKeyComparators();
				// Constructor arguments are context, group iterator, evaluator and comparators.
				// After construction, only the SortedGroupIterator remains on the stack in place
				// of the original iterator.
				gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.SortedGroupIterator>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.SortKeyEvaluator>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer[]>.Value});
				
				// Apply bindings for the grouping key and group to the new GroupIterator
				if (group.getGroupBinding() != null)
				{
					// The slots are set again here because the result is now the new
					// SortedGroupIterator, not the iterator that received the earlier calls.
					gen.dup();
					gen.push(group.getGroupBinding().getLocalSlotNumber());
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value, "setGroupSlot", new java.lang.Class[]{java.lang.Integer.TYPE});
				}
				if (group.getKeyBinding() != null)
				{
					gen.dup();
					gen.push(group.getKeyBinding().getLocalSlotNumber());
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.GroupIterator>.Value, "setKeySlot", new java.lang.Class[]{java.lang.Integer.TYPE});
				}
				
				method.releaseLocal(ilocGrpIter);
			}
		}
	}
}
