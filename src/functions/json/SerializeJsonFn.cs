/*
 * Serializes an XPath sequence to a JSON string for a serialize-json() function. evaluateItem or
 * call reads the input and an optional options map, evalSerializeJson turns the options into a
 * Flags object, and writeSequence and writeItem recurse through the items, appending JSON text to
 * one FastStringBuffer. Empty sequences become null, single items map directly, longer sequences
 * become arrays, maps become arrays or objects depending on their keys, and other items go through
 * an optional fallback function. The Flags instance is shared by the whole recursion, so indent
 * and outdent must be called in matched pairs to bring depth and indentation back to their
 * starting values.
 */
using System;
using System.Text;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.serialize;
using net.sf.saxon.serialize.charcode;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.functions.map;

namespace com.weldelia.functions.json
{
    
    public class SerializeJsonFn : SystemFunctionCall, net.sf.saxon.expr.Callable
    {
        
        /// <summary>
        /// Builds a fresh Flags from the options map, so depth and indentation start at zero on
        /// every call, then serializes the whole input into one buffer. Options that are absent
        /// keep the defaults passed to the getters: escape true, indent false, spec "RFC4627".
        /// </summary>
        private net.sf.saxon.value.StringValue evalSerializeJson(net.sf.saxon.om.Sequence input, com.weldelia.functions.map.MapItem options, net.sf.saxon.expr.XPathContext context)
        {
            SerializeJsonFn.Flags flags = new SerializeJsonFn.Flags();
            flags.escape = (SerializeJsonFn.getBooleanOption(options, "escape", context, true));
            flags.indent = (SerializeJsonFn.getBooleanOption(options, "indent", context, false));
            string text = SerializeJsonFn.getOption(options, "spec", context, "RFC4627");
            // The spec string is compared against "RFC4627" in testTopLevel to decide whether
            // scalar top-level output is rejected.
            if (text != null)
            {
                flags.spec = text;
            }
            // The fallback must be exactly one function item. Anything else, including an empty
            // sequence, is rejected here rather than failing later inside writeItem.
            net.sf.saxon.om.Sequence fallbackOption = options.@get(new net.sf.saxon.value.StringValue("fallback"));
            if (fallbackOption != null)
            {
                net.sf.saxon.om.GroundedValue groundedValue = net.sf.saxon.om.SequenceTool.toGroundedValue(fallbackOption);
                if (groundedValue.getLength() != 1)
                {
                    string message = "fallback option in serialize-json() call must be a single item";
                    string code = "FOJS0002";
                    throw new net.sf.saxon.trans.XPathException(message, code);
                }
                net.sf.saxon.om.Item item = groundedValue.head();
                if (!(item is net.sf.saxon.om.FunctionItem))
                {
                    string message2 = "fallback option in serialize-json() call must be a function item";
                    string code2 = "FOJS0002";
                    throw new net.sf.saxon.trans.XPathException(message2, code2);
                }
                flags.fallback = (FunctionItem)item;
            }
            net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new net.sf.saxon.tree.util.FastStringBuffer(256);
            writeSequence(input, flags, fastStringBuffer, context);
            return new net.sf.saxon.value.StringValue(fastStringBuffer.condense());

        }

        
        /// <summary>
        /// Returns default_ when the key is absent. Otherwise it converts the value to a single
        /// item and casts it to BooleanValue. Any exception from that conversion or cast is turned
        /// into an FOJS0002 error naming the option.
        /// </summary>
        private static bool getBooleanOption(com.weldelia.functions.map.MapItem options, string name, net.sf.saxon.expr.XPathContext context, bool default_)
        {
            bool result = default_;
            net.sf.saxon.value.StringValue key = new net.sf.saxon.value.StringValue(name);
            net.sf.saxon.om.Sequence value = options.@get(key);
            if (value == null)
            {
                return result;
            }
            try
            {
                net.sf.saxon.om.Item item = net.sf.saxon.om.SequenceTool.asItem(value);
                result = ((net.sf.saxon.value.BooleanValue)item).getBooleanValue();
            }
            catch (Exception)
            {
                string message = new java.lang.StringBuilder().append("Value of ").append(name).append(" option must be an xs:boolean").toString();
                string code = "FOJS0002";
                throw new net.sf.saxon.trans.XPathException(message, code);
            }
            return result;
        }

        
        /// <summary>
        /// Works like getBooleanOption but accepts any single item and takes its string value, so a
        /// number such as 4627 would yield the string "4627". Only a failure to obtain a single
        /// item's string value raises FOJS0002.
        /// </summary>
        private static string getOption(com.weldelia.functions.map.MapItem options, string name, net.sf.saxon.expr.XPathContext context, string default_)
        {
            string result = default_;
            net.sf.saxon.value.StringValue key = new net.sf.saxon.value.StringValue(name);
            net.sf.saxon.om.Sequence value = options.@get(key);
            if (value == null)
            {
                return result;
            }
            try
            {
                net.sf.saxon.om.Item item = net.sf.saxon.om.SequenceTool.asItem(value);
                result = item.getStringValue();
            }
            catch (Exception)
            {
                string message = new java.lang.StringBuilder().append("Value of ").append(name).append(" option must be an xs:string").toString();
                string code = "FOJS0002";
                throw new net.sf.saxon.trans.XPathException(message, code);
            }
            return result;
        }

        
        /// <summary>
        /// Chooses the JSON shape from the sequence length: 0 gives null, 1 gives the item itself,
        /// and 2 or more give a JSON array. For example, (1, 'a') becomes [1,"a"].
        /// </summary>
        private void writeSequence(net.sf.saxon.om.Sequence input, SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer, net.sf.saxon.expr.XPathContext context)
        {
            net.sf.saxon.om.GroundedValue groundedValue = net.sf.saxon.om.SequenceTool.toGroundedValue(input);
            if (groundedValue.getLength() == 0)
            {
                // An empty sequence is still a scalar null, so it is rejected at the top level
                // under RFC4627 but allowed inside arrays and objects, where depth is above zero.
                this.testTopLevel(flags);
                buffer.append("null");
                return;
            }
            if (groundedValue.getLength() == 1)
            {
                this.writeItem(net.sf.saxon.om.SequenceTool.asItem(groundedValue), flags, buffer, context);
                return;
            }
            // The input is iterated again rather than reusing groundedValue. For inputs that are
            // already grounded this reads the same items.
            net.sf.saxon.om.SequenceIterator iterator = input.iterate();
            buffer.append('[');
            // indent raises depth, so the members written below pass testTopLevel even though they
            // are scalars.
            this.indent(flags, buffer);
            // num acts as a first-item flag, so a comma and line break are written before every
            // item except the first.
            int num = 1;
            net.sf.saxon.om.Item item;
            while ((item = iterator.next()) != null)
            {
                if (num != 0)
                {
                    num = 0;
                }
                else
                {
                    buffer.append(',');
                    this.nextline(flags, buffer);
                }
                this.writeItem(item, flags, buffer, context);
            }
            this.outdent(flags, buffer);
            buffer.append(']');
        }

        
        /// <summary>
        /// Rejects a scalar only at depth 0 and only for the RFC4627 spec. Any other spec string
        /// allows scalar top-level output.
        /// </summary>
        private void testTopLevel(SerializeJsonFn.Flags flags)
        {
            if (flags.depth == 0 && "RFC4627" == flags.spec)
            {
                string message = "Top level item in RFC 4627 JSON structure must be an object or array";
                string code = "FOJS0002";
                throw new net.sf.saxon.trans.XPathException(message, code);
            }
        }

        
        /// <summary>
        /// Dispatches on the item's runtime type. Only scalars call testTopLevel, because maps
        /// written as arrays or objects are always valid top-level JSON. Items that match no branch
        /// go to the fallback function, or raise FOJS0002 when none was given.
        /// </summary>
        private void writeItem(net.sf.saxon.om.Item item, SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer, net.sf.saxon.expr.XPathContext context)
        {
            net.sf.saxon.Configuration configuration = context.getConfiguration();
            net.sf.saxon.type.TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
            if (item == null)
            {
                this.testTopLevel(flags);
                buffer.append("null");
                return;
            }
            if (item is net.sf.saxon.value.BooleanValue)
            {
                this.testTopLevel(flags);
                buffer.append(!((net.sf.saxon.value.BooleanValue)item).getBooleanValue() ? "false" : "true");
                return;
            }
            if (item is net.sf.saxon.value.NumericValue)
            {
                this.testTopLevel(flags);
                string stringValue = item.getStringValue();
                // JSON has no literal for NaN or infinity, so those three lexical forms are
                // written as quoted strings. For example, xs:double('INF') becomes "INF" with its
                // quotes, while 1.5 stays 1.5.
                if ("NaN" != stringValue && "INF" != stringValue && "-INF" != stringValue)
                {
                    buffer.append(stringValue);
                    return;
                }
                buffer.append('"');
                buffer.append(stringValue);
                buffer.append('"');
                return;
            }
            // AnyURIValue is tested separately because it is a StringValue here. Excluding it
            // sends anyURI items to the fallback path instead of serializing them as strings.
            if (item is net.sf.saxon.value.StringValue && !(item is net.sf.saxon.value.AnyURIValue))
            {
                this.testTopLevel(flags);
                this.escape(item.getStringValue(), flags, buffer);
                return;
            }
            if (item is MapItem)
            {
                // A map that holds key 1 is written as an array whatever its declared key type.
                // For example, map{1:'a', 3:'c'} becomes ["a",null,"c"].
                if (((MapItem)item).@get(net.sf.saxon.value.IntegerValue.PLUS_ONE) != null)
                {
                    this.writeArray((MapItem)item, flags, buffer, context);
                    return;
                }
                // This check comes before the key-type tests, so an empty map always becomes {}
                // and never reaches writeArray.
                if (((MapItem)item).size() == 0)
                {
                    buffer.append("{}");
                    return;
                }
                // Maps whose key type is neither xs:integer nor xs:string, such as maps with mixed
                // key types, skip both branches and fall through to the fallback.
                net.sf.saxon.type.AtomicType keyType = ((MapItem)item).getKeyType();
                if (keyType == net.sf.saxon.type.BuiltInAtomicType.INTEGER)
                {
                    this.writeArray((MapItem)item, flags, buffer, context);
                    return;
                }
                if (keyType == net.sf.saxon.type.BuiltInAtomicType.STRING)
                {
                    this.writeMap((MapItem)item, flags, buffer, context);
                    return;
                }
            }
            if (flags.fallback == null)
            {
                string message = new java.lang.StringBuilder().append("No JSON mapping defined for ").append(net.sf.saxon.om.SequenceTool.getItemType(item, typeHierarchy)).toString();
                string code = "FOJS0002";
                throw new net.sf.saxon.trans.XPathException(message, code);
            }
            // The fallback receives the original item as its only argument. Its result is
            // materialized into a SequenceExtent so that its length can be checked before writing.
            net.sf.saxon.om.Sequence sequence = flags.fallback.call(context, new net.sf.saxon.om.Sequence[]
            {
                item
            });
            net.sf.saxon.value.SequenceExtent sequenceExtent = new net.sf.saxon.value.SequenceExtent(sequence.iterate());
            // A single-item result must be a string, number, boolean or a map with integer or
            // string keys. Results of zero or several items skip this check and are written by
            // writeSequence as null or as an array.
            if (sequenceExtent.getLength() == 1L)
            {
                net.sf.saxon.om.Item item2 = net.sf.saxon.om.SequenceTool.asItem(sequenceExtent);
                if (!(item2 is net.sf.saxon.value.StringValue) && !(item2 is net.sf.saxon.value.NumericValue) && !(item2 is net.sf.saxon.value.BooleanValue))
                {
                    bool mapped = false;
                    if (item2 is MapItem)
                    {
                        net.sf.saxon.type.AtomicType keyType2 = ((MapItem)item2).getKeyType();
                        net.sf.saxon.type.AtomicType atomicType = keyType2;
                        mapped = keyType2 == net.sf.saxon.type.BuiltInAtomicType.INTEGER || atomicType == net.sf.saxon.type.BuiltInAtomicType.STRING;
                    }
                    if (!mapped)
                    {
                        string message3 = new java.lang.StringBuilder().append("No JSON mapping defined for fallback value ").append(net.sf.saxon.om.SequenceTool.getItemType(item, typeHierarchy)).toString();
                        string code3 = "FOJS0002";
                        throw new net.sf.saxon.trans.XPathException(message3, code3);
                    }
                }
            }
            // Writing the fallback result recurses through writeSequence with the same Flags. A
            // fallback that returns another unmappable item is therefore passed to the fallback
            // again.
            this.writeSequence(sequenceExtent, flags, buffer, context);
        }

        
        /// <summary>
        /// Opens a nesting level by raising depth on every call. When indenting is on, it also
        /// starts a new line indented two more spaces. After one call from depth 0 the buffer gets
        /// a newline plus 2 spaces, and a nested call gets 4.
        /// </summary>
        public virtual void indent(SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer)
        {
            flags.depth++;
            if (flags.indent)
            {
                buffer.append("\n");
                flags.indentation += 2;
                for (int num = 0; num < flags.indentation; num++)
                {
                    buffer.append(' ');
                }
            }
        }

        
        /// <summary>
        /// Writes the separator line between members at the current indentation without changing
        /// depth. When indent is off it writes nothing, so the output stays on one line.
        /// </summary>
        public virtual void nextline(SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer)
        {
            if (flags.indent)
            {
                buffer.append("\n");
                for (int num = 0; num < flags.indentation; num++)
                {
                    buffer.append(' ');
                }
            }
        }

        
        /// <summary>
        /// Mirrors indent. The line before the closing bracket uses the reduced indentation, so a
        /// closing bracket at depth 1 lines up with the opening one at column 0.
        /// </summary>
        public virtual void outdent(SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer)
        {
            if (flags.indent)
            {
                buffer.append("\n");
                flags.indentation -= 2;
                for (int num = 0; num < flags.indentation; num++)
                {
                    buffer.append(' ');
                }
            }
            flags.depth--;
        }

        
        private void escape(string @string, SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer)
        {
            buffer.append('"');
            if (flags.escape)
            {
                for (int i = 0; i < @string.Length; i++)
                {
                    int num = (int)@string[i];
                    switch (num)
                    {
                        case 8:
                            buffer.append("\\b");
                            break;
                        case 9:
                            buffer.append("\\t");
                            break;
                        case 10:
                            buffer.append("\\n");
                            break;
                        case 12:
                            buffer.append("\\f");
                            break;
                        case 13:
                            buffer.append("\\r");
                            break;
                        case 34:
                            buffer.append("\\\"");
                            break;
                        case 92:
                            buffer.append("\\\\");
                            break;
                        default:
                            if (UTF16CharacterSet.isSurrogate(num))
                            {
                                buffer.append("\\u");
                                buffer.append(java.lang.Integer.toHexString(num));
                            }
                            else
                            {
                                buffer.append((char)num);
                            }
                            break;
                    }
                }
            }
            else
            {
                buffer.append(@string);
            }
            buffer.append('"');
        }

        
        /// <summary>
        /// Writes the map in two passes. The first pass validates that every key is a positive
        /// integer and finds the largest key. The second writes positions 1 up to that maximum in
        /// order, putting null where a key is missing. Keys 2 and 4 give [null,v2,null,v4].
        /// </summary>
        private void writeArray(com.weldelia.functions.map.MapItem map, SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer, net.sf.saxon.expr.XPathContext context)
        {
            buffer.append('[');
            this.indent(flags, buffer);
            // Starting from long.MinValue means any valid key raises num on its first comparison,
            // so num always ends as the largest key.
            long num = long.MinValue;
            java.util.Iterator iterator = map.iterator();
            while (iterator.hasNext())
            {
                com.weldelia.functions.map.KeyValuePair keyValuePair = (com.weldelia.functions.map.KeyValuePair)iterator.next();
                if (!(keyValuePair.key is net.sf.saxon.value.IntegerValue))
                {
                    throw new net.sf.saxon.trans.XPathException("Cannot serialize a map with non-integer keys as an array", "FOJS0002");
                }
                long num2 = ((net.sf.saxon.value.IntegerValue)keyValuePair.key).longValue();
                if (num2 <= 0L)
                {
                    string message = "Cannot serialize a map with non-positive integer keys";
                    string code = "FOJS0002";
                    throw new net.sf.saxon.trans.XPathException(message, code);
                }
                if (num2 > num)
                {
                    num = num2;
                }
            }
            for (long num3 = 1L; num3 <= num; num3 += 1L)
            {
                if (num3 != 1L)
                {
                    buffer.append(',');
                    this.nextline(flags, buffer);
                }
                net.sf.saxon.value.IntegerValue key = net.sf.saxon.value.Int64Value.makeIntegerValue(num3);
                net.sf.saxon.om.Sequence sequence = map.@get(key);
                // A missing key becomes null. A key whose value is an empty sequence also becomes
                // null, through writeSequence at depth above zero.
                if (sequence != null)
                {
                    this.writeSequence(sequence, flags, buffer, context);
                }
                else
                {
                    buffer.append("null");
                }
            }
            this.outdent(flags, buffer);
            buffer.append(']');
        }

        
        /// <summary>
        /// Writes members in the map iterator's order. Every key must be a string, and a non-string
        /// key raises an XPathException that carries no FOJS0002 code. Keys pass through escape, so
        /// the escape option applies to them as well as to values.
        /// </summary>
        private void writeMap(com.weldelia.functions.map.MapItem map, SerializeJsonFn.Flags flags, net.sf.saxon.tree.util.FastStringBuffer buffer, net.sf.saxon.expr.XPathContext context)
        {
            buffer.append('{');
            this.indent(flags, buffer);
            bool flag = true;
            java.util.Iterator iterator = map.iterator();
            while (iterator.hasNext())
            {
                com.weldelia.functions.map.KeyValuePair keyValuePair = (com.weldelia.functions.map.KeyValuePair)iterator.next();
                if (!(keyValuePair.key is net.sf.saxon.value.StringValue))
                {
                    string message = "Key in map must be a string";
                    throw new net.sf.saxon.trans.XPathException(message);
                }
                if (flag)
                {
                    flag = false;
                }
                else
                {
                    buffer.append(',');
                    this.nextline(flags, buffer);
                }
                this.escape(keyValuePair.key.getStringValue(), flags, buffer);
                // Indented output puts spaces around the colon, for example "a" : 1, while compact
                // output writes "a":1.
                if (flags.indent)
                {
                    buffer.append(" : ");
                }
                else
                {
                    buffer.append(':');
                }
                this.writeSequence(keyValuePair.value, flags, buffer, context);
            }
            this.outdent(flags, buffer);
            buffer.append('}');
        }

        
        /// <summary>
        /// Entry point for direct expression evaluation. The first argument is fully materialized
        /// before serializing, and a call with one argument uses an empty HashTrieMap, so every
        /// option takes its default.
        /// </summary>
        public override net.sf.saxon.om.Item evaluateItem(net.sf.saxon.expr.XPathContext context)
        {
            net.sf.saxon.om.SequenceIterator arg = this.argument[0].iterate(context);
            com.weldelia.functions.map.MapItem options;
            if (this.getNumberOfArguments() == 2)
            {
                options = (com.weldelia.functions.map.MapItem)this.argument[1].evaluateItem(context);
            }
            else
            {
                options = new com.weldelia.functions.map.HashTrieMap(context);
            }
            net.sf.saxon.om.GroundedValue input = net.sf.saxon.value.SequenceExtent.makeSequenceExtent(arg);
            return this.evalSerializeJson(input, options, context);
        }

        
        /// <summary>
        /// Entry point for the Callable interface, where arguments arrive already evaluated. The
        /// options map is the head of the second argument, and a missing second argument yields an
        /// empty map as in evaluateItem.
        /// </summary>
        public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
        {
            com.weldelia.functions.map.MapItem options;
            if (this.getNumberOfArguments() == 2)
            {
                options = (com.weldelia.functions.map.MapItem)arguments[1].head();
            }
            else
            {
                options = new com.weldelia.functions.map.HashTrieMap(context);
            }
            net.sf.saxon.om.Sequence arguments2 = arguments[0];
            return this.evalSerializeJson(arguments2, options, context);
        }

        
        public SerializeJsonFn()
        {
        }

        
        /// <summary>
        /// Holds the mutable state of one serialization. The option fields are set once in
        /// evalSerializeJson. indentation, counted in spaces, and depth, the number of open arrays
        /// and objects, change during recursion through indent and outdent.
        /// </summary>
        public sealed class Flags : java.lang.Object
        {
            public bool escape;
            public bool indent;
            public string spec;
            public net.sf.saxon.om.FunctionItem fallback;
            public int indentation;
            public int depth;

            
            internal Flags()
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
