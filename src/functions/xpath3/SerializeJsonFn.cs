/*
 * Serializes an XPath sequence to a JSON string for a serialize-json() function call. Both
 * `evaluateItem` and `call` read the input sequence and an options map, using an empty map when
 * only one argument is given. They then hand off to `evalSerializeJson`, which turns the options
 * into a `Flags` object. `writeSequence`, `writeItem`, `writeArray` and `writeMap` call each other
 * recursively and append text to one shared buffer. The shared `Flags` instance carries the
 * nesting depth and indentation between calls, so every `indent` must be matched by one `outdent`.
 */
namespace com.weldelia.functions.xpath3
{
	using EditorBrowsable = global::System.ComponentModel.EditorBrowsableAttribute;
	using EditorBrowsableState = global::System.ComponentModel.EditorBrowsableState;
	using NameSigAttribute = global::IKVM.Attributes.NameSigAttribute;
	using ThrowsAttribute = global::IKVM.Attributes.ThrowsAttribute;
	
	
	
	[global::System.Serializable()]
	public class SerializeJsonFn : net.sf.saxon.functions.SystemFunctionCall, net.sf.saxon.expr.Callable
	{
		public static void  InitializeStatics()
		{
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private net.sf.saxon.value.StringValue  evalSerializeJson(net.sf.saxon.om.SequenceIterator a, com.weldelia.functions.map.MapItem b, net.sf.saxon.expr.XPathContext c)
		{
			// Grounding the iterator lets `writeSequence` check the item count before writing
			// anything.
			net.sf.saxon.om.GroundedValue d = net.sf.saxon.value.SequenceExtent.makeSequenceExtent(a);
			global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags e = new global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags(null);
			e.escape = getBooleanOption(b, "escape", c, true);
			e.indent = getBooleanOption(b, "indent", c, false);
			string f = getOption(b, "spec", c, "RFC4627");
			// `getOption` already substitutes the default, so this check only keeps the
			// constructor's value of `spec` if the lookup produced a null string.
			if ((System.Object) (f) != null)
			{
				e.spec = f;
			}
			net.sf.saxon.om.Sequence g = b.get((net.sf.saxon.value.StringValue) new net.sf.saxon.value.StringValue("fallback"), c);
			if (g != null)
			{
				net.sf.saxon.om.GroundedValue h = net.sf.saxon.om.SequenceTool.toGroundedValue(g);
				if (h.getLength() != 1)
				{
					throw new net.sf.saxon.trans.XPathException("fallback option in serialize-json() call must be a single item", "FOJS0002");
				}
				net.sf.saxon.om.Item i = h.head();
				if (i is net.sf.saxon.om.FunctionItem)
				{
					e.fallback = (net.sf.saxon.om.FunctionItem) i;
				}
				else
				{
					throw new net.sf.saxon.trans.XPathException("fallback option in serialize-json() call must be a function item", "FOJS0002");
				}
			}
			net.sf.saxon.tree.util.FastStringBuffer j = new net.sf.saxon.tree.util.FastStringBuffer(256);
			writeSequence(d, e, j, c);
			return new net.sf.saxon.value.StringValue(((net.sf.saxon.tree.util.FastStringBuffer) j).condense());
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private static  bool getBooleanOption(com.weldelia.functions.map.MapItem a, string b, net.sf.saxon.expr.XPathContext c, bool d)
		{
			int e = d?1:0;
			net.sf.saxon.om.Sequence f = a.get((net.sf.saxon.value.StringValue) new net.sf.saxon.value.StringValue(b), c);
			if (f == null)
			{
				return e != 0;
			}
			try
			{
				net.sf.saxon.om.Item g = net.sf.saxon.om.SequenceTool.asItem(f);
				int h = ((net.sf.saxon.value.BooleanValue) g).getBooleanValue()?1:0;
				return h != 0;
			}
			catch (global::System.Exception ex)
			{
				if (global::IKVM.Runtime.ByteCodeHelper.MapException<global::java.lang.Exception>(ex, global::IKVM.Runtime.ByteCodeHelper.MapFlags.Unused) == null)
				{
					throw;
				}
			}
			throw new net.sf.saxon.trans.XPathException("Value of " + b + " option must be an xs:boolean", "FOJS0002");
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private static  string getOption(com.weldelia.functions.map.MapItem a, string b, net.sf.saxon.expr.XPathContext c, string d)
		{
			net.sf.saxon.om.Sequence e = a.get((net.sf.saxon.value.StringValue) new net.sf.saxon.value.StringValue(b), c);
			if (e == null)
			{
				return d;
			}
			try
			{
				net.sf.saxon.om.Item f = net.sf.saxon.om.SequenceTool.asItem(e);
				string g = f.getStringValue();
				return g;
			}
			catch (global::System.Exception ex)
			{
				if (global::IKVM.Runtime.ByteCodeHelper.MapException<global::java.lang.Exception>(ex, global::IKVM.Runtime.ByteCodeHelper.MapFlags.Unused) == null)
				{
					throw;
				}
			}
			throw new net.sf.saxon.trans.XPathException("Value of " + b + " option must be an xs:string", "FOJS0002");
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private  void  writeSequence(net.sf.saxon.om.Sequence a, global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags b, net.sf.saxon.tree.util.FastStringBuffer c, net.sf.saxon.expr.XPathContext d)
		{
			net.sf.saxon.om.GroundedValue e = net.sf.saxon.om.SequenceTool.toGroundedValue(a);
			if (e.getLength() == 0)
			{
				// An empty sequence at depth 0 is rejected under RFC4627 before "null" is written.
				testTopLevel(b);
				c.append("null");
			}
			else if (e.getLength() == 1)
			{
				writeItem(net.sf.saxon.om.SequenceTool.asItem(e), b, c, d);
			}
			else
			{
				net.sf.saxon.om.SequenceIterator f = a.iterate();
				c.append('[');
				// `indent` also raises `depth`, so items inside this array pass `testTopLevel`
				// even though they are scalars.
				indent(b, c);
				bool g = true;
				net.sf.saxon.om.Item h;
				while ((h = f.next()) != null)
				{
					if (g)
					{
						g = false;
					}
					else
					{
						c.append(',');
						nextline(b, c);
					}
					writeItem(h, b, c, d);
				}
				outdent(b, c);
				c.append(']');
			}
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private  void  testTopLevel(global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags a)
		{
			if (a.depth == 0 && global::java.lang.String.instancehelper_equals(a.spec, "RFC4627"))
			{
				throw new net.sf.saxon.trans.XPathException("Top level item in RFC 4627 JSON structure must be an object or array", "FOJS0002");
			}
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private  void  writeItem(net.sf.saxon.om.Item a, global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags b, net.sf.saxon.tree.util.FastStringBuffer c, net.sf.saxon.expr.XPathContext d)
		{
			net.sf.saxon.type.TypeHierarchy e = d.getConfiguration().getTypeHierarchy();
			if (a == null)
			{
				testTopLevel(b);
				c.append("null");
				return;
			}
			if (a is net.sf.saxon.value.BooleanValue)
			{
				testTopLevel(b);
				c.append(((net.sf.saxon.value.BooleanValue) a).getBooleanValue() == false?"false":"true");
				return;
			}
			if (a is net.sf.saxon.value.NumericValue)
			{
				testTopLevel(b);
				string f = a.getStringValue();
				// JSON has no literals for these three values, so they are written as quoted
				// strings such as "INF".
				if (global::java.lang.String.instancehelper_equals(f, "NaN") || global::java.lang.String.instancehelper_equals(f, "INF") || global::java.lang.String.instancehelper_equals(f, "-INF"))
				{
					c.append('"');
					c.append(f);
					c.append('"');
				}
				else
				{
					c.append(f);
				}
				return;
			}
			if (a is net.sf.saxon.value.StringValue && !(a is net.sf.saxon.value.AnyURIValue))
			{
				testTopLevel(b);
				escape(a.getStringValue(), b, c);
				return;
			}
			// Maps are checked in this order: maps using the special array collation name are
			// arrays, empty maps become "{}", xs:integer keys make an array, and xs:string keys
			// make an object. Any other key type falls through to the fallback path below.
			if (a is com.weldelia.functions.map.MapItem)
			{
				if (global::java.lang.String.instancehelper_equals(((com.weldelia.functions.map.MapItem) a).getCollationName(), "http://saxon.sf.net/json/array-collation"))
				{
					writeArray((com.weldelia.functions.map.MapItem) a, b, c, d);
					return;
				}
				// Because this test follows the collation test, an empty map using the array
				// collation still reaches `writeArray` and comes out as "[]".
				if (((com.weldelia.functions.map.MapItem) a).size() == 0)
				{
					c.append("{}");
					return;
				}
				net.sf.saxon.type.AtomicType g = ((com.weldelia.functions.map.MapItem) a).getKeyType(e);
				if (global::java.lang.Object.instancehelper_equals((object) g, (object) net.sf.saxon.type.BuiltInAtomicType.INTEGER))
				{
					writeArray((com.weldelia.functions.map.MapItem) a, b, c, d);
					return;
				}
				if (global::java.lang.Object.instancehelper_equals((object) g, (object) net.sf.saxon.type.BuiltInAtomicType.STRING))
				{
					writeMap((com.weldelia.functions.map.MapItem) a, b, c, d);
					return;
				}
			}
			if (b.fallback != null)
			{
				// The fallback receives the unmappable item, and its result is written through
				// `writeSequence`. An empty result therefore becomes null, and several items
				// become an array.
				net.sf.saxon.om.Sequence h = b.fallback.call(d, new net.sf.saxon.om.Sequence[]{a});
				net.sf.saxon.value.SequenceExtent i = new net.sf.saxon.value.SequenceExtent(h.iterate());
				// Only a single-item result is type-checked here. It must be a string, number,
				// boolean, or map with integer or string keys.
				if (i.getLength() == 1)
				{
					net.sf.saxon.om.Item j = net.sf.saxon.om.SequenceTool.asItem(i);
					if (!(j is net.sf.saxon.value.StringValue || j is net.sf.saxon.value.NumericValue || j is net.sf.saxon.value.BooleanValue || (j is com.weldelia.functions.map.MapItem && ((global::java.lang.Object.instancehelper_equals((object) ((com.weldelia.functions.map.MapItem) j).getKeyType(e), (object) net.sf.saxon.type.BuiltInAtomicType.INTEGER) || global::java.lang.Object.instancehelper_equals((object) ((com.weldelia.functions.map.MapItem) j).getKeyType(e), (object) net.sf.saxon.type.BuiltInAtomicType.STRING))))))
					{
						throw new net.sf.saxon.trans.XPathException("No JSON mapping defined for fallback value " + net.sf.saxon.om.SequenceTool.getItemType(a, d.getConfiguration().getTypeHierarchy()), "FOJS0002");
					}
				}
				writeSequence(i, b, c, d);
			}
			else
			{
				throw new net.sf.saxon.trans.XPathException("No JSON mapping defined for " + net.sf.saxon.om.SequenceTool.getItemType(a, d.getConfiguration().getTypeHierarchy()), "FOJS0002");
			}
		}
		
		public virtual void  indent(global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer)
		{
			flags.depth++;
			if (flags.indent)
			{
				buffer.append('\n');
				flags.indentation += 2;
				int c = 0;
				while (c < flags.indentation)
				{
					buffer.append(' ');
					c++;
				}
			}
		}
		
		public virtual void  nextline(global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer)
		{
			if (flags.indent)
			{
				buffer.append('\n');
				int c = 0;
				while (c < flags.indentation)
				{
					buffer.append(' ');
					c++;
				}
			}
		}
		
		public virtual void  outdent(global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer)
		{
			if (flags.indent)
			{
				buffer.append('\n');
				flags.indentation -= 2;
				int c = 0;
				while (c < flags.indentation)
				{
					buffer.append(' ');
					c++;
				}
			}
			flags.depth--;
		}
		
		private  void  escape(string a, global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags b, net.sf.saxon.tree.util.FastStringBuffer c)
		{
			c.append('"');
			if (b.escape)
			{
				int d = 0;
				while (d < global::java.lang.String.instancehelper_length(a))
				{
					// Works on UTF-16 code units, so a supplementary character arrives as two
					// separate surrogate units.
					int e = global::java.lang.String.instancehelper_charAt(a, d);
					switch (e)
					{
						case 8: 
						{
							c.append("\\b");
							break;
						}
						
						case 9: 
						{
							c.append("\\t");
							break;
						}
						
						case 10: 
						{
							c.append("\\n");
							break;
						}
						
						case 12: 
						{
							c.append("\\f");
							break;
						}
						
						case 13: 
						{
							c.append("\\r");
							break;
						}
						
						case 34: 
						{
							c.append("\\\"");
							break;
						}
						
						case 92: 
						{
							c.append("\\\\");
							break;
						}
						
						default: 
						{
							if (net.sf.saxon.serialize.charcode.UTF16CharacterSet.isSurrogate(e))
							{
								c.append("\\u");
								c.append(global::java.lang.Integer.toHexString(e));
							}
							else
							{
								c.append((char) e);
							}
							break;
						}
					}
					d++;
				}
			}
			else
			{
				c.append(a);
			}
			c.append('"');
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private  void  writeArray(com.weldelia.functions.map.MapItem a, global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags b, net.sf.saxon.tree.util.FastStringBuffer c, net.sf.saxon.expr.XPathContext d)
		{
			c.append('[');
			indent(b, c);
			net.sf.saxon.tree.iter.UnfailingIterator e = a.keys();
			// Starting at `Int64.MinValue` means a map with no keys leaves the loop below empty,
			// producing "[]".
			long f = global::System.Int64.MinValue;
			net.sf.saxon.value.AtomicValue g;
			while ((g = (net.sf.saxon.value.AtomicValue) ((net.sf.saxon.om.SequenceIterator) e).next()) != null)
			{
				long h = ((net.sf.saxon.value.IntegerValue) g).longValue();
				if (h < 1L)
				{
					throw new net.sf.saxon.trans.XPathException("Cannot serialize a map with non-positive integer keys", "FOJS0002");
				}
				if (h > f)
				{
					f = h;
				}
			}
			for (long h = 1L; h <= f; h++)
			{
				if (h != 1L)
				{
					c.append(',');
					nextline(b, c);
				}
				net.sf.saxon.value.Int64Value i = net.sf.saxon.value.Int64Value.makeIntegerValue(h);
				net.sf.saxon.om.Sequence j = a.get(i, d);
				if (j == null)
				{
					c.append("null");
				}
				else
				{
					writeSequence(j, b, c, d);
				}
			}
			outdent(b, c);
			c.append(']');
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		private  void  writeMap(com.weldelia.functions.map.MapItem a, global::com.weldelia.functions.xpath3.SerializeJsonFn.Flags b, net.sf.saxon.tree.util.FastStringBuffer c, net.sf.saxon.expr.XPathContext d)
		{
			c.append('{');
			indent(b, c);
			net.sf.saxon.tree.iter.UnfailingIterator e = a.keys();
			bool f = true;
			net.sf.saxon.value.AtomicValue g;
			while ((g = (net.sf.saxon.value.AtomicValue) ((net.sf.saxon.om.SequenceIterator) e).next()) != null)
			{
				if (!(g is net.sf.saxon.value.StringValue))
				{
					// This error carries no FOJS0002 code, unlike the other failures in this
					// class.
					throw new net.sf.saxon.trans.XPathException("Key in map must be a string");
				}
				if (f)
				{
					f = false;
				}
				else
				{
					c.append(',');
					nextline(b, c);
				}
				escape(g.getStringValue(), b, c);
				if (b.indent)
				{
					c.append(" : ");
				}
				else
				{
					c.append(':');
				}
				net.sf.saxon.om.Sequence h = a.get(g, d);
				writeSequence(h, b, c, d);
			}
			outdent(b, c);
			c.append('}');
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual net.sf.saxon.value.StringValue  evaluateItem(net.sf.saxon.expr.XPathContext context)
		{
			net.sf.saxon.om.SequenceIterator a = argument[0].iterate(context);
			com.weldelia.functions.map.MapItem b;
			if (getNumberOfArguments() == 2)
			{
				b = (com.weldelia.functions.map.MapItem) argument[1].evaluateItem(context);
			}
			else
			{
				b = new com.weldelia.functions.map.ImmutableMap();
			}
			return evalSerializeJson(a, b, context);
		}
		
		public SerializeJsonFn() : 
				base()
		{
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public override net.sf.saxon.om.Sequence  call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			net.sf.saxon.om.SequenceIterator a = (arguments[0]).iterate();
			com.weldelia.functions.map.MapItem b;
			if (getNumberOfArguments() == 2)
			{
				b = (com.weldelia.functions.map.MapItem) (arguments[1]).head();
			}
			else
			{
				b = new com.weldelia.functions.map.ImmutableMap();
			}
			return evalSerializeJson(a, b, context);
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		[NameSig("evaluateItem", "(Lnet.sf.saxon.expr.XPathContext;)Lnet.sf.saxon.om.Item;")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual net.sf.saxon.om.Item  EvaluateItemAsItem(net.sf.saxon.expr.XPathContext x0)
		{
			net.sf.saxon.value.StringValue value_004F = evaluateItem(x0);
			return value_004F;
		}
		
		protected SerializeJsonFn(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
				base(info, context)
		{
		}
		
		/// <summary>
		/// Lets `evalSerializeJson` reach the private `Flags` constructor through the internal one
		/// taking this marker, which it calls with null.
		/// </summary>
		internal sealed class ConstructorMarker : global::java.lang.Object
		{
			internal ConstructorMarker()
			{
				
			}
		}
		
		/// <summary>
		/// Mutable per-call state for one serialization. The option fields are set once in
		/// `evalSerializeJson`. `indentation` counts spaces and `depth` counts open arrays or
		/// objects, and both are changed only by `indent` and `outdent`.
		/// </summary>
		public sealed class Flags : global::java.lang.Object
		{
			public bool escape;
			
			public bool indent;
			
			public string spec;
			
			public net.sf.saxon.om.FunctionItem fallback;
			
			public int indentation;
			
			public int depth;
			
			internal Flags(global::com.weldelia.functions.xpath3.SerializeJsonFn.ConstructorMarker a_1) : 
					this()
			{
				
			}
			
			/// <summary>
			/// These defaults match those in `evalSerializeJson`, so `escape`, `indent` and `spec`
			/// end up with the same values whether or not those options are given.
			/// </summary>
			private Flags() : 
					base()
			{
				this.escape = true;
				this.indent = false;
				this.spec = "RFC4627";
				this.fallback = null;
				this.indentation = 0;
				this.depth = 0;
			}
		}
	}
}
