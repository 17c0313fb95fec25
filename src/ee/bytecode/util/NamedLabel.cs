/*
 * An ASM Label that also carries a text name, set and read through plain accessors; the name stays
 * null until setName is called.
 */
using System.Runtime.CompilerServices;
using ikvm.@internal;
using IKVM.Attributes;
using java.lang;
using org.objectweb.asm;
namespace com.weldelia.ee.bytecode.util
{
	public class NamedLabel : Label
	{
		// Methods
		[LineNumberTable(9), MethodImpl(MethodImplOptions.NoInlining)]
		public NamedLabel() { }
		
		public virtual void setName(string name) {
			this.name = name;
		}
		
		public virtual string getName() {
			return name;
		}
		
		// Fields
		private string name;
	}
}
