/*
 * Abstract base for generated validators; subclasses check a character sequence and return a
 * ValidationFailure as the result.
 */
using System;

using net.sf.saxon.type;
using UCharSequence = java.lang.CharSequence;

namespace com.weldelia.ee.bytecode.simtype
{
	
	
	public abstract class AtomicTypeValidator:Object
	{
		public AtomicTypeValidator()
		{
		}
		
		public abstract ValidationFailure validate(UCharSequence cs);
	}
}
