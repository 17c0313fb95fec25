/*
 * Holds the state for one method while its bytecode is emitted through currentGenerator. This
 * covers labels, reusable local slots, and stacks for the context variable, the sequence receiver
 * and the xsl:iterate labels. Labels come from newLabel, are placed once with placeLabel, and
 * checkLabels then verifies that each used label was placed. The push and pop calls must pair up,
 * because the getters read the top of each stack.
 */
using System;
using System.Collections.Generic;
using ikvm.@internal;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using org.objectweb.asm.commons;
using IKVM.Runtime;


namespace com.weldelia.ee.bytecode.util
{
	public class GeneratedMethodInfo : System.Object
	{
		/// <summary>
		/// Must be set before labels are placed or locals are allocated, since those calls emit
		/// code through it.
		/// </summary>
		public Generator currentGenerator;
		public bool debug;
		private LabelInfo tailCallLabel;
		private java.util.Stack contextVariableStack;
		private java.util.Stack sequenceReceiverStack;
		/// <summary>
		/// Despite the name, this is a set of every LabelInfo that newLabel creates; checkLabels
		/// scans it.
		/// </summary>
		public java.util.Set labelMap;
		public java.util.List slotList;
		private java.util.Stack xslIterateLoopLabelStack;
		private java.util.Stack xslIterateBreakLabelStack;

		public virtual LabelInfo newLabel(string name)
		{
			LabelInfo labelInfo = new LabelInfo();
			labelInfo.name = name;
			labelInfo.theLabel = new NamedLabel();
			labelInfo.theLabel.setName(name);
			labelMap.add(labelInfo);
			return labelInfo;
		}

		public virtual void placeLabel(LabelInfo labelInfo)
		{
			// A label may be placed only once; a second attempt throws AssertionError.
			if (labelInfo.isMarked)
			{
				throw new java.lang.AssertionError("The Label: " + labelInfo.name + " has already been marked");
			}
			labelInfo.isMarked = true;
			currentGenerator.mark(labelInfo.theLabel);
			generateTracePoint(labelInfo.name);
		}

		/// <summary>
		/// Reuses the first free slot whose recorded class is the same Class object; otherwise it
		/// asks the generator for a new local. For example, a String local gets new slot 5, and
		/// after releaseLocal(5) the next String request returns 5 again, while an Integer request
		/// still gets a new slot.
		/// </summary>
		public virtual int allocateLocal(java.lang.Class theClass)
		{
			java.util.Iterator iterator = this.slotList.iterator();
			LocalSlotInfo localSlotInfo;
			while (iterator.hasNext())
			{
				localSlotInfo = (LocalSlotInfo)iterator.next();
				if (localSlotInfo.theClass == theClass && !localSlotInfo.inUse)
				{
					localSlotInfo.inUse = true;
					return localSlotInfo.slotNumber;
				}
			}
			int slot = currentGenerator.newLocal(org.objectweb.asm.Type.getType(theClass));
			localSlotInfo = new LocalSlotInfo();
			localSlotInfo.theClass = theClass;
			localSlotInfo.inUse = true;
			localSlotInfo.slotNumber = slot;
			slotList.add(localSlotInfo);
			return slot;
		}

		/// <summary>
		/// Frees only the first entry with that number, and an unknown number is ignored. The slot
		/// stays in the method and can be handed out again.
		/// </summary>
		public virtual void releaseLocal(int slotNumber)
		{
			java.util.Iterator iterator = this.slotList.iterator();
			while (iterator.hasNext())
			{
				LocalSlotInfo localSlotInfo = (LocalSlotInfo)iterator.next();
				if (localSlotInfo.slotNumber == slotNumber)
				{
					localSlotInfo.inUse = false;
					break;
				}
			}
		}

		public virtual LabelInfo placeNewLabel(string name)
		{
			LabelInfo labelInfo = this.newLabel(name);
			this.placeLabel(labelInfo);
			return labelInfo;
		}

