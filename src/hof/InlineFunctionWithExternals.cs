/*
 * A function item for an inline function that reads variables from its enclosing scope.
 * addExternalVariableMapping captures each such variable's current value against a slot in the
 * function's own frame. Captures must be made before invoke for their values to reach the frame.
 * invoke builds a fresh frame holding the arguments followed by the captured values, then
 * evaluates the target body in it.
 */
using System;
namespace com.weldelia.hof
{
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using IKVM.Attributes;
	
	using Binding = net.sf.saxon.expr.Binding;
	using UserFunctionCall = net.sf.saxon.expr.UserFunctionCall;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using ValueRepresentation = net.sf.saxon.om.ValueRepresentation;
	using SequenceExtent = net.sf.saxon.value.SequenceExtent;
	using InstructionInfo = net.sf.saxon.trace.InstructionInfo;
	using XPathException = net.sf.saxon.trans.XPathException;
	using IntHashMap = net.sf.saxon.sort.IntHashMap;
	using IntIterator = net.sf.saxon.sort.IntIterator;
	
	[Serializable]
	public class InlineFunctionWithExternals : UserFunctionItem
	{
		[LineNumberTable(new byte[] { 159, 171, 233, 54, 236, 75 }), MethodImpl(MethodImplOptions.NoInlining)]
		public InlineFunctionWithExternals(UserFunctionCall target) : base(target)
		{
			
			// Keys are slots in this function's frame; values are the values captured for them.
			copiedVariables = new IntHashMap(4);
		}
		
		[LineNumberTable(new byte[] { 159, 179, 110 }), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addExternalVariableMapping(Binding oldSlot, int newSlot, XPathContext context)
		{
			// A second mapping for the same newSlot replaces the first. The value is read now, in
			// the scope that creates the function item.
			copiedVariables.put(newSlot, oldSlot.evaluateVariable(context));
		}
		
		/// <exception cref="XPathException"/>
		[LineNumberTable(new byte[] { 0, 103, 108, 103, 104, 106, 42, 166, 108, 107, 103, 115, 111, 98 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override ValueRepresentation invoke(ValueRepresentation[] args, XPathContext context)
		{
			// A clean context means the body sees none of the caller's local variables, only what
			// is placed in the new frame below.
			XPathContextMajor c2 = context.newCleanContext();
			c2.setOrigin((InstructionInfo) target);
			c2.setCaller(context);
			// The frame must hold every argument and the highest captured slot: with 2 arguments
			// and captures in slots 3 and 5, the frame size is max(2, 4, 6) = 6.
			int frameSize = args.Length;
			IntIterator slots = copiedVariables.keyIterator();
			while (slots.hasNext())
			{
				frameSize = Math.Max(frameSize, slots.next() + 1);
			}
			// The frame is opened before any local variable is set, so every slot written below
			// lies within it.
			c2.openStackFrame(frameSize);
			for (int i = 0; i < args.Length; i++)
			{
				// Argument i is placed in slot i.
				c2.setLocalVariable(i, args[i]);
			}
			IntIterator keys = copiedVariables.keyIterator();
			while (keys.hasNext())
			{
				// Captured values are written after the arguments, so a capture whose slot equals
				// an argument's slot overwrites that argument.
				int newSlot = keys.next();
				// Captured values were read when the function item was created, not in the caller.
				c2.setLocalVariable(newSlot, (ValueRepresentation) copiedVariables.get(newSlot));
			}
			// The whole result is read into a sequence before returning, so nothing from the new
			// frame is evaluated after this call ends.
			return SequenceExtent.makeSequenceExtent(target.iterate(c2));
		}
		
		[Signature("Lnet/sf/saxon/sort/IntHashMap<Lnet/sf/saxon/om/ValueRepresentation;>;")]
		private net.sf.saxon.sort.IntHashMap copiedVariables;
		
		[HideFromJava]
		protected InlineFunctionWithExternals(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
