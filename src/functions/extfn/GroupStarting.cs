/*
 * Splits a sequence into consecutive groups and returns one array per group, where a new group
 * starts at each item for which the supplied predicate is true. call wraps the input's iterator in
 * GroupStartingFunctionIterator inside a LazySequence, so the predicate runs only as groups are
 * read. The iterator holds the item that caused a split in pending and puts it at the front of the
 * next group. Once the input runs out it sets finished, and later calls return null.
 */
namespace com.weldelia.functions.extfn
{
	using System.Runtime.CompilerServices;
	using IKVM.Attributes;
	using IKVM.Runtime;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.parser;
	using global::net.sf.saxon.expr.sort;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.ma.arrays;
	using global::net.sf.saxon.functions;
	using global::net.sf.saxon.lib;
	using global::net.sf.saxon.query;
	using global::net.sf.saxon.ma.map;
	using global::net.sf.saxon.trans;
	using global::net.sf.saxon.tree.iter;
	using global::net.sf.saxon.type;
	using global::net.sf.saxon.value;

	public class GroupStarting : SystemFunction
	{
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[Signature("Ljava/lang/Object;Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/ma/arrays/ArrayItem;>;")]
		[Implements(new string[]
		{
			"net.sf.saxon.om.SequenceIterator"
		})]
		internal class GroupStartingFunctionIterator : global::java.lang.Object, SequenceIterator, global::java.io.Closeable, global::java.lang.AutoCloseable
		{
			[Signature("Lnet/sf/saxon/om/SequenceIterator<*>;")]
			private SequenceIterator baseIterator;

			private Function function;

			private XPathContext context;

			// This is an item already read from baseIterator that starts the next group. It was
			// read while the previous group was being closed, so it must be kept between calls to
			// next.
			private Item pending;

			// Set once the last group has been returned. From then on next returns null without
			// reading baseIterator.
			private bool finished;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				8, 232, 61, 103, 167, 103, 103, 103
			})]
			[Signature("(Lnet/sf/saxon/om/SequenceIterator<*>;Lnet/sf/saxon/om/Function;Lnet/sf/saxon/expr/XPathContext;)V")]
			public GroupStartingFunctionIterator(SequenceIterator baseIterator, Function function, XPathContext context)
			{
				pending = null;
				finished = false;
				this.baseIterator = baseIterator;
				this.function = function;
				this.context = context;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Signature("(Ljava/util/List<Lnet/sf/saxon/om/Item<*>;>;)Lnet/sf/saxon/ma/arrays/SimpleArrayItem;")]
			[LineNumberTable(new byte[]
			{
				41, 127, 2, 97
			})]
			private SimpleArrayItem makeSimpleArray(java.util.List arrayMembers)
			{
				// Any XPathException from building the array is rethrown as an AssertionError, so
				// next does not report it as an XPath error.
				try
				{
					return SimpleArrayItem.makeSimpleArrayItem(new ListIterator(arrayMembers));
				}
				catch (XPathException exception)
				{
					XPathException mappedException = ByteCodeHelper.MapException<XPathException>(exception, ByteCodeHelper.MapFlags.NoRemap);
					java.lang.Throwable.suppressFillInStackTrace();
					throw new global::java.lang.AssertionError(mappedException);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				49, 109
			})]
			public virtual void close()
			{
				// Closing this iterator also closes the input iterator it reads from.
				baseIterator.close();
			}

			[Modifiers(Modifiers.Public | Modifiers.Synthetic | Modifiers.Bridge)]
			[LineNumberTable(50)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			global::net.sf.saxon.om.Item SequenceIterator.next()
			{
				return next();
			}

			public virtual int getProperties()
			{
				// No property flags are reported for this iterator.
				return 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				16, 104, 130, 102, 104, 173, 111, 127, 2, 108,
				99, 103, 138, 136, 98, 103, 103
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public virtual ArrayItem next()
			{
				// Example with the predicate "is even" over (1, 2, 3, 4): the first call returns
				// [1] and keeps 2 pending. The second returns [2, 3] and keeps 4. The third
				// reaches the end and returns [4], and the fourth returns null here.
				if (finished)
				{
					return null;
				}
				// Each group gets a fresh list, which starts with the item held back by the
				// previous call, if there is one.
				global::java.util.ArrayList arrayList = new global::java.util.ArrayList();
				if (pending != null)
				{
					arrayList.add(pending);
				}
				Item item;
				while ((item = baseIterator.next()) != null)
				{
					// The predicate is called with the current item as its only argument, and only
					// the first item of its result is tested for its effective boolean value.
					global::net.sf.saxon.om.Sequence expr = function.call(context, SequenceTool.fromItems(new Item[] { item }));
					if (ExpressionTool.effectiveBooleanValue(expr.head()) && !arrayList.isEmpty())
					{
						pending = item;
						// A match on the first item of a group simply starts that group, so no
						// empty array is returned.
						return makeSimpleArray(arrayList);
					}
					arrayList.add(item);
				}
				// Reached at the end of the input, where the remaining items form the last group.
				// With an empty input this path runs on the first call and returns one empty
				// array.
				pending = null;
				finished = true;
				return makeSimpleArray(arrayList);
			}

			[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
			public virtual void forEachOrFail(ItemConsumer consumer)
			{
				SequenceIterator.defaultForEachOrFail(this, consumer);
			}

			[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
			public virtual GroundedValue materialize()
			{
				return SequenceIterator.defaultMaterialize(this);
			}

			void System.IDisposable.Dispose()
			{
				close();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(32)]
		public GroupStarting()
		{
		}

		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<Lnet/sf/saxon/ma/arrays/ArrayItem;>;")]
		[LineNumberTable(new byte[]
		{
			159, 187, 100, 110
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			global::net.sf.saxon.om.Sequence baseSequence = arguments[0];
			global::net.sf.saxon.om.Function function = (global::net.sf.saxon.om.Function)(object)arguments[1].head();
			// The head of the second argument is taken as the predicate, and nothing is evaluated
			// until the LazySequence is read.
			return new LazySequence(new GroupStartingFunctionIterator(baseSequence.iterate(), function, context));
		}
	}
}
