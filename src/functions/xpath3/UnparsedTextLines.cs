/*
 * Implements unparsed-text-lines on top of Saxon's UnparsedText. The href is resolved against the
 * expression's static base URI, and an UnparsedTextIterator is built over the resource, with an
 * optional encoding as the second argument. call wraps that iterator lazily for the Callable path,
 * while iterate evaluates the argument expressions itself; both reach evalUnparsedTextLines.
 * Static helpers check URIs, read a Reader into a string while rejecting characters the
 * NameChecker disallows, and turn IOExceptions into FOUT errors. The readFile override opens the
 * resource through the controller's resolver and applies these helpers.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using j = global::java;

namespace com.weldelia.functions.xpath3
{

    [Implements(new string[] {
        "net.sf.saxon.expr.Callable"
    })]
    [Serializable]
    public class UnparsedTextLines : net.sf.saxon.functions.UnparsedText, net.sf.saxon.expr.Callable
    {
        // Empty. Calling it forces the static constructor to run if it hasn't already.
        [SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
        public static void TypeInitializerTrigger()
        {
        }

        // Shared final step of call and iterate. A non-null href is resolved and checked by
        // getAbsoluteURI, whose errors propagate unchanged, and the lines come from an
        // UnparsedTextIterator that is handed this expression.
        [LineNumberTable(new byte[]
        {
            34, 99, 130, 103, 109
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        private net.sf.saxon.om.SequenceIterator evalUnparsedTextLines(net.sf.saxon.value.StringValue stringValue, string encoding, net.sf.saxon.expr.XPathContext context)
        {
            // With no href item there is no file to open, so an empty sequence is returned.
            if (stringValue == null)
            {
                return net.sf.saxon.tree.iter.EmptyIterator.getInstance();
            }
            string text = stringValue.getStringValue();
            // Resolution uses this expression's base URI. For example, href b.txt with base
            // file:/data/a.xsl gives file:/data/b.txt.
            j.net.URI uRI = UnparsedTextLines.getAbsoluteURI(text, this.getExpressionBaseURI());
            // encoding is null when only one argument was given, and it is passed on as is.
            return new net.sf.saxon.tree.iter.UnparsedTextIterator(uRI, context, encoding, this);
        }

        // Resolves href against baseURI. The result must be a syntactically valid URI without a
        // fragment, and either failure raises FOUT1170. Its text must then pass
        // EscapeURI.checkPercentEncoding, whose exception passes straight through.
        [LineNumberTable(new byte[]
        {
            82, 250, 69, 226, 
            60, 97, 127, 18, 107, 167, 
            104, 108, 108, 232, 71, 107
        })]
        [ThrowsAttribute(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static j.net.URI getAbsoluteURI(string href, string baseURI)
        {
            j.net.URI uRI;
            try
            {
                uRI = net.sf.saxon.functions.ResolveURI.makeAbsolute(href, baseURI);
            }
            catch (j.net.URISyntaxException ex2)
            {
                // The message has the form reason: input, built from the parser's exception, which
                // is kept as the cause.
                net.sf.saxon.trans.XPathException ex3 = new net.sf.saxon.trans.XPathException(new j.lang.StringBuilder().append(ex2.getReason()).append(": ").append(ex2.getInput()).toString(), ex2);
                ex3.setErrorCode("FOUT1170");
                throw ex3;
            }
            // For example, data.txt#top resolves without error but is rejected here.
            if (uRI.getFragment() != null)
            {
                net.sf.saxon.trans.XPathException ex4 = new net.sf.saxon.trans.XPathException("URI for unparsed-text() must not contain a fragment identifier");
                ex4.setErrorCode("FOUT1170");
                throw ex4;
            }
            // Checks the escapes in the string form of the resolved URI, not in the href as
            // written.
            net.sf.saxon.functions.EscapeURI.checkPercentEncoding(uRI.toString());
            return uRI;
        }

        // Reads the reader to its end in blocks of up to 2048 chars. It joins surrogate pairs into
        // one code point, checks every character, and drops a leading U+FEFF from the first block.
        // It returns the whole text and closes the reader once the end is reached.
        [LineNumberTable(new byte[]
        {
            160, 70, 107, 107, 130, 98, 131, 111,
            101, 133, 108, 108, 102, 100, 131, 102,
            105, 102, 111, 131, 108, 140, 106, 159,
            48, 108, 136, 101, 99, 98, 138, 145,
            175, 175, 102
        })]
        [ThrowsAttribute(new string[]
        {
            "java.io.IOException",
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static j.lang.CharSequence readFile(net.sf.saxon.om.NameChecker checker, j.io.Reader reader)
        {
            net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer =
                new net.sf.saxon.tree.util.FastStringBuffer(1024);
            // One slot larger than the 2048 chars read per block. This leaves room for one more
            // char when a block ends with a high surrogate.
            char[] array = new char[2049];
            // Stays true until the first block is appended; only that block is checked for a
            // leading U+FEFF.
            bool flag = true;
            // Line and column of the current character, used only in the error message.
            int num = 1;
            int num2 = 1;
            for (;;)
            {
                // read may return fewer than 2048 chars, and returns -1 at the end of input.
                int num3 = reader.read(array, 0, 2048);
                if (num3 < 0)
                {
                    break;
                }
                int num4 = 0;
                while (num4 < num3)
                {
                    int num5 = array[num4++];
                    // A line feed (10) moves to the next line and restarts the column count.
                    if (num5 == 10)
                    {
                        num++;
                        num2 = 0;
                    }
                    num2++;
                    // A high surrogate is joined with the char after it, so the check below sees
                    // one code point above U+FFFF; for example, D83D followed by DE00 becomes
                    // 1F600.
                    if (net.sf.saxon.serialize.charcode.UTF16CharacterSet.isHighSurrogate(num5))
                    {
                        // When the pair is split across a block boundary, the next char is read
                        // and added to the end of this block so the low surrogate is kept with it.
                        if (num4 == num3)
                        {
                            int next = reader.read();
                            if (next >= 0)
                            {
                                array[num3++] = (char)next;
                            }
                        }
                        // If the input ended right after the high surrogate, nothing follows, and
                        // the lone surrogate is checked as it is.
                        if (num4 < num3)
                        {
                            int c = array[num4++];
                            num5 = net.sf.saxon.serialize.charcode.UTF16CharacterSet.combinePair((char)num5, (char)c);
                        }
                    }
                    // The NameChecker passed in decides which characters are allowed.
                    if (!checker.isValidChar(num5))
                    {
                        // The message gives the line, the column and the code point in hex under
                        // code FOUT1190; for example, code point 0x1 appears as value=hex 1.
                        net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException(new j.lang.StringBuilder().append("The unparsed-text file contains a character that is illegal in XML (line=").append(num).append(" column=").append(num2).append(" value=hex ").append(j.lang.Integer.toHexString(num5)).append(')').toString());
                        ex.setErrorCode("FOUT1190");
                        throw ex;
                    }
                }
                if (flag)
                {
                    flag = false;
                    // For example, a first block of FEFF a b c appends only abc (offset 1, length
                    // 3). A FEFF at the start of any later block is kept.
                    if (array[0] == '\uFEFF')
                    {
                        fastStringBuffer.append(array, 1, num3 - 1);
                    }
                    else
                    {
                        fastStringBuffer.append(array, 0, num3);
                    }
                }
                else
                {
                    fastStringBuffer.append(array, 0, num3);
                }
            }
            reader.close();
            return fastStringBuffer.condense();
        }

        // Builds, but does not throw, an XPathException for an IOException met while reading
        // absoluteURI. The caller sets the locator and throws it.
        [LineNumberTable(new byte[]
        {
            104, 102, 115, 159, 4, 127, 19, 136,
            104, 104, 104, 104, 104, 136, 134, 103
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static net.sf.saxon.trans.XPathException handleIOError(j.net.URI absoluteURI, j.io.IOException ioErr)
        {
            string text = j.lang.Throwable.instancehelper_getMessage(ioErr);
            // The URI is left out when the IOException's message is already exactly the URI, so it
            // isn't said twice; otherwise it follows after a space.
            string text2 = string.Equals(text, absoluteURI.toString())
                               ? "Failed to read input file"
                               : new j.lang.StringBuilder().append("Failed to read input file").append(' ').append(absoluteURI.toString()).toString();
            // Appends the exception's class name in parentheses, as in: Failed to read input file
            // file:/in.txt (java.io.IOException).
            text2 = new j.lang.StringBuilder().append(text2).append(" (")
                                        .append(j.lang.Object.instancehelper_getClass(ioErr).getName()).append(')')
                        .toString();
            net.sf.saxon.trans.XPathException result = new net.sf.saxon.trans.XPathException(text2, ioErr);
            string text3;
            // Malformed input and other character-coding failures get FOUT1200, and every other
            // IOException gets FOUT1170.
            if (ioErr is j.nio.charset.MalformedInputException)
            {
                text3 = "FOUT1200";
            }
            else if (ioErr is j.nio.charset.CharacterCodingException)
            {
                text3 = "FOUT1200";
            }
            else if (ioErr is j.nio.charset.UnmappableCharacterException)
            {
                text3 = "FOUT1190";
            }
            else
            {
                text3 = "FOUT1170";
            }
            result.setErrorCode(text3);
            return result;
        }

        [LineNumberTable(24)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnparsedTextLines() : base()
        {
        }

        [LineNumberTable(36)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        public override net.sf.saxon.om.Item evaluateItem(net.sf.saxon.expr.XPathContext context)
        {
            // This function yields a sequence of lines rather than one item, so the single-item
            // entry point is refused. Results come only through call or iterate.
            throw new j.lang.UnsupportedOperationException();
        }

        [LineNumberTable(new byte[]
        {
            1, 110, 122
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
        {
            // An empty first argument gives null here, which evalUnparsedTextLines turns into an
            // empty result.
            net.sf.saxon.value.StringValue stringValue = (net.sf.saxon.value.StringValue)arguments[0].head();
            // With a single argument no encoding is given, so null is passed.
            string encoding = this.getNumberOfArguments() == 2
                                  ? arguments[1].head().getStringValue()
                                  : null;
            // The returned sequence is lazy, so the iterator advances only as items are requested.
            return net.sf.saxon.om.SequenceTool.toLazySequence(this.evalUnparsedTextLines(stringValue, encoding, context));
        }

        [LineNumberTable(new byte[]
        {
            22, 116, 99, 130, 98, 105, 148
        })]
        [ThrowsAttribute(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext context)
        {
            // Evaluates the argument expressions in this context, unlike call, which receives
            // values already evaluated.
            net.sf.saxon.value.StringValue stringValue =
            (net.sf.saxon.value.StringValue)this.argument[0].evaluateItem(context);
            if (stringValue == null)
            {
                return net.sf.saxon.tree.iter.EmptyIterator.getInstance();
            }
            string encoding = null;
            if (this.getNumberOfArguments() == 2)
            {
                encoding = this.argument[1].evaluateItem(context).getStringValue();
            }
            return this.evalUnparsedTextLines(stringValue, encoding, context);
        }

        // Opens href through the controller's unparsed-text URI resolver with the given encoding.
        // It then reads the text with the static readFile, using the configuration's NameChecker
        // for the character check.
        [LineNumberTable(new byte[]
        {
            49, 104, 199, 200, 255, 10, 69, 226,
            60, 98, 108, 104, 168, 127, 47, 98,
            127, 27, 108, 104, 162, 106, 104
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        public override j.lang.CharSequence readFile(string href, string baseURI, string encoding, net.sf.saxon.expr.XPathContext context)
        {
            net.sf.saxon.Configuration configuration = context.getConfiguration();
            net.sf.saxon.om.NameChecker nameChecker = configuration.getNameChecker();
            j.net.URI absoluteURI = UnparsedTextLines.getAbsoluteURI(href, baseURI);
            j.io.Reader reader;
            try
            {
                reader = context.getController().getUnparsedTextURIResolver().resolve(absoluteURI, encoding, configuration);
            }
            catch (net.sf.saxon.trans.XPathException ex2)
            {
                // FOUT1170 and this expression's location are set only where the resolver's
                // exception lacks them, so anything the resolver already set is kept.
                ex2.maybeSetErrorCode("FOUT1170");
                ex2.maybeSetLocation(this);
                throw ex2;
            }
            try
            {
                j.lang.CharSequence charSequence =
                    UnparsedTextLines.readFile(nameChecker, reader);
                return charSequence;
            }
            catch (j.io.UnsupportedEncodingException ex4)
            {
                // This catch must stay before the IOException one because
                // UnsupportedEncodingException is a subclass of it. The message names the
                // requested encoding, and the code is FOUT1190.
                net.sf.saxon.trans.XPathException ex5 = new net.sf.saxon.trans.XPathException(new j.lang.StringBuilder().append("Unknown encoding ")
                .append(net.sf.saxon.trans.Err.wrap(j.lang.CharSequence.Cast(encoding))).toString(), ex4);
                ex5.setErrorCode("FOUT1190");
                throw ex5;
            }
            catch (j.io.IOException ioErr)
            {
                // Other read failures take their message and FOUT code from handleIOError and get
                // this expression as their locator.
                net.sf.saxon.trans.XPathException ex7 = UnparsedTextLines.handleIOError(absoluteURI, ioErr);
                ex7.setLocator(this);
                throw ex7;
            }
        }

        // Dumps the file named in args[0] from the command line. Each byte is printed as hex on
        // one line and as the char with the same code on the line below. A pair of lines is
        // flushed once the hex line passes 80 chars, and the remainder is printed at end of file.
        [LineNumberTable(new byte[]
        {
            160, 122, 107, 107, 110, 135, 104, 101,
            112, 149, 127, 7, 127, 3, 106, 112,
            112, 107, 139, 101, 102
        })]
        [ThrowsAttribute(new string[]
        {
            "java.lang.Exception"
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void main(string[] args)
        {
            net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer =
                new net.sf.saxon.tree.util.FastStringBuffer(256);
            net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer2 =
                new net.sf.saxon.tree.util.FastStringBuffer(256);
            j.io.File file = new j.io.File(args[0]);
            j.io.InputStream inputStream = new j.io.FileInputStream(file);
            for (;;)
            {
                int num = inputStream.read();
                if (num < 0)
                {
                    j.lang.System.@out.println(fastStringBuffer.toString());
                    j.lang.System.@out.println(fastStringBuffer2.toString());
                    break;
                }
                // No character decoding is done, so byte 0xE9 shows as e9 in the hex line and as
                // U+00E9 in the char line.
                fastStringBuffer.append(new j.lang.StringBuilder().append(j.lang.Integer.toHexString(num)).append(" ")
                                               .toString());
                fastStringBuffer2.append(new j.lang.StringBuilder().append((char)num).append(" ")
                                                 .toString());
                if (fastStringBuffer.length() > 80)
                {
                    j.lang.System.@out.println(fastStringBuffer.toString());
                    j.lang.System.@out.println(fastStringBuffer2.toString());
                    fastStringBuffer = new net.sf.saxon.tree.util.FastStringBuffer(256);
                    fastStringBuffer2 = new net.sf.saxon.tree.util.FastStringBuffer(256);
                }
            }
            inputStream.close();
        }

        [HideFromJava]
        static UnparsedTextLines()
        {
            net.sf.saxon.functions.UnparsedText.blx();
        }

        // Used by .NET serialization to rebuild an instance, with all restoring left to the base
        // class.
        [HideFromJava]
        protected UnparsedTextLines(System.Runtime.Serialization.SerializationInfo A_1, System.Runtime.Serialization.StreamingContext A_2)
            : base(A_1, A_2)
        {
        }
    }
}