		public virtual void pushContextVariableInfo(int position, bool isArgument)
		{
			ContextVariableInfo contextVariableInfo = new ContextVariableInfo();
			contextVariableInfo.contextVariablePosition = position;
			contextVariableInfo.contextIsArgument = isArgument;
			this.contextVariableStack.push(contextVariableInfo);
		}

		public virtual void popContextVariableInfo()
		{
			this.contextVariableStack.pop();
		}

		public virtual java.util.Stack getXslIterateBreakLabelStack()
		{
			return this.xslIterateBreakLabelStack;
		}

		public virtual java.util.Stack getXslIterateLoopLabelStack()
		{
			return this.xslIterateLoopLabelStack;
		}

		public virtual void setTailCallLabel(LabelInfo label)
		{
			this.tailCallLabel = label;
		}

		public virtual LabelInfo getTailCallLabel()
		{
			return this.tailCallLabel;
		}

		/// <summary>
		/// Reads the bottom, outermost entry rather than the top; a position of -1 means
		/// uninitialized. This throws if nothing has been pushed.
		/// </summary>
		public virtual bool isSequenceReceiverInitialized()
		{
			return ((SequenceReceiverInfo)this.sequenceReceiverStack.get(0)).receiverPosition != -1;
		}

		public virtual void pushSequenceReceiverInfo(int position)
		{
			SequenceReceiverInfo sequenceReceiverInfo = new SequenceReceiverInfo();
			sequenceReceiverInfo.receiverPosition = position;
			this.sequenceReceiverStack.push(sequenceReceiverInfo);
		}

		public virtual void popSequenceReceiverInfo()
		{
			this.sequenceReceiverStack.pop();
		}

		public virtual int getSequenceReceiverPosition()
		{
			return ((SequenceReceiverInfo)this.sequenceReceiverStack.peek()).receiverPosition;
		}

		public GeneratedMethodInfo()
		{
			this.tailCallLabel = null;
			this.contextVariableStack = new java.util.Stack();
			this.sequenceReceiverStack = new java.util.Stack();
			this.labelMap = new java.util.HashSet();
			this.slotList = new java.util.ArrayList(20);
			this.xslIterateLoopLabelStack = new java.util.Stack();
			this.xslIterateBreakLabelStack = new java.util.Stack();
		}

		public virtual int getContextVariablePosition()
		{
			return ((ContextVariableInfo)this.contextVariableStack.peek()).contextVariablePosition;
		}

		public virtual Generator getCurrentGenerator()
		{
			return this.currentGenerator;
		}

		/// <summary>
		/// Call after emission; labels that are never used are not checked.
		/// </summary>
		public virtual void checkLabels()
		{
			java.util.Iterator iterator = this.labelMap.iterator();
			while (iterator.hasNext())
			{
				LabelInfo labelInfo = (LabelInfo)iterator.next();
				if (labelInfo.isUsed() && !labelInfo.isMarked)
				{
					throw new java.lang.AssertionError("The Label: " + labelInfo.name + " has been used but not marked");
				}
			}
		}

		public virtual bool isContextVariableAnArgument()
		{
			return ((ContextVariableInfo)this.contextVariableStack.peek()).contextIsArgument;
		}

		private void generateTracePoint(string labelName)
		{
			if (debug)
			{
				// Pushes the current value of the shared static counter and then advances it, so
				// each trace point gets its own number, which is passed to ByteCodeTrace.trace at
				// run time.
				currentGenerator.push(CompilerService.tracePoint++);
				currentGenerator.invokeStaticMethod(ClassLiteral<ByteCodeTrace>.Value, "trace", new java.lang.Class[]
				{
					java.lang.Integer.TYPE
				});
			}
		}

		internal class ContextVariableInfo : System.Object
		{
			public int contextVariablePosition;
			public bool contextIsArgument;

			internal ContextVariableInfo()
			{
			}
		}

		public class LocalSlotInfo : System.Object
		{
			public int slotNumber;
			public java.lang.Class theClass;
			public bool inUse;

			public LocalSlotInfo()
			{
			}
		}

		internal class SequenceReceiverInfo : System.Object
		{
			public int receiverPosition;

			internal SequenceReceiverInfo()
			{
			}
		}
	}
}
