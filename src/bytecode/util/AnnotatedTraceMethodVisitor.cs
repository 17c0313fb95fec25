/*
 * Extends the ASM trace printer so that labels print with readable, cached names. Each label gets
 * a name the first time it is printed, and that name is reused on every later mention. When the
 * label is a NamedLabel, its own name is merged with a counter-based name.
 */
#pragma warning disable 1591

namespace com.weldelia.bytecode.util
{
	public class AnnotatedTraceMethodVisitor : org.objectweb.asm.util.TraceMethodVisitor
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
			159, 153, 104, 107
		})]
		public AnnotatedTraceMethodVisitor() : base(327680)
		{
			this.ltab = " ";
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
			159, 165, 114, 102, 127, 6, 107, 108, 141, 159, 
			20, 191, 2, 142, 109
		})]
		protected internal override void appendLabel(org.objectweb.asm.Label l)
		{
			// The counter is the map's size before insertion, so each new label gets a distinct
			// number: the fourth label seen (size 3) with name "%loop" becomes "loop_3", with name
			// "end" becomes "L3_end", and a plain label becomes "L3".
			string n = (string) this.labelNames.get((object) l);
			if (n == null)
			{
				n = new global::java.lang.StringBuilder().append("L").append(this.labelNames.size()).toString();
				if (!(!(((object) l) is global::com.weldelia.bytecode.NamedLabel)))
				{
					string lname = ((global::com.weldelia.bytecode.NamedLabel) l).getName();
					// A leading "%" puts the label's own name first and drops the "L" prefix;
					// otherwise the "L" number comes first.
					if (global::java.lang.String.instancehelper_startsWith(lname, "%"))
					{
						n = new global::java.lang.StringBuilder().append(global::java.lang.String.instancehelper_substring(lname, 1)).append("_").append(this.labelNames.size()).toString();
					}
					else
					{
						n = new global::java.lang.StringBuilder().append(n).append("_").append(lname).toString();
					}
				}
				this.labelNames.put((object) l, (object) n);
			}
			this.buf.append(n);
		}
	}
}
