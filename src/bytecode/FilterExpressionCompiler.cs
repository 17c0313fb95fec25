/*
 * Generates JVM bytecode, through ASM and the project's Generator, that evaluates a Saxon
 * FilterExpression and leaves a SequenceIterator over the filtered items on the operand stack.
 * compileToIterator chooses one of three strategies. A predicate that does not depend on the focus
 * is evaluated once, and then either selects a single item by position or keeps or drops the whole
 * base sequence. A predicate that is neither positional nor a simple boolean is handed to Saxon's
 * FilterIterator.NonNumeric at run time. Any other predicate is compiled into a generated subclass
 * of CompiledFilterIterator whose matches() method returns the predicate's effective boolean
 * value, built from the per-type compileXxxCheck helpers, which write a boolean local and jump to
 * labels chosen by the caller.
 */
namespace com.weldelia.bytecode
{
	/// <summary>
	/// Has no instance fields, so one instance can compile any number of filter expressions; all
	/// working state lives in the CompilerService, its current Generator and its current method
	/// info.
	/// </summary>
	public class FilterExpressionCompiler : com.weldelia.bytecode.ToIteratorCompiler
	{
		// Type relationships returned by TypeHierarchy.relationship()
		private const int SAME_TYPE = 0;
		/// <summary>
		/// Relations other than SAME_TYPE, SUBSUMED_BY and DISJOINT fall into the default branches
		/// of the checks below, which emit a run-time instanceof test instead of trusting the
		/// static type.
		/// </summary>
		private const int SUBSUMED_BY = 2;
		/// <summary>
		/// A DISJOINT relation lets a check be skipped entirely, so no code is emitted for a type
		/// the predicate can never have.
		/// </summary>
		private const int DISJOINT = 4;
		
		// Cardinality and dependency flags
		private const int EXACTLY_ONE = 16384;
		/// <summary>
		/// Used as a bit mask against getDependencies(); a zero result means the predicate can be
		/// evaluated once, outside any iteration over the base sequence.
		/// </summary>
		private const int DEPENDS_ON_FOCUS = 30;
		
		// SequenceIterator property
		private const int GROUNDED = 1;
		
		// Byte code values
		private const int IFEQ = 153;
		/// <summary>
		/// Standard JVM opcodes passed to ifZCmp and ifICmp; IFEQ branches when the int on top of
		/// the stack is zero, which is how a false boolean or an equal compareTo result is tested.
		/// </summary>
		private const int IFGE = 156;
		private const int IFLE = 158;
		private const int ISUB = 100;
		private const int IAND = 126;
		/// <summary>
		/// Narrows the long from NumericValue.longValue() to an int position before the range
		/// checks.
		/// </summary>
		private const int L2I = 136;
		/// <summary>
		/// Class file version 49, the Java 5 format, written into the header of each generated
		/// filter class.
		/// </summary>
		private const int V1_5 = 49;
		private const int ACC_PUBLIC = 1;
		
