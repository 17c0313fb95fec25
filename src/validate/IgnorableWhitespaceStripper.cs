/*
 * Removes whitespace-only text inside elements whose type is complex with element-only content
 * (not untyped, not simple content, not mixed) and forwards every other event unchanged. A boolean
 * stack holds one entry per open element, telling whether text in that element may be stripped.
 * startElement pushes an entry, endElement pops it, and characters consults the top.
 */
using com.weldelia.schema;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.validate
{
	public class IgnorableWhitespaceStripper : ProxyReceiver
	{
		private bool[] stripStack;

		/// <summary>
		/// Index of the innermost open element's entry. It is 0 outside any element, and
		/// stripStack[0] is never written, so text there is never stripped.
		/// </summary>
		private int top;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			170,
			233,
			60,
			109,
			199
		})]
		public IgnorableWhitespaceStripper(net.sf.saxon.@event.Receiver next) : base(next)
		{
			stripStack = new bool[100];
			top = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			175,
			144,
			98,
			136,
			191,
			3,
			226,
			71,
			110,
			111,
			110,
			116,
			135,
			110
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void startElement(net.sf.saxon.om.NodeName nameCode, SchemaType type, int locationId, int properties)
		{
			nextReceiver.startElement(nameCode, type, locationId, properties);
			int num = 0;
			if (!object.ReferenceEquals(type, Untyped.getInstance()) && type.isComplexType() && !((ComplexType)type).isSimpleContent() && !((ComplexType)type).isMixedContent())
			{
				num = 1;
			}
			top++;
			// Doubles the stack when it is full. When top reaches 100 with 100 slots, a 200-slot
			// array is allocated and entries 0 to 99 are copied.
			if (top >= stripStack.Length)
			{
				bool[] array = new bool[top * 2];
				System.Array.Copy(stripStack, 0, array, 0, top);
				stripStack = array;
			}
			stripStack[top] = (num != 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			12,
			107,
			110
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void endElement()
		{
			nextReceiver.endElement();
			top--;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			125,
			171,
			127,
			28,
			159,
			7
		})]
		public override void characters(CharSequence chars, int locationId, int properties)
		{
			// Empty text is dropped. Other text passes unless the top entry says strip and every
			// character is whitespace.
			if (chars.length() > 0)
			{
				if (!stripStack[top] || !Whitespace.isWhite(chars))
				{
					nextReceiver.characters(chars, locationId, properties);
				}
			}
		}

		public override bool usesTypeAnnotations()
		{
			return true;
		}
	}
}
