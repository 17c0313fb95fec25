/*
 * Generates bytecode that checks a lexical form against a user-defined atomic type, writing into
 * the generator and method that the CompilerService currently holds. The emitted code expects
 * argument 0 to be a CharSequence and first rewrites it by the type's whitespace action. When the
 * built-in base type is xs:string, it then checks the string itself against length, pattern,
 * enumeration and assertion facets. Otherwise it converts the string to an atomic value and tests
 * the facets against that value. A failing check leaves its facet on the stack and jumps to a
 * shared fail label that builds a validation failure, while success leaves null on the stack.
 */
using System;
using ikvm.extensions;
using ikvm.@internal;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using com.weldelia.ee.schema;
using IKVM.Attributes;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.regex;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.bytecode.simtype
{
	public partial class AtomicTypeValidatorCompiler : java.lang.Object
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void initializeClass()
		{
		}

		/// <summary>
		/// Emits code that replaces argument 0 with its whitespace-processed form: action 1 calls
		/// Whitespace.normalizeWhitespace, 2 calls collapseWhitespace and 3 calls trim. Any other
		/// value emits nothing, so the argument passes through unchanged. Because the result is
		/// stored back into argument 0, every later load of that argument in the generated method
		/// sees the processed text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 160, 149, 100, 103, 126, 105, 100, 103, 126, 105,
			100, 103, 126, 137 })]
		private void compileWhitespaceProcessing(Generator generator, int whitespaceAction
			)
		{
			if (whitespaceAction == 2)
			{
				generator.loadArg(0);
				generator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "collapseWhitespace"
					, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				generator.storeArg(0);
			}
			else
			{
				if (whitespaceAction == 3)
				{
					generator.loadArg(0);
					generator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "trim", new java.lang.Class
						[] { ClassLiteral<java.lang.CharSequence>.Value });
					generator.storeArg(0);
				}
				else
				{
					if (whitespaceAction == 1)
					{
						generator.loadArg(0);
						generator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "normalizeWhitespace"
							, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
						generator.storeArg(0);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the type for later compilation. When Java assertions are enabled for this class, a
		/// type whose isCompilable() returns false raises AssertionError here instead of failing
		/// later during code generation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 175, 104, 103, 122 })]
		public AtomicTypeValidatorCompiler(UserAtomicType type)
		{
			this.type = type;
			if (AtomicTypeValidatorCompiler.assertionsDisabled || type.isCompilable())
			{
				return;
			}
			throw new java.lang.AssertionError();
		}

		/// <summary>
		/// Requires the compiler to have a current generator and method, and emits code that leaves
		/// null on the stack for a valid input or the result of makeValidationFailure (or the
		/// converter's own ValidationFailure) otherwise. ExpressionCompiler.allocateStatic is used
		/// to load a reference to a compile-time object onto the stack, as the calls that follow it
		/// show. Facets are checked in the order getExtendedFacetList returns them, and the first
		/// failing one decides the result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[LineNumberTable(new byte[] { 159, 191, 113, 103, 135, 208, 108, 136, 99, 99,
			127, 10, 105, 101, 105, 131, 98, 99, 99, 100, 109, 103, 126, 136, 103, 109, 100
			, 104, 118, 138, 103, 126, 168, 109, 127, 13, 108, 111, 104, 104, 109, 114, 104
			, 104, 104, 113, 111, 104, 104, 109, 114, 104, 104, 104, 113, 111, 104, 104, 109
			, 114, 104, 104, 104, 113, 110, 104, 104, 126, 109, 104, 104, 104, 104, 113, 110
			, 116, 103, 104, 103, 118, 127, 7, 109, 114, 104, 104, 104, 145, 104, 103, 126
			, 103, 127, 7, 109, 104, 104, 104, 104, 173, 152, 101, 109, 102, 104, 168, 103
			, 158, 134, 140, 134, 191, 15, 136, 197, 109, 109, 137, 109, 114, 116, 104, 103
			, 126, 102, 109, 109, 107, 136, 127, 13, 142, 108, 110, 104, 103, 126, 109, 104
			, 104, 104, 136, 113, 104, 104, 103, 127, 7, 109, 104, 104, 104, 136, 130, 104
			, 104, 126, 109, 104, 104, 104, 136, 101, 109, 102, 136, 104, 107, 136, 168, 136
			, 134, 140, 134, 159, 15, 170 })]
		public virtual void compileAtomicValidator(CompilerService compiler, ConversionRules
			 rules)
		{
			BuiltInAtomicType builtInAtomicType = (BuiltInAtomicType)type.getBuiltInBaseType
				();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			// String-based types skip conversion entirely; every facet is checked against the
			// whitespace-processed CharSequence in argument 0.
			if (builtInAtomicType.getFingerprint() == StandardNames.XS_STRING)
			{
				int whitespaceAction = type.getWhitespaceAction();
				compileWhitespaceProcessing(generator, whitespaceAction);
				// A first pass only records whether pattern or length facets exist, so the shared
				// locals below are created and filled once, before any facet check uses them.
				bool hasPatternFacet = false;
				bool hasLengthFacet = false;
				java.util.Iterator iterator = type.getExtendedFacetList().iterator();
				while (iterator.hasNext())
				{
					Facet facet = (Facet)iterator.next();
					if (facet is LengthRangeFacet)
					{
						hasLengthFacet = true;
					}
					else
					{
						if (facet is PatternFacet)
						{
							hasPatternFacet = true;
						}
					}
				}
				int unicodeStringSlot = -1;
				int lengthSlot = -1;
				// Patterns match against a UnicodeString built from the argument, stored in a
				// local so several pattern facets share one conversion.
				if (hasPatternFacet)
				{
					unicodeStringSlot = generator.newLocal(ClassLiteral<UnicodeString>.Value);
					generator.loadArg(0);
					generator.invokeStaticMethod(ClassLiteral<UnicodeString>.Value, "makeUnicodeString"
						, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
					generator.storeLocal(unicodeStringSlot);
				}
				if (hasLengthFacet)
				{
					lengthSlot = generator.newLocal(java.lang.Integer.TYPE);
					// When a UnicodeString already exists, its uLength supplies the length;
					// otherwise StringValue.getStringLength computes it from the CharSequence, so
					// the string is not converted just to be measured.
					if (hasPatternFacet)
					{
						generator.loadLocal(unicodeStringSlot);
						generator.invokeInstanceMethod(ClassLiteral<UnicodeString>.Value, "uLength", new java.lang.Class
							[0]);
						generator.storeLocal(lengthSlot);
					}
					else
					{
						generator.loadArg(0);
						generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "getStringLength", 
							new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
						generator.storeLocal(lengthSlot);
					}
				}
				// All facet checks in this branch jump to this one label, each after pushing the
				// facet that failed.
				LabelInfo fail = currentMethod.newLabel("fail");
				java.util.Iterator facets = type.getExtendedFacetList().iterator();
				while (facets.hasNext())
				{
					Facet facet = (Facet)facets.next();
					// An exact length must be equal; for example length 5 with an input of length
					// 4 falls through the EQ branch, pushes the facet and jumps to fail.
					if (facet is LengthFacet)
					{
						int length = (int)((LengthFacet)facet).toLong();
						generator.loadLocal(lengthSlot);
						generator.push(length);
						LabelInfo lengthOK = currentMethod.newLabel("lengthOK");
						generator.ifICmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, lengthOK.label());
						ExpressionCompiler.allocateStatic(compiler, facet);
						generator.goTo(fail);
						currentMethod.placeLabel(lengthOK);
						continue;
					}
					else
					{
						// For a minLength of 3, an input of length 2 fails the GE test (2 >= 3 is
						// false) and reaches the fail jump; length 3 jumps to minLengthOK.
						if (facet is MinLengthFacet)
						{
							int minLength = (int)((MinLengthFacet)facet).toLong();
							generator.loadLocal(lengthSlot);
							generator.push(minLength);
							LabelInfo minLengthOK = currentMethod.newLabel("minLengthOK");
							generator.ifICmp(org.objectweb.asm.commons.GeneratorAdapter.GE, minLengthOK.label());
							ExpressionCompiler.allocateStatic(compiler, facet);
							generator.goTo(fail);
							currentMethod.placeLabel(minLengthOK);
							continue;
						}
						else
						{
							// maxLength passes when the stored length is less than or equal to the
							// limit, using LE.
							if (facet is MaxLengthFacet)
							{
								int maxLength = (int)((MaxLengthFacet)facet).toLong();
								generator.loadLocal(lengthSlot);
								generator.push(maxLength);
								LabelInfo maxLengthOK = currentMethod.newLabel("maxLengthOK");
								generator.ifICmp(org.objectweb.asm.commons.GeneratorAdapter.LE, maxLengthOK.label());
								ExpressionCompiler.allocateStatic(compiler, facet);
								generator.goTo(fail);
								currentMethod.placeLabel(maxLengthOK);
								continue;
							}
							else
							{
								// The regex object is loaded as the receiver of matches, with the
								// UnicodeString as its argument; a true result skips the failure
								// path.
								if (facet is PatternFacet)
								{
									RegularExpression regex = ((PatternFacet)facet).getRegularExpression();
									ExpressionCompiler.allocateStatic(compiler, regex);
									generator.loadLocal(unicodeStringSlot);
									generator.invokeInstanceMethod(ClassLiteral<RegularExpression>.Value, "matches"
										, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
									LabelInfo patternOK = currentMethod.newLabel("patternOK");
									generator.ifTrue(patternOK);
									ExpressionCompiler.allocateStatic(compiler, facet);
									generator.goTo(fail);
									currentMethod.placeLabel(patternOK);
									continue;
								}
								else
								{
									// The enumeration strings are sorted at compile time so the
									// generated code can use Arrays.binarySearch. For values
									// {"b","a","c"} sorted to {"a","b","c"}, input "b" returns 1
									// (passes), while "d" returns -4, which is below zero and
									// fails.
									if (facet is EnumerationFacetSet)
									{
										java.util.List stringValues = ((EnumerationFacetSet)facet).getStringValues();
										string[] sortedValues = (string[])stringValues.toArray(new string[0]);
										java.util.Arrays.sort(sortedValues);
										ExpressionCompiler.allocateStatic(compiler, sortedValues);
										generator.loadArg(0);
										generator.invokeInstanceMethod(ClassLiteral<java.lang.CharSequence>.Value, "toString"
											, new java.lang.Class[0]);
										generator.invokeStaticMethod(ClassLiteral<java.util.Arrays>.Value, "binarySearch"
											, new java.lang.Class[] { ClassLiteral<object[]>.Value, ClassLiteral<java.lang.Object>.Value });
										LabelInfo enumOK = currentMethod.newLabel("enumOK");
										generator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.GE, enumOK.label());
										ExpressionCompiler.allocateStatic(compiler, facet);
										generator.goTo(fail);
										currentMethod.placeLabel(enumOK);
										continue;
									}
									else
									{
										// An assertion is tested on a StringValue made from the
										// argument, together with the conversion rules given to
										// this method.
										if (facet is AssertionFacet)
										{
											ExpressionCompiler.allocateStatic(compiler, facet);
											generator.loadArg(0);
											generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", 
												new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
											ExpressionCompiler.allocateStatic(compiler, rules);
											generator.invokeInstanceMethod(ClassLiteral<AssertionFacet>.Value, "testAtomicValue"
												, new java.lang.Class[] { ClassLiteral<AtomicValue>.Value, ClassLiteral<ConversionRules>.Value
												 });
											LabelInfo assertOK = currentMethod.newLabel("assertOK");
											generator.ifTrue(assertOK);
											ExpressionCompiler.allocateStatic(compiler, facet);
											generator.goTo(fail);
											currentMethod.placeLabel(assertOK);
											continue;
										}
										else
										{
											// Whitespace was already applied by
											// compileWhitespaceProcessing, so this facet needs no
											// runtime check.
											if (facet is WhitespaceFacet)
											{
												continue;
											}
											// Any other facet kind stops compilation of this
											// validator with a CannotCompileException carrying the
											// facet's name.
											throw new CannotCompileException(facet.getName(), false);
										}
									}
								}
							}
						}
					}
				}
				// Reaching here means every check passed, so null is pushed and the fail block is
				// jumped over.
				LabelInfo exit = currentMethod.newLabel("exit");
				generator.pushNull();
				generator.goTo(exit);
				// At this point the stack holds the failing facet. Pushing the StringValue and
				// swapping gives value, facet; pushing the type and swapping again gives value,
				// type, facet, which matches the parameter order of makeValidationFailure.
				currentMethod.placeLabel(fail);
				generator.loadArg(0);
				generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", 
					new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				generator.swap();
				ExpressionCompiler.allocateStatic(compiler, type);
				generator.swap();
				generator.invokeStaticMethod(ClassLiteral<UserSimpleType>.Value, "makeValidationFailure"
					, new java.lang.Class[] { ClassLiteral<AtomicSequence>.Value, ClassLiteral<SimpleType>.Value
					, ClassLiteral<Facet>.Value });
				currentMethod.placeLabel(exit);
			}
			else
			{
				// Non-string types are converted by the StringConverter that rules gives for
				// BuiltInAtomicType.gkq and the built-in base type, and most facets are then
				// tested on the converted value.
				LabelInfo fail = currentMethod.newLabel("fail");
				int whitespaceAction = type.getWhitespaceAction();
				compileWhitespaceProcessing(generator, whitespaceAction);
				int valueSlot = generator.newLocal(ClassLiteral<AtomicValue>.Value);
				BuiltInAtomicType primitiveType = (BuiltInAtomicType)type.getBuiltInBaseType();
				StringConverter converter = (StringConverter)rules.getConverter(BuiltInAtomicType.gkq, primitiveType);
				ExpressionCompiler.allocateStatic(compiler, converter);
				generator.loadArg(0);
				generator.invokeInstanceMethod(ClassLiteral<StringConverter>.Value, "convertString"
					, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				// The duplicate is consumed by the type test, so the original conversion result
				// stays on the stack for either the store into valueSlot or the failBasic path.
				generator.dup();
				LabelInfo failBasic = currentMethod.newLabel("failBasic");
				generator.ifInstance(ClassLiteral<ValidationFailure>.Value, failBasic);
				generator.checkClass(ClassLiteral<AtomicValue>.Value);
				generator.storeLocal(valueSlot);
				java.util.Iterator iterator = type.getExtendedFacetList().iterator();
				while (iterator.hasNext())
				{
					Facet facet = (Facet)iterator.next();
					if (facet is WhitespaceFacet)
					{
						continue;
					}
					// Patterns here match the whitespace-processed argument text, not the
					// converted value.
					if (facet is PatternFacet)
					{
						RegularExpression regex = ((PatternFacet)facet).getRegularExpression();
						ExpressionCompiler.allocateStatic(compiler, regex);
						generator.loadArg(0);
						generator.invokeInstanceMethod(ClassLiteral<RegularExpression>.Value, "matches"
							, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
						LabelInfo patternOK = currentMethod.newLabel("patternOK");
						generator.ifTrue(patternOK);
						ExpressionCompiler.allocateStatic(compiler, facet);
						generator.goTo(fail);
						currentMethod.placeLabel(patternOK);
					}
					else
					{
						// An assertion facet is tested on the converted value stored in valueSlot,
						// together with the conversion rules given to this method.
						if (facet is AssertionFacet)
						{
							ExpressionCompiler.allocateStatic(compiler, facet);
							generator.loadLocal(valueSlot);
							ExpressionCompiler.allocateStatic(compiler, rules);
							generator.invokeInstanceMethod(ClassLiteral<AssertionFacet>.Value, "testAtomicValue"
								, new java.lang.Class[] { ClassLiteral<AtomicValue>.Value, ClassLiteral<ConversionRules>.Value
								 });
							LabelInfo valueOK = currentMethod.newLabel("valueOK");
							generator.ifTrue(valueOK);
							ExpressionCompiler.allocateStatic(compiler, facet);
							generator.goTo(fail);
							currentMethod.placeLabel(valueOK);
						}
						else
						{
							// All remaining facets, such as range or enumeration facets, are
							// tested through Facet.testAtomicValue on the converted value.
							ExpressionCompiler.allocateStatic(compiler, facet);
							generator.loadLocal(valueSlot);
							generator.invokeInstanceMethod(ClassLiteral<Facet>.Value, "testAtomicValue", new 
								java.lang.Class[] { ClassLiteral<AtomicValue>.Value });
							LabelInfo valueOK = currentMethod.newLabel("valueOK");
							generator.ifTrue(valueOK);
							ExpressionCompiler.allocateStatic(compiler, facet);
							generator.goTo(fail);
							currentMethod.placeLabel(valueOK);
						}
					}
				}
				// Reaching here means every facet check passed, so null is pushed and both failure
				// blocks are jumped over.
				LabelInfo exit = currentMethod.newLabel("exit");
				generator.pushNull();
				generator.goTo(exit);
				// A conversion failure is returned as it stands: the ValidationFailure left by
				// convertString is cast and becomes the result without going through
				// makeValidationFailure.
				currentMethod.placeLabel(failBasic);
				generator.checkClass(ClassLiteral<ValidationFailure>.Value);
				generator.goTo(exit);
				// Same stack rearrangement as in the string branch, but the converted value from
				// valueSlot is passed as the invalid sequence.
				currentMethod.placeLabel(fail);
				generator.loadLocal(valueSlot);
				generator.swap();
				ExpressionCompiler.allocateStatic(compiler, type);
				generator.swap();
				generator.invokeStaticMethod(ClassLiteral<UserSimpleType>.Value, "makeValidationFailure"
					, new java.lang.Class[] { ClassLiteral<AtomicSequence>.Value, ClassLiteral<SimpleType>.Value
					, ClassLiteral<Facet>.Value });
				// All three paths meet here with exactly one reference on the stack: null, the
				// conversion failure, or the facet failure.
				currentMethod.placeLabel(exit);
			}
		}

		/// <summary>
		/// Reads the class's assertion status once, so the constructor's check follows whether
		/// assertions are enabled for this class.
		/// </summary>
		[LineNumberTable(23)]
		static AtomicTypeValidatorCompiler()
		{
			AtomicTypeValidatorCompiler.assertionsDisabled = !ClassLiteral<AtomicTypeValidatorCompiler>.Value.desiredAssertionStatus();
		}

		/// <summary>
		/// The user-defined atomic type whose built-in base type, whitespace action and extended
		/// facets drive the generated code.
		/// </summary>
		private UserAtomicType type;

		/// <summary>
		/// True when assertions are disabled for this class, in which case the constructor skips
		/// its compilability check.
		/// </summary>
		[Modifiers(Modifiers.Final | Modifiers.Static | Modifiers.Synthetic)]
		internal static bool assertionsDisabled;
	}
}