		/// <summary>
		/// Emits the node branch of the once-evaluated predicate test. When the static type is
		/// certainly a node, resultVar is set true and control jumps to matchedLabel
		/// unconditionally, since a sequence starting with a node always has a true effective
		/// boolean value. When the type only may be a node, a run-time NodeInfo test on itemVar
		/// either does the same or falls through at the label next, so the boolean and string
		/// checks that follow can still run.
		/// </summary>
		private void  compileNodeCheck2(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator gen, net.sf.saxon.type.TypeHierarchy th, net.sf.saxon.type.ItemType testKnownType, com.weldelia.bytecode.util.LabelInfo matchedLabel, int resultVar, int itemVar)
		{
			int rel = th.relationship(testKnownType, net.sf.saxon.pattern.AnyNodeTest.getInstance());
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			com.weldelia.bytecode.util.LabelInfo next = methodInfo.newLabel("nextcheck");
			if (rel == SAME_TYPE || rel == SUBSUMED_BY)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): node exists");
				gen.push(true);
				gen.storeLocal(resultVar);
				gen.goTo(matchedLabel);
			}
			else if (rel != DISJOINT)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test node existence");
				gen.loadLocal(itemVar);
				// A non-node item skips to next, placed just after this block, leaving resultVar
				// unchanged.
				gen.ifNotInstance(typeof(net.sf.saxon.om.NodeInfo), next);
				gen.push(true);
				gen.storeLocal(resultVar);
				gen.goTo(matchedLabel);
				methodInfo.placeLabel(next);
			}
		}
		
		/// <summary>
		/// Emits the boolean branch of the once-evaluated predicate test: resultVar receives the
		/// item's boolean value and control jumps to matchedLabel. With two set, the iterator in
		/// iterVar is read once more, and if it yields another item the sequence has no effective
		/// boolean value, so ExpressionTool.ebvError is called with a message. A non-boolean item
		/// falls through at notBoolean to the next check.
		/// </summary>
		private void  compileBooleanCheck2(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator gen, net.sf.saxon.type.TypeHierarchy th, net.sf.saxon.type.ItemType testKnownType, com.weldelia.bytecode.util.LabelInfo matchedLabel, bool two, int iterVar, int resultVar, int itemVar)
		{
			int booleanTestExtended = two?1:0;
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			int rel = th.relationship(testKnownType, net.sf.saxon.type.BuiltInAtomicType.BOOLEAN);
			if (rel != DISJOINT)
			{
				com.weldelia.bytecode.util.LabelInfo notBoolean = null;
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test boolean value2");
				// A type already known to be boolean needs no instanceof guard, so notBoolean
				// stays null and no fall-through label is placed.
				if (rel == SAME_TYPE || rel == SUBSUMED_BY)
				{
				}
				else 
				{
					notBoolean = methodInfo.newLabel("notBoolean_compileBooleanCheck2");
					gen.loadLocal(itemVar);
					gen.ifNotInstance(typeof(net.sf.saxon.value.BooleanValue), notBoolean);
				}
				gen.loadLocal(itemVar);
				gen.checkClass(typeof(net.sf.saxon.value.BooleanValue));
				gen.invokeInstanceMethod(typeof(net.sf.saxon.value.BooleanValue), "getBooleanValue");
				gen.storeLocal(resultVar);
				if (booleanTestExtended != 0)
				{
					gen.loadLocal(iterVar);
					gen.checkClass(typeof(net.sf.saxon.om.SequenceIterator));
					gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next");
					// next() returning null means the boolean was the only item, which is the
					// accepted case, so control goes straight to the match.
					gen.ifNull(matchedLabel.label());
					gen.push("sequence of two or more items starting with a boolean value");
					gen.invokeStaticMethod(typeof(net.sf.saxon.expr.parser.ExpressionTool), "ebvError", new java.lang.Class[]{typeof(string)});
				}
				// Reached after the value is stored and, in the extended case, after the ebvError
				// call.
				gen.goTo(matchedLabel);
				if (notBoolean != null)
				{
					methodInfo.placeLabel(notBoolean);
				}
			}
		}
		
		/// <summary>
		/// Same shape as compileBooleanCheck2 but for strings: resultVar becomes true for a
		/// non-empty string and false for a zero-length one, so 'abc' yields true and '' yields
		/// false. The two flag again makes a second item from iterVar lead to ebvError.
		/// </summary>
		private void  compileStringCheck2(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator gen, net.sf.saxon.type.TypeHierarchy th, net.sf.saxon.type.ItemType testKnownType, com.weldelia.bytecode.util.LabelInfo matchedLabel, bool two, int iterVar, int resultVar, int itemVar)
		{
			int twoStringTestExtended = two?1:0;
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			int rel = th.relationship(testKnownType, net.sf.saxon.type.BuiltInAtomicType.STRING);
			if (rel != DISJOINT)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate: test string value");
				com.weldelia.bytecode.util.LabelInfo notString = null;
				switch (rel)
				{
					
					case SAME_TYPE: 
					case SUBSUMED_BY: 
						break;
					
					default: 
						notString = methodInfo.newLabel("notString_compileStringCheck2");
						gen.loadLocal(itemVar);
						// instanceof leaves 1 or 0, and IFEQ branches on 0, so a non-string goes
						// to notString.
						gen.instanceOf(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.value.StringValue)));
						gen.ifZCmp(IFEQ, notString.label());
						break;
					
				}
				gen.loadLocal(itemVar);
				gen.checkClass(typeof(net.sf.saxon.value.StringValue));
				gen.invokeInstanceMethod(typeof(net.sf.saxon.value.StringValue), "isZeroLength");
				// Inverts isZeroLength so that an empty string gives false.
				gen.not();
				gen.storeLocal(resultVar);
				if (twoStringTestExtended != 0)
				{
					gen.loadLocal(iterVar);
					gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next");
					gen.ifNull(matchedLabel.label());
					gen.push("sequence of two or more items starting with a string value");
					gen.invokeStaticMethod(typeof(net.sf.saxon.expr.parser.ExpressionTool), "ebvError", new java.lang.Class[]{typeof(string)});
				}
				gen.goTo(matchedLabel);
				if (notString != null)
				{
					methodInfo.placeLabel(notString);
				}
			}
		}
		
		/// <summary>
		/// Builds and loads a new class extending CompiledFilterIterator whose matches() method
		/// evaluates the predicate seq and returns its effective boolean value. The class is
		/// written through an ASM ClassWriter, optionally wrapped in a tracing visitor. The
		/// compiler's class info and method info are pushed so that nested compilation targets the
		/// new class, and the method info is popped once matches() is finished. The finished bytes
		/// are verified and turned into a Class by the compiler; compileToIterator caches the
		/// result per predicate expression.
		/// </summary>
		[IKVM.Attributes.ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		private java.lang.Class makeFilterIteratorClass(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression seq)
		{
			org.objectweb.asm.ClassWriter.aby();
			var classWriter = new org.objectweb.asm.ClassWriter(compiler.getFlags());
			org.objectweb.asm.ClassVisitor cv = classWriter;
			// The trace writer is created in every case, but only the tracing visitor below is
			// given it.
			java.io.PrintWriter printWriter = compiler.createPrintWriter("gen_CompiledFilterIterator_" + compiler.getUniqueNumber() + ".txt");
			if (compiler.isDisplayByteCode())
			{
				cv = new com.weldelia.bytecode.util.AnnotatedTraceClassVisitor(classWriter, printWriter);
			}
			// The name includes a fresh number from the compiler, so each generated filter class
			// gets its own name.
			string className = "gen_CompiledFilterIterator_" + compiler.getUniqueNumber();
			((org.objectweb.asm.ClassVisitor) cv).visitSource(seq.getSystemId(), null);
			((org.objectweb.asm.ClassVisitor) cv).visit(V1_5, ACC_PUBLIC, className, null, "com/weldelia/bytecode/iter/CompiledFilterIterator", new string[]{});
			// Makes this class the compiler's current class before any method is generated in it.
			compiler.pushNewClassInfo(className, typeof(com.weldelia.bytecode.iter.CompiledFilterIterator), classWriter);
			//
			// Init method
			org.objectweb.asm.commons.Method constructorMethod = org.objectweb.asm.commons.Method.getMethod("void <init> ()");
			// The constructor only calls the no-argument constructor of CompiledFilterIterator.
			com.weldelia.bytecode.util.Generator gen = new com.weldelia.bytecode.util.Generator(ACC_PUBLIC, constructorMethod, null, cv);
			gen.loadThis();
			gen.invokeConstructor(org.objectweb.asm.Type.getType(typeof(com.weldelia.bytecode.iter.CompiledFilterIterator)), constructorMethod);
			gen.returnValue();
			gen.endMethod();
			//
			// matches() method
			org.objectweb.asm.Type[] blank = new org.objectweb.asm.Type[]{org.objectweb.asm.Type.getType(typeof(net.sf.saxon.trans.XPathException))};
			constructorMethod = org.objectweb.asm.commons.Method.getMethod("boolean matches()");
			gen = new com.weldelia.bytecode.util.Generator(ACC_PUBLIC, constructorMethod, blank, cv);
			// This XPathContext local slot is handed to pushNewMethodInfo when the method info for
			// matches() is registered.
			int dummyItem1 = gen.newLocal(typeof(net.sf.saxon.expr.XPathContext));
			compiler.pushNewMethodInfo(gen, false, dummyItem1);
			// Actual body of code
			com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, gen, seq);
			// Leaves this.filterContext on the operand stack for initNewMethod, which is called
			// immediately afterwards.
			gen.loadThis();
			gen.getField(org.objectweb.asm.Type.getType(typeof(com.weldelia.bytecode.iter.CompiledFilterIterator)), "filterContext", org.objectweb.asm.Type.getType(typeof(net.sf.saxon.expr.XPathContext)));
			compiler.initNewMethod(gen, false);
			net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.ItemType testKnownType = seq.getItemType(th);
			// Three cases: a single value statically known to be boolean, such as [@x = 1], is
			// compiled straight to a boolean; a predicate of at most one item goes to
			// compileSingletonPredicate; anything that may yield several items goes to
			// compileGeneralPredicate. The last two both end by loading their boolean result for
			// returnValue.
			if (seq.getCardinality() == EXACTLY_ONE && th.isSubType(testKnownType, net.sf.saxon.type.BuiltInAtomicType.BOOLEAN))
			{
				compiler.compileToBoolean(seq);
			}
			else if (!net.sf.saxon.value.Cardinality.allowsMany(seq.getCardinality()))
			{
				compileSingletonPredicate(compiler, seq);
			}
			else
			{
				compileGeneralPredicate(compiler, seq);
			}
			gen.showMessage(compiler, "FilterExpression-itr-test1");
			gen.returnValue();
			// A failure in endMethod is only reported on standard error, so the method still goes
			// on to visitEnd, verify and makeClass.
			try
			{
				gen.endMethod();
			}
			catch (java.lang.Exception)
			{
				java.lang.System.err.println("**** endMethod failed");
			}
			compiler.popCurrentMethodInfo();
			printWriter.flush();
			((org.objectweb.asm.ClassVisitor) cv).visitEnd();
			// verify checks the finished class bytes, labelling any report with the predicate's
			// line number.
			com.weldelia.bytecode.ExpressionCompiler.verify(classWriter, "Filter expression at line " + seq.getLineNumber(), compiler.isDebugByteCode());
			return compiler.makeClass(classWriter, className);
		}
		
		//
		// Compiles a predicate that yields at most one item, leaving its
		// effective boolean value on the stack.
		[IKVM.Attributes.ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		private void  compileSingletonPredicate(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression seq)
		{
			// The checks run in a fixed order, boolean, numeric, string, node, each jumping to
			// matchedLabel when it decides. Only an item that none of them recognises falls
			// through to errorLabel, where a FORG0006 XPathException is thrown. resultVar starts
			// false, so an empty value or a NaN number leaves false.
			var gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.ItemType testKnownType = seq.getItemType(th);
			//
			// Set the labels
			com.weldelia.bytecode.util.LabelInfo matchedLabel = methodInfo.newLabel("end");
			com.weldelia.bytecode.util.LabelInfo errorLabel = methodInfo.newLabel("error");
			//
			// Compile the predicate
			com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileSingletonPredicate(" + seq.ToString() + ")");
			// compileToItem leaves the item on the stack; resultVar is initialised underneath it,
			// and only then is the item stored in itemVar.
			compiler.compileToItem(seq);
			var resultVar = ((org.objectweb.asm.commons.LocalVariablesSorter) gen).newLocal(org.objectweb.asm.Type.BOOLEAN_TYPE);
			gen.push(false);
			gen.storeLocal(resultVar);
			int itemVar = methodInfo.allocateLocal(typeof(net.sf.saxon.om.Item));
			gen.storeLocal(itemVar);
			// Emitted only when the cardinality allows an empty result; a null item jumps to the
			// end with resultVar still false, since an empty predicate is false.
			if (net.sf.saxon.value.Cardinality.allowsZero(seq.getCardinality()))
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileSingletonPredicate(): test if empty");
				org.objectweb.asm.Label notEmptySeqLabel = new org.objectweb.asm.Label();
				gen.loadLocal(itemVar);
				gen.ifNonNull(notEmptySeqLabel);
				gen.goTo(matchedLabel);
				gen.mark(notEmptySeqLabel);
			}
			compileBooleanCheck(compiler, gen, th, testKnownType, matchedLabel, resultVar, itemVar);
			// Both label arguments are matchedLabel here because a single-item predicate needs no
			// test for further items.
			compileNumericCheck(compiler, gen, th, testKnownType, matchedLabel, matchedLabel, resultVar, itemVar);
			compileStringCheck(compiler, gen, th, testKnownType, matchedLabel, resultVar, itemVar);
			// A possible node that turns out not to be a node goes to errorLabel rather than
			// falling through.
			compileNodeCheck(compiler, gen, th, testKnownType, matchedLabel, errorLabel, resultVar, itemVar);
			methodInfo.placeLabel(errorLabel);
			// The exception object is built once at compile time and stored as a static, so the
			// generated code throws that preallocated instance, carrying seq as its locator.
			net.sf.saxon.trans.XPathException tError = new net.sf.saxon.trans.XPathException("Effective boolean value is not defined", "FORG0006");
			tError.setLocator((javax.xml.transform.SourceLocator) seq);
			com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, tError);
			gen.throwException();
			com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileSingletonPredicate(): return");
			methodInfo.placeLabel(matchedLabel);
			gen.loadLocal(resultVar);
		}
		
		//
		// Compiles a predicate whose value may contain more than one item,
		// for instance [(1, position(), '123', //root/something)].
		//
		[IKVM.Attributes.ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		private void  compileGeneralPredicate(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression seq)
		{
			// Reads the first item from the predicate's iterator and classifies it. A boolean,
			// number or string first item is accepted only when no second item follows: those
			// checks jump to checkForMoreItems, which calls next() again and throws FORG0006
			// unless it returns null. A node first item jumps straight to matchedLabel, because a
			// sequence starting with a node is true whatever follows. For (true(), 1) the boolean
			// check stores true, next() yields 1, and the error is thrown.
			var gen = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.ItemType testKnownType = seq.getItemType(th);
			//
			// Labels
			com.weldelia.bytecode.util.LabelInfo matchedLabel = methodInfo.newLabel("end");
			com.weldelia.bytecode.util.LabelInfo checkForMoreItems = methodInfo.newLabel("checkNoMoreItems");
			// Both a non-node item reaching the node check and a second item after an atomic first
			// item end at the FORG0006 throw placed here.
			com.weldelia.bytecode.util.LabelInfo nodeTestNotMatchedLabel = methodInfo.newLabel("error");
			//
			// Compile the predicate
			//
			com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileGeneralPredicate(" + seq.ToString() + ")");
			compiler.compileToIterator(seq);
			int iter = methodInfo.allocateLocal(typeof(net.sf.saxon.om.SequenceIterator));
			gen.storeLocal(iter);
			var resultVar = ((org.objectweb.asm.commons.LocalVariablesSorter) gen).newLocal(org.objectweb.asm.Type.BOOLEAN_TYPE);
			gen.push(false);
			gen.storeLocal(resultVar);
			gen.loadLocal(iter);
			gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next");
			int model = methodInfo.allocateLocal(typeof(net.sf.saxon.om.Item));
			gen.storeLocal(model);
			if (net.sf.saxon.value.Cardinality.allowsZero(seq.getCardinality()))
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileGeneralPredicate(): test if empty");
				// If the result of the expression is empty ,then skip the tests as the result will be false
				com.weldelia.bytecode.util.LabelInfo notEmptySeqLabel = methodInfo.newLabel("notEmptySequence");
				gen.loadLocal(model);
				gen.ifNonNull(notEmptySeqLabel.label());
				gen.goTo(matchedLabel);
				methodInfo.placeLabel(notEmptySeqLabel);
			}
			compileBooleanCheck(compiler, gen, th, testKnownType, checkForMoreItems, resultVar, model);
			// The numeric check jumps only to its mustMatchLabel argument, here checkForMoreItems,
			// so a numeric first item is also rejected when more items follow.
			compileNumericCheck(compiler, gen, th, testKnownType, matchedLabel, checkForMoreItems, resultVar, model);
			compileStringCheck(compiler, gen, th, testKnownType, checkForMoreItems, resultVar, model);
			// The node check receives matchedLabel, so no further items are read after a node.
			compileNodeCheck(compiler, gen, th, testKnownType, matchedLabel, nodeTestNotMatchedLabel, resultVar, model);
			methodInfo.placeLabel(checkForMoreItems);
			com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileGeneralPredicate(): check no more items");
			gen.loadLocal(iter); //Load the sequence
			gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next");
			// A null second item means the atomic first item stood alone, so the result stands.
			gen.ifNull(matchedLabel.label());
			methodInfo.placeLabel(nodeTestNotMatchedLabel);
			com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Effective boolean value is not defined", "FORG0006", (javax.xml.transform.SourceLocator) seq, false);
			methodInfo.placeLabel(matchedLabel);
			// Load the return result, release locals
			gen.loadLocal(resultVar);
			// Both locals are released only after their last use in the emitted code.
			methodInfo.releaseLocal(model);
			methodInfo.releaseLocal(iter);
		}
		
		/// <summary>
		/// Emits a boolean test of itemVar: the item's boolean value goes into resultVar and
		/// control jumps to matchedLabel. When the static type only may be boolean, a run-time
		/// instanceof check sends other items to an ASM label marked just after this block, where
		/// the next check begins. Nothing is emitted when the type is disjoint from boolean.
		/// </summary>
		private void  compileBooleanCheck(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator gen, net.sf.saxon.type.TypeHierarchy th, net.sf.saxon.type.ItemType testKnownType, com.weldelia.bytecode.util.LabelInfo matchedLabel, int resultVar, int itemVar)
		{
			int rel = th.relationship(testKnownType, net.sf.saxon.type.BuiltInAtomicType.BOOLEAN);
			if (rel != DISJOINT)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test boolean value");
				org.objectweb.asm.Label notBoolean = null;
				switch (rel)
				{
					
					case SAME_TYPE: 
					case SUBSUMED_BY: 
						break;
					
					default: 
						notBoolean = new org.objectweb.asm.Label();
						gen.loadLocal(itemVar);
						gen.instanceOf(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.value.BooleanValue)));
						gen.ifZCmp(IFEQ, notBoolean);
						break;
					
				}
				gen.loadLocal(itemVar);
				gen.checkClass(typeof(net.sf.saxon.value.BooleanValue));
				gen.invokeInstanceMethod(typeof(net.sf.saxon.value.BooleanValue), "getBooleanValue");
				gen.storeLocal(resultVar);
				gen.goTo(matchedLabel);
				if (notBoolean != null)
				{
					gen.mark(notBoolean);
				}
			}
		}
		
		/// <summary>
		/// Emits the numeric test of a predicate item: a number is true only when it equals the
		/// current context position. A NaN value jumps to mustMatchLabel with resultVar untouched,
		/// so it stays false. Otherwise NumericValue.compareTo(long) compares the item with the
		/// position, and a zero result sets resultVar true; either way control then goes to
		/// mustMatchLabel. For a predicate value of 2, position 2 gives compareTo 0 and true, while
		/// position 3 gives false.
		/// </summary>
		private void  compileNumericCheck(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator gen, net.sf.saxon.type.TypeHierarchy th, net.sf.saxon.type.ItemType testKnownType, com.weldelia.bytecode.util.LabelInfo matchedLabel, com.weldelia.bytecode.util.LabelInfo mustMatchLabel, int resultVar, int itemVar)
		{
			int numberRel = th.relationship(testKnownType, net.sf.saxon.type.BuiltInAtomicType.NUMERIC);
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			com.weldelia.bytecode.util.LabelInfo isZeroLab = methodInfo.newLabel("isZeroLab");
			if (numberRel != DISJOINT)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test numeric value");
				com.weldelia.bytecode.util.LabelInfo notNumeric = null;
				switch (numberRel)
				{
					
					case SAME_TYPE: 
					case SUBSUMED_BY: 
						break;
					
					default: 
						notNumeric = methodInfo.newLabel("notNumeric");
						gen.loadLocal(itemVar);
						gen.instanceOf(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.value.NumericValue)));
						gen.ifFalse(notNumeric);
						break;
					
				}
				// The NaN test is emitted only when the static type may be double or float, since
				// the other numeric types cannot hold NaN.
				if (th.relationship(testKnownType, net.sf.saxon.type.BuiltInAtomicType.DOUBLE) != DISJOINT || th.relationship(testKnownType, net.sf.saxon.type.BuiltInAtomicType.FLOAT) != DISJOINT)
				{
					com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test for NaN");
					gen.loadLocal(itemVar);
					gen.checkClass(typeof(net.sf.saxon.value.AtomicValue));
					gen.invokeInstanceMethod(typeof(net.sf.saxon.value.AtomicValue), "isNaN");
					var notNaNLabel = new org.objectweb.asm.Label();
					// isNaN false, pushed as zero, skips ahead to the position comparison; true
					// falls into the jump.
					gen.ifZCmp(IFEQ, notNaNLabel);
					gen.goTo(mustMatchLabel);
					gen.mark(notNaNLabel);
				}
				gen.loadLocal(itemVar);
				gen.checkClass(typeof(net.sf.saxon.value.NumericValue));
				// The position comes from the current iterator of the context loaded by
				// generateGetContext, and is widened from int to long to match the compareTo
				// overload.
				compiler.generateGetContext();
				gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "getCurrentIterator");
				gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "position");
				gen.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
				gen.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "compareTo", new java.lang.Class[]{java.lang.Long.TYPE});
				// compareTo returns 0 on equality, and IFEQ takes that branch to the code that
				// stores true.
				gen.ifZCmp(IFEQ, isZeroLab.label());
				gen.push(false);
				gen.storeLocal(resultVar);
				gen.goTo(mustMatchLabel);
				methodInfo.placeLabel(isZeroLab);
				gen.push(true);
				gen.storeLocal(resultVar);
				gen.goTo(mustMatchLabel);
				if (notNumeric != null)
				{
					methodInfo.placeLabel(notNumeric);
				}
			}
		}
		
		/// <summary>
		/// Emits the string test: resultVar becomes the negation of isZeroLength, so a non-empty
		/// string is true, then control jumps to matchedLabel. When the type only may be a string,
		/// a non-string continues at the ASM label marked after the block.
		/// </summary>
		private void  compileStringCheck(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator gen, net.sf.saxon.type.TypeHierarchy th, net.sf.saxon.type.ItemType testKnownType, com.weldelia.bytecode.util.LabelInfo matchedLabel, int resultVar, int itemVar)
		{
			int rel = th.relationship(testKnownType, net.sf.saxon.type.BuiltInAtomicType.STRING);
			if (rel != DISJOINT)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate: test string value");
				org.objectweb.asm.Label notString = null;
				switch (rel)
				{
					
					case SAME_TYPE: 
					case SUBSUMED_BY: 
						break;
					
					default: 
						notString = new org.objectweb.asm.Label();
						gen.loadLocal(itemVar);
						gen.instanceOf(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.value.StringValue)));
						gen.ifZCmp(IFEQ, notString);
						break;
					
				}
				gen.loadLocal(itemVar);
				gen.checkClass(typeof(net.sf.saxon.value.StringValue));
				gen.invokeInstanceMethod(typeof(net.sf.saxon.value.StringValue), "isZeroLength");
				gen.not();
				gen.storeLocal(resultVar);
				gen.goTo(matchedLabel);
				if (notString != null)
				{
					gen.mark(notString);
				}
			}
		}
		
		/// <summary>
		/// Emits the node test, which every caller runs last. A certain node sets resultVar true
		/// and jumps to matchedLabel without examining the item. A possible node is tested with
		/// instanceof NodeInfo, and a non-node jumps to nodeTestNotMatchedLabel, which the callers
		/// place on their FORG0006 path. A type disjoint from node emits nothing, so control falls
		/// into the caller's following code.
		/// </summary>
		private void  compileNodeCheck(com.weldelia.bytecode.util.CompilerService compiler, com.weldelia.bytecode.util.Generator gen, net.sf.saxon.type.TypeHierarchy th, net.sf.saxon.type.ItemType testKnownType, com.weldelia.bytecode.util.LabelInfo matchedLabel, com.weldelia.bytecode.util.LabelInfo nodeTestNotMatchedLabel, int resultVar, int itemVar)
		{
			int rel = th.relationship(testKnownType, net.sf.saxon.pattern.AnyNodeTest.getInstance());
			if (rel == SAME_TYPE || rel == SUBSUMED_BY)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): node exists");
				gen.push(true);
				gen.storeLocal(resultVar);
				gen.goTo(matchedLabel);
			}
			else if (rel != DISJOINT)
			{
				com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test node existence");
				gen.loadLocal(itemVar);
				gen.ifNotInstance(typeof(net.sf.saxon.om.NodeInfo), nodeTestNotMatchedLabel);
				gen.push(true);
				gen.storeLocal(resultVar);
				gen.goTo(matchedLabel);
			}
		}
		
		/// <summary>
		/// Nothing to initialise; all the work happens in compileToIterator.
		/// </summary>
		public FilterExpressionCompiler()
		{
		}
		
		/// <summary>
		/// Emits code that leaves an iterator over the filtered sequence on the stack. filter holds
		/// the controlling expression, which is the sequence being filtered, and select holds the
		/// controlled expression, which is the predicate; filter is compiled to an iterator and
		/// select decides which items survive. Most paths finish by jumping to endFilterExpLab.
		/// Those that give up jump to emptyIteratorLab, placed just before it, which pushes an
		/// EmptyIterator, while a direct jump to endFilterExpLab skips that push.
		/// </summary>
		[IKVM.Attributes.ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		public override void  compileToIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			//
			// Compiles the expression as by FilterExpression.  This code uses the methodInfo 'labels'
			// in order to correctly jump to the end.
			//
			var fep = (net.sf.saxon.expr.FilterExpression) expression;
			net.sf.saxon.expr.Expression filter = fep.getControllingExpression();
			net.sf.saxon.expr.Expression select = fep.getControlledExpression();
			com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			// Record the final labels
			com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler-Itr");
			methodInfo.newLabel("phaseTwoLab");
			com.weldelia.bytecode.util.LabelInfo endFilterExpLab = methodInfo.newLabel("endFilterExp");
			com.weldelia.bytecode.util.LabelInfo notNullLab = methodInfo.newLabel("notNullLab");
			com.weldelia.bytecode.util.LabelInfo emptyIteratorLab = methodInfo.newLabel("emptyIterLab"); // If the result is null then return an EmptyIterator
			//
			// Allocate the variables which are required
			//
			int itemVar = gen.newLocal(typeof(net.sf.saxon.om.Item));
			int iterVar = gen.newLocal(typeof(net.sf.saxon.om.SequenceIterator));
			int count = gen.newLocal(java.lang.Integer.TYPE);
			gen.newLocal(java.lang.Boolean.TYPE);
			com.weldelia.bytecode.util.LabelInfo notNumericLab = null;
			bool iteratorUsed = false;
			int deps = select.getDependencies();
			//
			// The predicate does not depend on the focus, so it is evaluated only once.
			//
			if ((deps & DEPENDS_ON_FOCUS) == 0)
			{
				// A literal predicate is decided at compile time: a single numeric literal selects
				// one position, and any other literal becomes true or false through its effective
				// boolean value.
				if (select is net.sf.saxon.expr.Literal)
				{
					net.sf.saxon.om.GroundedValue val = ((net.sf.saxon.expr.Literal) select).getValue();
					if (val.getLength() == 1 && val is net.sf.saxon.value.NumericValue)
					{
						// numeric
						int i;
						try
						{
							// The literal's string form must parse as an int; a value such as 2.5
							// throws NumberFormatException, which produces an empty iterator
							// because no position equals it.
							i = java.lang.Integer.parseInt(val.getStringValue());
						}
						catch (java.lang.NumberFormatException)
						{
							gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
							return ;
						}
						catch (net.sf.saxon.trans.XPathException)
						{
							gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
							return ;
						}
						// Positions start at 1, so 0 or a negative literal can match nothing;
						// Int32.MaxValue is rejected as well.
						if (i <= 0 || i >= System.Int32.MaxValue)
						{
							gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
							return ;
						}
						else
						{
							gen.push(i);
							// count keeps the one-based position, and the code below subtracts 1
							// before each itemAt call, so [3] reads index 2.
							gen.storeLocal(count);
							// Direct call on the filter to evaluate the match by arriving at the sequence and
							// then evaluating the filter to find the item, rather than going
							// through every item in the sequence.
							//
							if (filter is net.sf.saxon.expr.Literal)
							{
								// A literal base sequence with a literal numeric predicate is
								// refused with CannotCompileException, which the method declares
								// to its callers.
								throw new com.weldelia.bytecode.util.CannotCompileException();
							}
							else if (filter is net.sf.saxon.expr.VariableReference)
							{
								// Fetch the item from the VariableReference if it is a MemoClosure
								com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, filter);
								// The VariableReference object is stored as a static and reloaded
								// here; evaluateVariable then yields its value in the run-time
								// context.
								gen.checkClass(typeof(net.sf.saxon.expr.VariableReference));
								compiler.generateGetContext();
								gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.VariableReference), "evaluateVariable", new java.lang.Class[]{typeof(net.sf.saxon.expr.XPathContext)});
								// dup keeps a second reference to the value, so one copy remains
								// after the MemoClosure instanceof test below.
								gen.dup();
								// If the object is a MemoClosure then attempt to extract just
								// that item from the object.
								//
								com.weldelia.bytecode.util.LabelInfo notMemoLab1 = methodInfo.newLabel("notMemoLab1");
								gen.ifNotInstance(typeof(net.sf.saxon.value.MemoClosure), notMemoLab1);
								// MemoClosure at this point
								gen.checkClass(typeof(net.sf.saxon.value.MemoClosure));
								gen.invokeInstanceMethod(typeof(net.sf.saxon.value.MemoClosure), "iterate");
								gen.loadLocal(count);
								gen.push(1);
								gen.math(ISUB, org.objectweb.asm.Type.INT_TYPE);
								// Start from 0 based
								gen.invokeInstanceMethod(typeof(net.sf.saxon.value.MemoClosure.ProgressiveIterator), "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
								gen.goTo(endFilterExpLab);
								methodInfo.placeLabel(notMemoLab1);
								// Not a MemoClosure, use iterate to select.
								com.weldelia.bytecode.util.LabelInfo nullItem2_FilterExpr = methodInfo.newLabel("nullItem2_FilterExpr");
								gen.invokeStaticMethod(typeof(net.sf.saxon.om.SequenceTool), "toGroundedValue", new java.lang.Class[]{typeof(net.sf.saxon.om.Sequence)});
								gen.loadLocal(count);
								gen.push(1);
								gen.math(ISUB, org.objectweb.asm.Type.INT_TYPE);
								gen.invokeInstanceMethod(typeof(net.sf.saxon.om.GroundedValue), "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
								gen.ifNull(nullItem2_FilterExpr.label());
								gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.SingletonIterator), "makeIterator", new java.lang.Class[]{typeof(net.sf.saxon.om.Item)});
								gen.goTo(endFilterExpLab);
								methodInfo.placeLabel(nullItem2_FilterExpr);
								gen.pop();
								gen.goTo(emptyIteratorLab);
							}
							else
							{
								//  None of these types, default back to iterate
								compiler.compileToIterator(filter);
								gen.dup();
								com.weldelia.bytecode.util.LabelInfo notGroundLab = methodInfo.newLabel("notGroundLab");
								gen.ifNotInstance(typeof(net.sf.saxon.tree.iter.GroundedIterator), notGroundLab);
								// instanceof
								gen.checkClass(typeof(net.sf.saxon.tree.iter.GroundedIterator));
								// A grounded iterator can materialize its whole value, allowing
								// direct index access instead of stepping through the items.
								gen.invokeInstanceMethod(typeof(net.sf.saxon.tree.iter.GroundedIterator), "materialize");
								gen.loadLocal(count);
								gen.push(1);
								// Start from 0 based
								gen.math(ISUB, org.objectweb.asm.Type.INT_TYPE);
								gen.invokeInstanceMethod(typeof(net.sf.saxon.om.GroundedValue), "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
								gen.dup();
								com.weldelia.bytecode.util.LabelInfo null2_FilerExpr = methodInfo.newLabel("gitemNullCheck_FilerExpr");
								// itemAt returns null past the end, which leads to an empty
								// iterator; otherwise the item's own iterate() gives a one-item
								// iterator.
								gen.ifNull(null2_FilerExpr.label());
								// Piece the item into an iterator and bale out to the
								// EmptyIterator if null
								gen.invokeInstanceMethod(typeof(net.sf.saxon.om.Item), "iterate");
								gen.goTo(endFilterExpLab);
								methodInfo.placeLabel(null2_FilerExpr);
								gen.pop();
								gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
								gen.goTo(endFilterExpLab);
								methodInfo.placeLabel(notGroundLab);
								// With count loaded twice, make receives the base iterator and
								// count as both the first and last position, so [3] becomes
								// make(iter, 3, 3), a subsequence holding at most the third item.
								gen.loadLocal(count);
								// LVS model
								gen.dup();
								gen.invokeStaticMethod(typeof(net.sf.saxon.expr.SubsequenceIterator), "make", new java.lang.Class[]{typeof(net.sf.saxon.om.SequenceIterator), java.lang.Integer.TYPE, java.lang.Integer.TYPE});
								// This branch places endFilterExpLab itself and returns, so the
								// shared tail at the end of the method is not emitted for it.
								methodInfo.placeLabel(endFilterExpLab);
								return ;
							}
						}
					}
					else
					{
						// Booleans
						try
						{
							// A non-numeric literal, such as true() or 'x', keeps the whole base
							// sequence when its effective boolean value is true and gives an empty
							// iterator otherwise; a literal whose effective boolean value raises
							// XPathException also gives an empty iterator.
							if (val.effectiveBooleanValue())
							{
								compiler.compileToIterator(filter);
							}
							else
							{
								gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
							}
						}
						catch (net.sf.saxon.trans.XPathException)
						{
							gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
						}
						// Returns before the shared tail, so neither emptyIteratorLab nor
						// endFilterExpLab is placed on this path.
						return ;
					}
				}
				else
				{
					com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler-Itr2");
					//
					// The predicate is not a literal: evaluate it once and test its first item.
					// Try to avoid reading two items from the sequence (one for the test, one
					// for the return).
					if (!net.sf.saxon.value.Cardinality.allowsMany(select.getCardinality()))
					{
						// For at most one item, compileToItem avoids creating an iterator; a
						// possibly-empty result is tested for null, and null gives an empty
						// iterator, since an empty predicate is false.
						compiler.compileToItem(select);
						if (!net.sf.saxon.value.Cardinality.allowsZero(select.getCardinality()))
						{
							gen.storeLocal(itemVar);
						}
						else
						{
							gen.dup();
							gen.storeLocal(itemVar);
							gen.ifNonNull(notNullLab.label());
							gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
							gen.goTo(endFilterExpLab);
							iteratorUsed = false;
						}
					}
					else
					{
						// Otherwise the iterator is kept in iterVar so later checks can ask
						// whether a second item exists, and its first item goes to itemVar; an
						// empty sequence again gives an empty iterator.
						compiler.compileToIterator(select);
						gen.dup();
						gen.storeLocal(iterVar);
						iteratorUsed = true;
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next");
						gen.dup();
						gen.storeLocal(itemVar);
						gen.ifNonNull(notNullLab.label());
						gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
						gen.goTo(endFilterExpLab);
					}
					methodInfo.placeLabel(notNullLab);
				}
				// Add a check on the filter expression for the item type
				net.sf.saxon.type.TypeHierarchy typeHier = fep.getExecutable().getConfiguration().getTypeHierarchy();
				// Numeric handling is emitted when the predicate's type may be numeric: a number
				// selects the item at that position, while a non-numeric item goes on to
				// notNumericLab for the effective-boolean checks.
				int integerCheck = th.relationship(select.getItemType(typeHier), net.sf.saxon.type.BuiltInAtomicType.NUMERIC);
				if (integerCheck != DISJOINT)
				{
					switch (integerCheck)
					{
						
						case SAME_TYPE: 
						case SUBSUMED_BY: 
							break;
						
						default: 
							notNumericLab = methodInfo.newLabel("notNumericLab");
							gen.loadLocal(itemVar);
							gen.ifNotInstance(typeof(net.sf.saxon.value.NumericValue), notNumericLab);
							break;
						
					}
					// A numeric first item followed by a second item has no effective boolean
					// value, so ebvError is called; a null second item continues at singleSeqLab.
					if (net.sf.saxon.value.Cardinality.allowsMany(select.getCardinality()))
					{
						// A numeric predicate must be a single item
						com.weldelia.bytecode.util.LabelInfo itemLabel = methodInfo.newLabel("singleSeqLab");
						gen.loadLocal(iterVar);
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next");
						gen.ifNull(itemLabel.label());
						gen.push("sequence of two or more items starting with a numeric value");
						gen.invokeStaticMethod(typeof(net.sf.saxon.expr.parser.ExpressionTool), "ebvError", new java.lang.Class[]{typeof(string)});
						gen.pushNull();
						gen.goTo(endFilterExpLab);
						methodInfo.placeLabel(itemLabel);
					}
					int integerCheck2 = th.relationship(select.getItemType(typeHier), net.sf.saxon.type.BuiltInAtomicType.INTEGER);
					// When the type is not known to be an integer, a number with a fractional
					// part, such as 2.5, cannot equal any position and leads to the empty
					// iterator, while 3.0 passes.
					if (integerCheck2 != SAME_TYPE && integerCheck2 != SUBSUMED_BY)
					{
						// Item is not an Integer type, don't bother with the position because it can't match
						gen.loadLocal(itemVar);
						gen.checkClass(typeof(net.sf.saxon.value.NumericValue));
						gen.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "isWholeNumber");
						gen.ifFalse(emptyIteratorLab);
					}
					gen.loadLocal(itemVar);
					gen.checkClass(typeof(net.sf.saxon.value.NumericValue));
					// longValue followed by L2I gives the int position, so 3.0 becomes count 3.
					gen.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "longValue");
					gen.visitInsn(L2I);
					gen.storeLocal(count);
					gen.loadLocal(count);
					gen.push(System.Int32.MaxValue);
					com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler-Itr - next called2");
					// IFGE on the int comparison sends counts not below Int32.MaxValue to the
					// empty iterator, and the IFLE test after it does the same for counts of zero
					// or below.
					gen.ifICmp(IFGE, emptyIteratorLab.label());
					gen.loadLocal(count);
					gen.ifZCmp(IFLE, emptyIteratorLab.label());
					// Direct call on the filter to evaluate the match by arriving at the sequence and
					// then evaluating the filter to find the item, rather than going
					// through every item in the sequence.
					if (filter is net.sf.saxon.expr.VariableReference)
					{
						// For a variable base, the value is fetched in the run-time context; a
						// MemoClosure is indexed through SequenceTool.itemAt, and anything else is
						// grounded first. In both cases index count - 1 is read, a null item gives
						// an empty iterator, and any other item gives its one-item iterate().
						com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler-Itr - next called3");
						// Fetch the item from the VariableReference if it is a MemoClosure
						com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, filter);
						gen.checkClass(typeof(net.sf.saxon.expr.VariableReference));
						compiler.generateGetContext();
						gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.VariableReference), "evaluateVariable", new java.lang.Class[]{typeof(net.sf.saxon.expr.XPathContext)});
						gen.dup();
						// If the object is a MemoClosure then attempt to extract just
						// that item from the object.
						//
						com.weldelia.bytecode.util.LabelInfo notMemoLab = methodInfo.newLabel("notMemoLab");
						gen.ifNotInstance(typeof(net.sf.saxon.value.MemoClosure), notMemoLab);
						gen.checkClass(typeof(net.sf.saxon.value.MemoClosure));
						gen.loadLocal(count);
						gen.push(1);
						gen.math(ISUB, org.objectweb.asm.Type.INT_TYPE);
						// Start from 0 based
						gen.invokeStaticMethod(typeof(net.sf.saxon.om.SequenceTool), "itemAt", new java.lang.Class[]{typeof(net.sf.saxon.om.Sequence), java.lang.Integer.TYPE});
						gen.dup();
						com.weldelia.bytecode.util.LabelInfo itemNullLabel = methodInfo.newLabel("itemNullCheck_FilerExpr");
						gen.ifNull(itemNullLabel.label());
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.Item), "iterate");
						gen.goTo(endFilterExpLab);
						methodInfo.placeLabel(itemNullLabel);
						gen.pop();
						gen.goTo(emptyIteratorLab);
						methodInfo.placeLabel(notMemoLab);
						// Not a MemoClosure, use iterate to select.
						gen.invokeStaticMethod(typeof(net.sf.saxon.om.SequenceTool), "toGroundedValue", new java.lang.Class[]{typeof(net.sf.saxon.om.Sequence)});
						gen.loadLocal(count);
						gen.push(1);
						gen.math(ISUB, org.objectweb.asm.Type.INT_TYPE);
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.GroundedValue), "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
						gen.dup();
						com.weldelia.bytecode.util.LabelInfo itemNullLabel2 = methodInfo.newLabel("itemIsNull");
						gen.ifNull(itemNullLabel2.label());
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.Item), "iterate");
						gen.goTo(endFilterExpLab);
						methodInfo.placeLabel(itemNullLabel2);
						gen.pop();
						gen.goTo(emptyIteratorLab);
					}
					else if (filter is net.sf.saxon.expr.Literal)
					{
						com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler-Itr - next called4");
						// A literal base is already a grounded value, so it is stored as a static
						// and indexed directly; [2] over ('a', 'b', 'c') reads index 1, which is
						// 'b'.
						net.sf.saxon.om.GroundedValue ll = ((net.sf.saxon.expr.Literal) filter).getValue();
						com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, ll);
						gen.loadLocal(count);
						gen.push(1); //Start at index of 0
						gen.math(ISUB, org.objectweb.asm.Type.INT_TYPE);
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.GroundedValue), "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
						gen.dup();
						com.weldelia.bytecode.util.LabelInfo itemNullLabel2 = methodInfo.newLabel("itemNullCheck2_FilerExpr");
						gen.ifNull(itemNullLabel2.label());
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.Item), "iterate");
						gen.goTo(endFilterExpLab);
						methodInfo.placeLabel(itemNullLabel2);
						gen.pop();
						gen.goTo(emptyIteratorLab);
					}
					else
					{
						// No grounded or memoclosure binding, need to try and defer to generic iterate with potential iterate and first call.
						// None of these types, default back to iterate
						compiler.compileToIterator(filter);
						gen.dup();
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "getProperties");
						gen.push(GROUNDED);
						gen.math(IAND, org.objectweb.asm.Type.INT_TYPE);
						com.weldelia.bytecode.util.LabelInfo notGrounded = methodInfo.newLabel("notGrounded");
						// IFEQ jumps when the masked property bit is 0, that is, when the iterator
						// is not grounded.
						gen.ifZCmp(IFEQ, notGrounded.label());
						// Grounded iterator
						gen.checkClass(typeof(net.sf.saxon.tree.iter.GroundedIterator));
						gen.invokeInstanceMethod(typeof(net.sf.saxon.tree.iter.GroundedIterator), "materialize");
						gen.checkClass(typeof(net.sf.saxon.om.GroundedValue));
						gen.loadLocal(count);
						gen.push(1);
						gen.math(ISUB, org.objectweb.asm.Type.INT_TYPE);
						// Start from 0 based
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.GroundedValue), "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
						gen.dup();
						com.weldelia.bytecode.util.LabelInfo null3_FilerExpr = methodInfo.newLabel("itemNullCheck3_FilerExpr");
						gen.ifNull(null3_FilerExpr.label());
						// Pipe the item into an iterator and bale out to the
						// EmptyIterator if null
						gen.invokeInstanceMethod(typeof(net.sf.saxon.om.Item), "iterate");
						gen.goTo(endFilterExpLab);
						methodInfo.placeLabel(null3_FilerExpr);
						gen.pop();
						gen.goTo(emptyIteratorLab);
						gen.goTo(endFilterExpLab);
						methodInfo.placeLabel(notGrounded);
						// nothing bound, default back to iterate
						gen.loadLocal(count);
						// LVS model
						gen.dup();
						gen.invokeStaticMethod(typeof(net.sf.saxon.expr.SubsequenceIterator), "make", new java.lang.Class[]{typeof(net.sf.saxon.om.SequenceIterator), java.lang.Integer.TYPE, java.lang.Integer.TYPE});
						gen.goTo(endFilterExpLab);
					}
				}
				if (notNumericLab != null)
				{
					// Non-numeric predicate items resume here and are reduced to an effective
					// boolean value in ids.
					methodInfo.placeLabel(notNumericLab);
				}
				// ids starts false; the node, boolean and string checks set it and jump to
				// endOfChecksLab.
				int ids = ((org.objectweb.asm.commons.LocalVariablesSorter) gen).newLocal(org.objectweb.asm.Type.BOOLEAN_TYPE);
				gen.push(false);
				gen.storeLocal(ids);
				com.weldelia.bytecode.util.LabelInfo endOfChecksLab = methodInfo.newLabel("endofChecks_FilterExpr");
				net.sf.saxon.type.ItemType valCon = select.getItemType(typeHier);
				methodInfo.newLabel("boolCheck");
				// Result is a node type.
				compileNodeCheck2(compiler, gen, th, valCon, endOfChecksLab, ids, itemVar);
				// Result is a boolean.
				compileBooleanCheck2(compiler, gen, th, valCon, endOfChecksLab, net.sf.saxon.value.Cardinality.allowsMany(select.getCardinality()) && iteratorUsed, iterVar, ids, itemVar);
				// Result is a string.
				compileStringCheck2(compiler, gen, th, valCon, endOfChecksLab, net.sf.saxon.value.Cardinality.allowsMany(select.getCardinality()) && iteratorUsed, iterVar, ids, itemVar);
				// Only an item that none of the checks recognised reaches this point, for example
				// a date value, and ebvError is called for it.
				gen.push("sequence starting with an atomic value other than a boolean, number, or string");
				gen.invokeStaticMethod(typeof(net.sf.saxon.expr.parser.ExpressionTool), "ebvError", new java.lang.Class[]{typeof(string)});
				methodInfo.placeLabel(endOfChecksLab);
				gen.loadLocal(ids);
				// A false ids gives an empty iterator; a true one keeps the whole base sequence,
				// which is compiled to an iterator only now, after the predicate has been decided.
				gen.ifFalse(emptyIteratorLab);
				//
				// Last phase, compile the sequence only if the predicate is true
				compiler.compileToIterator(filter);
				gen.goTo(endFilterExpLab);
				// iterVar and ids are released after their last use in the emitted code.
				methodInfo.releaseLocal(iterVar);
				methodInfo.releaseLocal(ids);
			}
			else if (!fep.isFilterIsPositional() && !fep.isSimpleBooleanFilter())
			{
				// The predicate is evaluated per item at run time by FilterIterator.NonNumeric,
				// built from the base iterator, the predicate expression stored as a static, and
				// the context; newInstance and dup leave one reference for the constructor call
				// and one as the result.
				gen.newInstance(typeof(net.sf.saxon.expr.FilterIterator.NonNumeric));
				gen.dup();
				compiler.compileToIterator(filter);
				gen.checkClass(typeof(net.sf.saxon.om.SequenceIterator));
				com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, select);
				compiler.generateGetContext();
				gen.invokeConstructor(typeof(net.sf.saxon.expr.FilterIterator.NonNumeric), new java.lang.Class[]{typeof(net.sf.saxon.om.SequenceIterator), typeof(net.sf.saxon.expr.Expression), typeof(net.sf.saxon.expr.XPathContext)});
				//        Compiled the above sequence
				gen.goTo(endFilterExpLab);
			}
			else
			{
				//
				// Compile the class as normal and make sure that it is only compiled once per Expression
				java.lang.Class cs = compiler.getCompiledClass(select);
				// The generated matcher class is cached per predicate expression, so compiling the
				// same expression twice reuses one class.
				if (cs == null)
				{
					cs = makeFilterIteratorClass(compiler, select);
					compiler.setCompiledClass(select, cs);
				}
				//Instantiate the class
				com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, cs);
				// Class.newInstance creates the iterator through the generated no-argument
				// constructor; dup keeps one reference for setSequence and leaves the other as the
				// result.
				gen.invokeInstanceMethod(typeof(java.lang.Class), "newInstance");
				gen.checkClass(typeof(com.weldelia.bytecode.iter.CompiledFilterIterator));
				gen.dup();
				compiler.compileToIterator(filter);
				gen.checkClass(typeof(net.sf.saxon.om.SequenceIterator));
				compiler.generateGetContext();
				// setSequence receives the base iterator and the current context, consuming the
				// duplicated reference.
				gen.invokeInstanceMethod(typeof(com.weldelia.bytecode.iter.CompiledFilterIterator), "setSequence", new java.lang.Class[]{typeof(net.sf.saxon.om.SequenceIterator), typeof(net.sf.saxon.expr.XPathContext)});
				//Compiled the above sequence
				gen.goTo(endFilterExpLab);
			}
			// no more matching items in the sequence or beyond
			// tail of filter
			methodInfo.placeLabel(emptyIteratorLab);
			// Shared tail: paths that jumped to emptyIteratorLab push an empty iterator here, and
			// then all paths meet at endFilterExpLab with one iterator on the stack.
			gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "emptyIterator");
			methodInfo.placeLabel(endFilterExpLab);
		}
	}
}
