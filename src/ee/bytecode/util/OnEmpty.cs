/*
 * Supplies strategies for the bytecode a Generator emits when an expression yields an empty
 * sequence. Each subclass overrides generate to emit its response: push null, push an empty
 * string, fail with an AssertionError, or discard operand-stack values and jump to a label. The
 * first three are shared instances, while UnwindAndJump is built per use with its own target label
 * and optional stack of value types.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using java.util;

namespace com.weldelia.ee.bytecode.util{
/// <summary>
/// The static constructor builds the three shared instances once, so the properties below always
/// return the same objects.
/// </summary>
public abstract class OnEmpty:Object{[LineNumberTable(new byte[]{159,155,106})]static OnEmpty()
{
		emptyStringInstance=new ReturnEmptyString();
		nullInstance=new ReturnNull();
		unreachableInstance=new Unreachable();
	}
	
	
	internal static OnEmpty emptyStringInstance;
	
	
	internal static OnEmpty nullInstance;
	
	
	internal static OnEmpty unreachableInstance;
	[LineNumberTable(11)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public OnEmpty()
	{
	}
	
	public abstract void generate(Generator g);
	
	[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
	public static OnEmpty RETURN_EMPTY_STRING
	{
		[HideFromJava]
		get
		{
			return emptyStringInstance;
		}
	}
	
	[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
	public static OnEmpty RETURN_NULL
	{
		[HideFromJava]
		get
		{
			return nullInstance;
		}
	}
	
	/// <summary>
	/// For an expression whose static cardinality excludes the empty sequence: no code for the
	/// empty case is ever asked for.
	/// </summary>
	[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
	public static OnEmpty UNREACHABLE
	{
		[HideFromJava]
		get
		{
			return unreachableInstance;
		}
	}
	
	public class Unreachable:OnEmpty{
		public override void generate(Generator ga)
		{
			// Throwing rather than emitting code turns a cardinality mistake into an error while
			// code is being generated.
			throw new AssertionError("Code requested for an empty sequence that cannot occur");
		}}
	
	public class ReturnNull:OnEmpty{[LineNumberTable(110)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnNull()
		{
		}
		
		[LineNumberTable(new byte[]{62,104})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void generate(Generator ga)
		{
			ga.pushNull();
		}}
	
	
	public class ReturnEmptyString:OnEmpty{[LineNumberTable(121)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnEmptyString()
		{
		}
		
		[LineNumberTable(new byte[]{73,109})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void generate(Generator ga)
		{
			ga.push("");
		}}
	
	
	public class UnwindAndJump:OnEmpty{
		[Signature("()Ljava/util/Stack<Ljava/lang/Class;>;")]
		[LineNumberTable(new byte[]{46,104,139})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Stack getUnwindStack()
		{
			// Created on first request and then reused, so callers can record the types of values
			// they push, and generate will discard them later.
			if (theUnwindStack == null)
			{
				theUnwindStack = new Stack();
			}
			return theUnwindStack;
		}
		
		[LineNumberTable(new byte[]{12,103,99,109,109,112,136,230,59,230,73,110})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void generate(Generator ga)
		{
			// A null stack means no value types were ever recorded, so only the jump is emitted.
			Stack stack=theUnwindStack;
			if (stack != null)
			{
				// Walks from the top of the stack down. Long and double take two slots, so they
				// need pop2: recorded [int, long] emits pop2 then pop, then goto.
				for (int i=stack.size() - 1; i >= 0; i--)
				{
					Class cls=(Class)stack.get(i);
					if ((cls == Double.TYPE) || (cls == Long.TYPE))
					{
						ga.pop2();
					}
					else
					{
						ga.pop();
					}
				}
			}
			ga.goTo(label);
		}
		
		[LineNumberTable(new byte[]{0,104,103,103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnwindAndJump(LabelInfo label)
		{
			this.label=label;
			theUnwindStack=null;
		}
		
		[Signature("(Ljava/util/Stack<Ljava/lang/Class;>;Lcom/weldelia/ee/bytecode/util/LabelInfo;)V")]
		[LineNumberTable(new byte[]{159,181,104,103,103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnwindAndJump(Stack unwindStack, LabelInfo label)
		{
			this.label=label;
			// Only the reference is stored, so later pushes by the caller change what generate
			// discards.
			theUnwindStack=unwindStack;
		}
		
		public virtual LabelInfo getLabel()
		{
			return label;
		}
		[Signature("Ljava/util/Stack<Ljava/lang/Class;>;")]
		internal Stack theUnwindStack;
		
		
		internal LabelInfo label;
	}
}
}
