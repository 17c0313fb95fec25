/*
 * Extends the static query context with compilation of XQuery library modules and with
 * schema-awareness and streaming switches. A module given as a Reader or an InputStream is first
 * read into text and then compiled through compileLibrary(string). Each compiled module is stored
 * in a synchronized map keyed by its module namespace, which getCompiledLibrary and
 * getCompiledLibraries read. Turning either switch on runs a licensed-feature check on the
 * configuration, and copyFrom carries both switches over from another context of this class.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;
using net.sf.saxon.query;

namespace com.weldelia.ee.optim
{
	public class StaticQueryContextEE : global::com.weldelia.expr.StaticQueryContextPE
	{
		/// <summary>
		/// Compiled library modules keyed by module namespace. compileLibrary(string) fills the
		/// map, and getCompiledLibrary and getCompiledLibraries read it.
		/// </summary>
		[Signature("Ljava/util/Map<Ljava/lang/String;Lnet/sf/saxon/query/QueryLibrary;>;")]
		private global::java.util.Map compiledLibraries;

		/// <summary>
		/// Set through setSchemaAware and setStreaming. copyFrom copies these flags only from
		/// another context of this class.
		/// </summary>
		private bool schemaAware;

		private bool streaming;

		/// <summary>
		/// Builds a fresh executable whose function library list holds an
		/// ExecutableFunctionLibrary, then parses the text as a library module, binds its
		/// references, registers it and attaches it to the executable, in that order.
		/// </summary>
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			90, 103, 103, 102, 109, 103, 121, 104, 140, 104,
			109, 104, 104, 105, 103, 103, 117, 104, 106
		})]
		public override void compileLibrary(string query)
		{
			global::net.sf.saxon.Configuration configuration = ((global::net.sf.saxon.query.StaticQueryContext)this).getConfiguration();
			global::net.sf.saxon.expr.instruct.Executable executable = ((global::net.sf.saxon.query.StaticQueryContext)this).makeExecutable();
			global::net.sf.saxon.functions.FunctionLibraryList libraryList = new global::net.sf.saxon.functions.FunctionLibraryList();
			libraryList.addFunctionLibrary((global::net.sf.saxon.functions.FunctionLibrary)(object)new global::net.sf.saxon.functions.ExecutableFunctionLibrary(configuration));
			executable.setFunctionLibrary((global::net.sf.saxon.functions.FunctionLibrary)(object)libraryList);
			// The configuration makes the parser for the XQ language, using this context's
			// updating setting.
			global::net.sf.saxon.query.XQueryParser xQueryParser = (global::net.sf.saxon.query.XQueryParser)(object)configuration.newExpressionParser("XQ", ((global::net.sf.saxon.query.StaticQueryContext)this).isUpdating(), 31);
			if (((global::net.sf.saxon.query.StaticQueryContext)this).getCodeInjector() != null)
			{
				xQueryParser.setCodeInjector(((global::net.sf.saxon.query.StaticQueryContext)this).getCodeInjector());
			}
			// The module's package data, executable and non-main flag are all set before parsing,
			// so they are in place when parseLibraryModule receives the module.
			global::com.weldelia.expr.QueryLibraryImpl queryLibraryImpl = new global::com.weldelia.expr.QueryLibraryImpl(this);
			executable.setTopLevelPackage(queryLibraryImpl.getPackageData());
			((global::net.sf.saxon.query.QueryLibrary)(object)queryLibraryImpl).setExecutable(executable);
			((global::net.sf.saxon.query.QueryLibrary)(object)queryLibraryImpl).setIsMainModule(false);
			// Binding runs only after the whole module is parsed, so references resolve against
			// all of its declarations regardless of their order.
			xQueryParser.parseLibraryModule(query, (global::net.sf.saxon.query.QueryModule)(object)queryLibraryImpl);
			((global::net.sf.saxon.query.QueryLibrary)(object)queryLibraryImpl).bindUnboundFunctionCalls();
			((global::net.sf.saxon.query.QueryLibrary)(object)queryLibraryImpl).bindUnboundVariables();
			// A later library with the same namespace replaces the earlier one in the map.
			// Registration happens before fixupQueryModules, so the module is already in the map
			// if that step throws.
			compiledLibraries.put((object)((global::net.sf.saxon.query.QueryModule)(object)queryLibraryImpl).getModuleNamespace(), (object)queryLibraryImpl);
			executable.fixupQueryModules((global::net.sf.saxon.query.QueryModule)(object)queryLibraryImpl);
			executable.addQueryLibraryModule((global::net.sf.saxon.query.QueryLibrary)(object)queryLibraryImpl);
		}

		[LineNumberTable(new byte[]
		{
			159, 188, 233, 49, 102, 234, 79
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StaticQueryContextEE(net.sf.saxon.Configuration config, bool copyFromDefault)
			: base(config, copyFromDefault)
		{
			// Collections.synchronizedMap locks each individual put and get on the map.
			compiledLibraries = global::java.util.Collections.synchronizedMap((global::java.util.Map)new global::java.util.HashMap());
		}

		[LineNumberTable(new byte[]
		{
			5, 103, 104, 113, 145
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void copyFrom(net.sf.saxon.query.StaticQueryContext c)
		{
			base.copyFrom(c);
			// From any other kind of context the flags keep their current values. This override
			// does not touch compiledLibraries.
			if ((object)c is com.weldelia.ee.optim.StaticQueryContextEE)
			{
				schemaAware = ((global::com.weldelia.ee.optim.StaticQueryContextEE)(object)c).schemaAware;
				streaming = ((global::com.weldelia.ee.optim.StaticQueryContextEE)(object)c).streaming;
			}
		}

		[LineNumberTable(new byte[]
		{
			159, 125, 130, 99, 146, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setSchemaAware(bool aware)
		{
			int num = (aware ? 1 : 0);
			// The licensed-feature check runs only when enabling, and before the flag is stored.
			// Turning the switch off never consults the configuration.
			if (num != 0)
			{
				global::net.sf.saxon.Configuration configuration = ((global::net.sf.saxon.query.StaticQueryContext)this).getConfiguration();
				configuration.checkLicensedFeature(4, "schema-awareness", -1);
			}
			schemaAware = num != 0;
		}

		public override bool isSchemaAware()
		{
			return schemaAware;
		}

		[LineNumberTable(new byte[]
		{
			159, 117, 130, 103, 99, 114, 141
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setStreaming(bool option)
		{
			int num = (option ? 1 : 0);
			// Unlike setSchemaAware, the flag is stored before the licensed-feature check.
			// Enabling also requires the context item to be a document node, and disabling leaves
			// that requirement in place.
			streaming = num != 0;
			if (num != 0)
			{
				global::net.sf.saxon.Configuration configuration = ((global::net.sf.saxon.query.StaticQueryContext)this).getConfiguration();
				configuration.checkLicensedFeature(4, "streaming", -1);
				((global::net.sf.saxon.query.StaticQueryContext)this).setRequiredContextItemType((net.sf.saxon.type.ItemType)NodeKindTest.DOCUMENT);
			}
		}

		public override bool isStreaming()
		{
			return streaming;
		}

		[LineNumberTable(new byte[]
		{
			160, 69, 107, 139, 104, 100, 202, 98, 110
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException", "java.io.IOException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileLibrary(global::java.io.Reader source)
		{
			// Reads 4096 characters at a time until read returns zero or less, then compiles the
			// collected text. The reader is not closed here.
			int chunkSize = 4096;
			char[] buffer = new char[chunkSize];
			global::java.lang.StringBuffer stringBuffer = new global::java.lang.StringBuffer(chunkSize);
			int charsRead;
			while (0 < (charsRead = source.read(buffer)))
			{
				stringBuffer.append(buffer, 0, charsRead);
			}
			((global::net.sf.saxon.query.StaticQueryContext)this).compileLibrary(stringBuffer.toString());
		}

		[LineNumberTable(new byte[]
		{
			160, 108, 115, 105
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException", "java.io.IOException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileLibrary(global::java.io.InputStream source, string encoding)
		{
			// Decodes the stream with the given encoding, checks characters with the
			// configuration's valid-character checker, then compiles the resulting text.
			string str = QueryReader.readInputStream(source, encoding, ((global::net.sf.saxon.query.StaticQueryContext)this).getConfiguration().getValidCharacterChecker());
			((global::net.sf.saxon.query.StaticQueryContext)this).compileLibrary(str);
		}

		[LineNumberTable(236)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.query.QueryLibrary getCompiledLibrary(string @namespace)
		{
			// Returns null when no library has been compiled for that namespace.
			return (net.sf.saxon.query.QueryLibrary)(object)compiledLibraries.get((object)@namespace);
		}

		[Signature("()Ljava/util/Collection<Lnet/sf/saxon/query/QueryLibrary;>;")]
		[LineNumberTable(240)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override global::java.util.Collection getCompiledLibraries()
		{
			// Returns the map's live values view, so libraries compiled later appear in it. The
			// synchronized wrapper does not lock iteration over this view.
			return compiledLibraries.values();
		}
	}
}
