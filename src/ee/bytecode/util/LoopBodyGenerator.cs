/*
 * Abstract hook for emitting a loop body through a CompilerService. Subclasses must implement
 * generateLoopBody and may override the two virtual defaults.
 */
#pragma warning disable 109

using System;
namespace com.weldelia.ee.bytecode.util
{
	public abstract class LoopBodyGenerator : global::java.lang.Object
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(10)]
		public LoopBodyGenerator()
		{
		}
		[global::IKVM.Attributes.LineNumberTable(34)]
		
		public virtual global::java.lang.Class getExpectedItemClass()
		{
			// By default, each item handled by the loop is expected to be a Saxon Item.
			return global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.Item>.Value;
		}
		
		public virtual bool isSmallAmountOfCode()
		{
			// Returns false by default; a subclass overrides this to report true.
			return false;
		}
		
		/// <summary>
		/// Callers must handle CannotCompileException when a body cannot be generated.
		/// </summary>
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"com.weldelia.ee.bytecode.util.CannotCompileException"})]
		
		public abstract void generateLoopBody(global::com.weldelia.ee.bytecode.util.CompilerService cs);
	}
}
