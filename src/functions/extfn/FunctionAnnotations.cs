/*
 * Reports the annotations on a function item as a sequence of maps, one per annotation, each
 * holding the keys name and params. The static constructor builds RETURN_TYPE, a tuple type that
 * pairs name with xs:QName and params with a sequence of atomic values. call reads only the first
 * item of its first argument and returns the maps in the order the annotation list yields them.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.functions.extfn
{
	public class FunctionAnnotations : net.sf.saxon.functions.SystemFunction
	{
		/// <summary>
		/// Entry i here pairs with entry i of returnTypeTypes when the tuple type is built, so both
		/// lists must be filled in the same order.
		/// </summary>
		[Signature("Ljava/util/List<Ljava/lang/String;>;")]
		private static global::java.util.List returnTypeNames;

		[Signature("Ljava/util/List<Lnet/sf/saxon/value/SequenceType;>;")]
		private static global::java.util.List returnTypeTypes;

		internal static global::net.sf.saxon.ma.map.TupleItemType returnType;

		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static global::net.sf.saxon.ma.map.TupleItemType RETURN_TYPE
		{
			[HideFromJava]
			get
			{
				return returnType;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		[LineNumberTable(new byte[]
		{
			159, 188, 110, 135, 102, 124, 103, 125, 125, 105,
			98
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// Only the head of the first argument is used, and it is cast to Function, so any
			// other kind of item makes this cast fail.
			global::net.sf.saxon.om.Function function = (net.sf.saxon.om.Function)(object)arguments[0].head();
			global::net.sf.saxon.query.AnnotationList annotations = function.getAnnotations();
			global::java.util.ArrayList arrayList = new global::java.util.ArrayList();
			global::java.util.Iterator iterator = annotations.iterator();
			while (iterator.hasNext())
			{
				global::net.sf.saxon.query.Annotation annotation = (global::net.sf.saxon.query.Annotation)iterator.next();
				global::net.sf.saxon.ma.map.DictionaryMap dictionaryMap = new global::net.sf.saxon.ma.map.DictionaryMap();
				// The annotation's QName is stored as an xs:QName value under name, which matches
				// the SINGLE_QNAME type declared for that field.
				dictionaryMap.initialPut("name", new global::net.sf.saxon.value.QNameValue(annotation.getAnnotationQName(), net.sf.saxon.type.BuiltInAtomicType.QNAME));
				string key = "params";
				global::net.sf.saxon.om.AtomicArray.__clinit();
				// The params key is put for every annotation, whatever its parameter list holds.
				dictionaryMap.initialPut(key, new global::net.sf.saxon.om.AtomicArray(annotation.getAnnotationParameters()));
				arrayList.add(dictionaryMap);
			}
			// A function with no annotations yields an empty sequence.
			return global::net.sf.saxon.value.SequenceExtent.makeSequenceExtent(arrayList);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(27)]
		public FunctionAnnotations()
		{
		}

		[LineNumberTable(new byte[] { 159, 172, 106, 202, 112, 112, 112, 176 })]
		static FunctionAnnotations()
		{
			returnTypeNames = new global::java.util.ArrayList();
			returnTypeTypes = new global::java.util.ArrayList();
			returnTypeNames.add("name");
			returnTypeTypes.add((object)net.sf.saxon.value.SequenceType.SINGLE_QNAME);
			returnTypeNames.add("params");
			returnTypeTypes.add((object)net.sf.saxon.value.SequenceType.ATOMIC_SEQUENCE);
			global::net.sf.saxon.ma.map.TupleItemType.__clinit();
			returnType = new global::net.sf.saxon.ma.map.TupleItemType(returnTypeNames, returnTypeTypes);
		}
	}
}
