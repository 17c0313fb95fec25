/*
 * Holds an annotation's qualified name and the atomic values added as its parameters, in the order
 * they were added. The parameter list is created by the first addAnnotationParameter call, so
 * getAnnotationParameters returns null until a parameter has been added.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.value;
using Object = java.lang.Object;
using Runtime = IKVM.Runtime;


namespace com.weldelia.expr
{
	public class Annotation30 : Annotation
	{
		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EnsureLoaded()
		{
		}

		public Annotation30(StructuredQName name)
		{
			this.qName = name;
		}

		public override StructuredQName getAnnotationQName()
		{
			return this.qName;
		}

		/// <summary>
		/// Creates the list on first use and appends each value, keeping duplicates.
		/// </summary>
		public override void addAnnotationParameter(AtomicValue value)
		{
			if (this.annList == null)
			{
				this.annList = new java.util.ArrayList();
			}
			this.annList.add(value);
		}

		[Signature("()Ljava/util/List<Lnet/sf/saxon/value/AtomicValue;>;")]
		public override java.util.List getAnnotationParameters()
		{
			return this.annList;
		}

		[HideFromJava]
		static Annotation30()
		{
			__clinit();
		}

		private StructuredQName qName;

		[Signature("Ljava/util/List<Lnet/sf/saxon/value/AtomicValue;>;")]
		private java.util.List annList;
	}
}
