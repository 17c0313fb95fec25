/*
 * Chooses and drives the bytecode generator for casting an atomic value to an atomic type.
 * getConverterCompiler switches first on the target type and then on the source's primitive type.
 * It returns a specialised converter compiler for common pairs of string, untypedAtomic, boolean,
 * integer, double and float, and a generic one otherwise. Both compile methods take the source
 * type from the operand's static item type, so the choice is fixed when code is generated, not
 * when it runs. The item path always delegates to the chosen converter compiler, while the
 * primitive path sends generic cases back to the inherited implementation.
 */
using System;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.ee.bytecode.converter;
using com.weldelia.ee.bytecode.util;
namespace com.weldelia.ee.bytecode
{
	
	
	/// <summary>
	/// Both overrides cast the incoming expression to CastExpression without checking, so they must
	/// only be given cast expressions.
	/// </summary>
	public class CastExpressionCompiler:ToItemCompiler
	{
		/// <summary>
		/// Builds a new converter compiler on every call, with nothing cached. Every case returns,
		/// so no case falls through into the next.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new System.String[]{"com.weldelia.ee.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{24, 107, 103, 135, 159, 57, 159, 28, 136, 136, 136, 136, 136, 168, 159, 17, 136, 136, 136, 136, 168, 191, 28, 136, 136, 136, 136, 168, 191, 28, 136, 136, 136, 136, 200, 191, 28, 136, 136, 136, 136, 200, 191, 28, 136, 136, 136, 136, 200, 168})]
		public static ConverterCompiler getConverterCompiler(PlainType sourceType, AtomicType targetType)
		{
			
			// A source type that is not atomic skips every specialised case and gets the generic
			// converter compiler in the else branch.
			if (sourceType.isAtomicType())
			{
				switch (targetType.getFingerprint())
				{
					
					// For a string target, the default is a dedicated any-type-to-string compiler
					// rather than the generic one, and a string source also lands in that default.
					case StandardNames.XS_STRING: 
						
						switch (sourceType.getPrimitiveType())
						{
							
							case StandardNames.XS_BOOLEAN: 
								
								return new BooleanToStringCompiler(); 
							
							case StandardNames.XS_INTEGER: 
								
								return new IntegerToStringCompiler(); 
							
							case StandardNames.XS_DOUBLE: 
								
								return new DoubleToStringCompiler(); 
							
							case StandardNames.XS_FLOAT: 
								return new FloatToStringCompiler(); 
							
							default: 
								
								return new AnyTypeToStringConverterCompiler(); 
							
						}
						
					
					// A source not listed here, for example xs:decimal, falls to the generic
					// converter compiler.
					case StandardNames.XS_UNTYPED_ATOMIC: 
						
						switch (sourceType.getPrimitiveType())
						{
							
							case StandardNames.XS_STRING: 
								
								return new StringToUntypedAtomicCompiler(); 
							
							case StandardNames.XS_BOOLEAN: 
								
								return new BooleanToUntypedAtomicCompiler(); 
							
							case StandardNames.XS_INTEGER: 
								
								return new IntegerToUntypedAtomicCompiler(); 
							
							case StandardNames.XS_DOUBLE: 
								
								return new DoubleToUntypedAtomicCompiler(); 
							
							case StandardNames.XS_FLOAT: 
								return new FloatToUntypedAtomicCompiler(); 
							
							default: 
								
								return new ConverterCompiler.GenericConverterCompiler(); 
							
						}
						
					
					case StandardNames.XS_FLOAT: 
						
						switch (sourceType.getPrimitiveType())
						{
							
							case StandardNames.XS_STRING: 
								
								return new StringToFloatCompiler(); 
							
							case StandardNames.XS_BOOLEAN: 
								
								return new BooleanToFloatCompiler(); 
							
							case StandardNames.XS_INTEGER: 
								
								return new IntegerToFloatCompiler(); 
							
							case StandardNames.XS_DOUBLE: 
								
								return new DoubleToFloatCompiler(); 
							
							// An untypedAtomic source reuses the string-to-float compiler, so it
							// is converted exactly as string input is. The double, integer and
							// boolean targets below do the same.
							case StandardNames.XS_UNTYPED_ATOMIC: 
								return new StringToFloatCompiler(); 
							
							default: 
								
								return new ConverterCompiler.GenericConverterCompiler(); 
							
						}
						
					
					case StandardNames.XS_DOUBLE: 
						
						switch (sourceType.getPrimitiveType())
						{
							
							case StandardNames.XS_STRING: 
								
								return new StringToDoubleCompiler(); 
							
							case StandardNames.XS_BOOLEAN: 
								
								return new BooleanToDoubleCompiler(); 
							
							case StandardNames.XS_INTEGER: 
								
								return new IntegerToDoubleCompiler(); 
							
							case StandardNames.XS_FLOAT: 
								
								return new FloatToDoubleCompiler(); 
							
							case StandardNames.XS_UNTYPED_ATOMIC: 
								return new StringToDoubleCompiler(); 
							
							default: 
								
								return new ConverterCompiler.GenericConverterCompiler(); 
							
						}
						
					
					case StandardNames.XS_INTEGER: 
						
						switch (sourceType.getPrimitiveType())
						{
							
							case StandardNames.XS_STRING: 
								
								return new StringToIntegerCompiler(); 
							
							case StandardNames.XS_BOOLEAN: 
								
								return new BooleanToIntegerCompiler(); 
							
							case StandardNames.XS_FLOAT: 
								
								return new FloatToIntegerCompiler(); 
							
							case StandardNames.XS_DOUBLE: 
								
								return new DoubleToIntegerCompiler(); 
							
							case StandardNames.XS_UNTYPED_ATOMIC: 
								return new StringToIntegerCompiler(); 
							
							default: 
								
								return new ConverterCompiler.GenericConverterCompiler(); 
							
						}
						
					
					case StandardNames.XS_BOOLEAN: 
						
						switch (sourceType.getPrimitiveType())
						{
							
							case StandardNames.XS_STRING: 
								
								return new StringToBooleanCompiler(); 
							
							case StandardNames.XS_FLOAT: 
								
								return new FloatToBooleanCompiler(); 
							
							case StandardNames.XS_DOUBLE: 
								
								return new DoubleToBooleanCompiler(); 
							
							case StandardNames.XS_INTEGER: 
								
								return new IntegerToBooleanCompiler(); 
							
							case StandardNames.XS_UNTYPED_ATOMIC: 
								return new StringToBooleanCompiler(); 
							
							default: 
								
								return new ConverterCompiler.GenericConverterCompiler(); 
							
						}
						
					
					// A target other than the six handled above, for example xs:date, always gets
					// the generic converter compiler.
					default: 
						
						// other - default to generic converter
						return new ConverterCompiler.GenericConverterCompiler();
					
				}
			}
			else
			{
				
				// For non-atomic types, return a generic converter 
				return new ConverterCompiler.GenericConverterCompiler();
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]{17})]
		public CastExpressionCompiler():base()
		{
		}
		
