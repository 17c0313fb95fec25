/*
 * Writes a readable dump of one evaluation frame to a logger: the focus (context item and
 * position), any local and tunnel parameters, and each bound local variable of the stack frame.
 * showStackFrame does the walk and passes each non-empty parameter set to showParameterSet, which
 * tries to materialise the values before printing each name with its depiction. Exceptions during
 * the dump are dropped unless assertions are enabled for this class or the exception does not map
 * to a Java exception.
 */
using System;
using System.Runtime.CompilerServices;
using ikvm.runtime;
using ikvm.@internal;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.z;
using java.lang;
namespace com.weldelia.ee.config
{
	public class SlotManagerEE : SlotManager
	{
		// Methods
		[LineNumberTable(14), MethodImpl(MethodImplOptions.NoInlining)]
		public SlotManagerEE() {
		}
		
		[LineNumberTable(new byte[] { 159, 168, 102, 104, 144, 139, 109, 147, 159, 5, 127, 1, 159, 11, 104, 110, 107, 141, 
			104, 110, 107, 141, 104, 105, 105, 109, 107, 99, 113, 103, 127, 29, 56, 133, 227, 60, 235, 71, 100, 
			255, 1, 71, 226, 61, 97, 178 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override void showStackFrame(XPathContext context, Logger logger) {
			try
			{
				// A null context logs nothing at all.
				if (context != null)
				{
					string str;
					if (context.getContextItem() == null)
					{
						logger.info("     Focus: absent");
					}
					else
					{
						logger.info("     Focus");
						// A node is shown by its path in the tree, and any other item by its short
						// depiction.
						if (context.getContextItem() is NodeInfo)
						{
							str = Navigator.getPath((NodeInfo) context.getContextItem());
						}
						else
						{
							str = Err.depict(context.getContextItem()).toString();
						}
						logger.info(new StringBuilder().append("        Context item: ").append(str).toString());
						// The position comes from the current iterator, so a context item is
						// expected to come with one.
						logger.info(new StringBuilder().append("        Context position: ").append(context.getCurrentIterator().position()).toString());
					}
					
				
					ParameterSet localParameters = context.getLocalParameters();
					
					
					// An empty or absent parameter set prints no heading.
					if (localParameters != null && localParameters.size() > 0)
					{
						logger.info("     Local parameters");
						showParameterSet(context.getLocalParameters(), logger);
					}
					ParameterSet tunnelParameters = context.getTunnelParameters();
					if (tunnelParameters != null && tunnelParameters.size() > 0)
					{
						logger.info("     Tunnel parameters");
						showParameterSet(context.getTunnelParameters(), logger);
					}
					StackFrame stackFrame = context.getStackFrame();
					SlotManager stackFrameMap = stackFrame.getStackFrameMap();
					Sequence[] stackFrameValues = stackFrame.getStackFrameValues();
					// Names come from the frame's slot map and values from the value array at the
					// same index, and unbound (null) slots are skipped.
					if (stackFrameMap.getNumberOfVariables() > 0)
					{
						logger.info("     Local variables");
						int foundNonNull = 0;
						for (int i = 0; i < stackFrameMap.getNumberOfVariables(); i++)
						{
							if (stackFrameValues[i] != null)
							{
								logger.info(new StringBuilder().append("        $").append(((StructuredQName) stackFrameMap.getVariableMap().get(i)).getDisplayName()).append(" = ").append(Err.depictSequence(stackFrameValues[i]).toString()).toString());
								foundNonNull = 1;
							}
						}
						// For example, with three slots all null, only this line follows the
						// heading.
						if (foundNonNull == 0)
						{
							logger.info("        (All variables are null)");
						}
					}
				}
			}
			catch (System.Exception exception)
			{
				// An exception that does not map to a Java exception is rethrown. A mapped one
				// raises AssertionError when assertions are enabled and is otherwise dropped.
				if (ByteCodeHelper.MapException<java.lang.Exception>(exception, ByteCodeHelper.MapFlags.Unused) == null)
				{
					throw;
				}
				if (!assertionsDisabled)
				{
					throw new AssertionError();
				}
			}
		}
		
		[LineNumberTable(new byte[] { 27, 104, 177, 2, 97, 130, 107, 127, 15, 60, 37, 198 }), MethodImpl(MethodImplOptions.NoInlining)]
		private void showParameterSet(ParameterSet ps, Logger logger) {
			ParameterSet values;
			try
			{
				// Values are shown from a new set built from ps and then materialised. If
				// materialising throws XPathException, the original set is printed as it is.
				values = new ParameterSet(ps, 0);
				values.materializeValues();
			}
			catch (XPathException)
			{
				values = ps;
			}
			for (int i = 0; i < values.size(); i++)
			{
				logger.info(new StringBuilder().append("        $").append(values.getParameterNames()[i].getDisplayName()).append(" = ").append(Err.depictSequence(values.getValue(i)).toString()).toString());
			}
		}
		
		[IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Static | IKVM.Attributes.Modifiers.Final | IKVM.Attributes.Modifiers.Synthetic)]
		internal static bool assertionsDisabled;
		
		[LineNumberTable(14)]
		static SlotManagerEE() {
			// This flag is read once at class load from the class's desired assertion status.
			assertionsDisabled = !ClassLiteral<SlotManagerEE>.Value.desiredAssertionStatus();
		}
	}
}