		/// <summary>
		/// The operand's static item type must be a PlainType for the cast to succeed. The chosen
		/// converter compiler receives the whole CastExpression, not just the operand.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new System.String[]{"com.weldelia.ee.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 173, 108, 108, 107, 108, 104, 138})]
		public  override void  compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, Expression expression)
		{
			
			Expression et = (( CastExpression) expression).getBaseExpression();
			AtomicType targ = (( CastExpression) expression).getTargetType();
			
			ExpressionCompiler.visitAnnotation(compiler, "CastExpression-Item");
			
			ConverterCompiler conv = getConverterCompiler((PlainType) et.getItemType(), targ);
			
			conv.compileToItem(compiler, expression);
		}
		
		/// <summary>
		/// Produces the cast result as a value of requiredClass, with onEmpty governing an empty
		/// operand. Only the class of the chosen converter compiler decides which of the two paths
		/// below runs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new System.String[]{"com.weldelia.ee.bytecode.util.CannotCompileException"})]
		[IKVM.Attributes.LineNumberTable(new byte[]{3, 103, 103, 103, 103, 103, 103, 108, 108, 139, 105, 105, 141, 142})]
		public  override void  compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression ce = (CastExpression) expression;
			Expression et = ce.getBaseExpression();
			AtomicType targ = ce.getTargetType();
			Converter conv = ce.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo container = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			
			ExpressionCompiler.visitAnnotation(compiler, "CastExpression-Primitive");
			
			ConverterCompiler cc = getConverterCompiler((PlainType) et.getItemType(), targ);
			// A generic choice means no specialised pair matched, so the base class generates the
			// primitive value. Any other choice generates it itself; for example, a string operand
			// cast to xs:double goes to StringToDoubleCompiler.
			if (cc is ConverterCompiler.GenericConverterCompiler)
			{
				base.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
			}
			else
			{
				cc.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
			}
		}
	}
}
