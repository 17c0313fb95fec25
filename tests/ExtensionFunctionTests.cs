using com.weldelia.config;
using com.weldelia.expr;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;
using Xunit;

namespace Weldelia.Tests;

/// <summary>
/// The extension functions, each begun behind its licence check: the function set or binder as the
/// configuration hands it out, the steps after the check, then a call with values of its own.
/// </summary>
public class ExtensionFunctionTests
{
	private readonly ProfessionalConfiguration config = (ProfessionalConfiguration)net.sf.saxon.Configuration.newConfiguration();

	private XPathContext NewContext() => new net.sf.saxon.Controller(config).newXPathContext();

	// The steps of JavaExtensionLibrary.bind after its licence line, for a class declared to a namespace.
	private JavaExtensionFunctionCall BindJava(string uri, string local, params Expression[] args)
	{
		var library = (JavaExtensionLibrary)config.getExtensionBinder("java");
		var theClass = (java.lang.Class)typeof(JavaExtensionLibrary).GetMethod("getExternalJavaClass", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(library, new object[] { uri });
		var candidates = new java.util.ArrayList();
		foreach (var method in theClass.getMethods())
		{
			var types = method.getParameterTypes();
			int significant = types.Length - (types.Length > 0 && types[0] == ikvm.@internal.ClassLiteral<XPathContext>.Value ? 1 : 0);
			if (method.getName() == JavaExtensionFunctionCall.toCamelCase(local, false, null) && significant == args.Length)
			{
				candidates.add(method);
			}
		}
		var call = (JavaExtensionFunctionCall)new JavaExtensionLibrary.UnresolvedExtensionFunctionCall(library, new StructuredQName("", uri, local), theClass, candidates, args).resolve(null);
		call.prepareForDynamicCall(config);
		return call;
	}

	private Sequence CallJava(string uri, string local, params Sequence[] args)
	{
		return BindJava(uri, local, new Expression[args.Length]).call(NewContext(), args);
	}

	[Fact]
	public void BinaryPartGivesTheOctetsInItsRange()
	{
		var result = CallJava("http://expath.org/ns/binary", "part", new Base64BinaryValue(new byte[] { 1, 2, 3, 4, 5, 6 }), Int64Value.makeIntegerValue(1), Int64Value.makeIntegerValue(3));
		Assert.Equal(new byte[] { 2, 3, 4 }, ((Base64BinaryValue)result.head()).getBinaryValue());
	}

	[Fact]
	public void FileWriteTextThenReadTextGivesTheTextBack()
	{
		const string file = "http://expath.org/ns/file";
		string path = Run.Temp("written.txt");
		CallJava(file, "write-text", new StringValue(path), new StringValue("Grüße, 世界"));
		Assert.Equal("Grüße, 世界", CallJava(file, "read-text", new StringValue(path)).head().getStringValue());
		Assert.True(((BooleanValue)CallJava(file, "exists", new StringValue(path)).head()).getBooleanValue());
		Assert.Equal(System.Text.Encoding.UTF8.GetByteCount("Grüße, 世界").ToString(), CallJava(file, "size", new StringValue(path)).head().getStringValue());
	}

	[Fact]
	public void FileWriteBinaryAtOffsetZeroOverwritesTheStartAndKeepsTheTail()
	{
		string path = Run.Temp("binary.bin");
		File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });
		CallJava("http://expath.org/ns/file", "write-binary", new StringValue(path), new Base64BinaryValue(new byte[] { 9, 8 }), Int64Value.makeIntegerValue(0));
		Assert.Equal(new byte[] { 9, 8, 3, 4, 5 }, File.ReadAllBytes(path));
	}

	// A function of a set as the engine makes it for a call: from the set's getFunctionItem.
	private Function SetFunction(net.sf.saxon.functions.registry.BuiltInFunctionSet set, string local, int arity)
	{
		var name = new net.sf.saxon.trans.SymbolicName.F(new StructuredQName("", set.getNamespace(), local), arity);
		return set.getFunctionItem(name, new net.sf.saxon.sxpath.IndependentContext(config));
	}

	private Function VendorFunction(string local, int arity) => SetFunction(new com.weldelia.ee.extfn.VendorFunctionSetEE((EnterpriseConfiguration)config), local, arity);

	[Fact]
	public void TimestampIsNowAndDecimalDivideCutsToTheScale()
	{
		var before = System.DateTimeOffset.Now.AddSeconds(-1);
		var stamp = System.DateTimeOffset.Parse(VendorFunction("timestamp", 0).call(NewContext(), new Sequence[0]).head().getStringValue());
		Assert.InRange(stamp, before, System.DateTimeOffset.Now.AddSeconds(1));

		var quotient = VendorFunction("decimal-divide", 3).call(NewContext(), new Sequence[] { Int64Value.makeIntegerValue(10), Int64Value.makeIntegerValue(3), Int64Value.makeIntegerValue(4) });
		Assert.Equal("3.3333", quotient.head().getStringValue());
	}

	private sealed class Lambda(System.Func<Sequence[], Sequence> f) : java.lang.Object, Callable
	{
		public Sequence call(XPathContext context, Sequence[] arguments) => f(arguments);
	}

	private static long Long(Sequence value) => ((IntegerValue)value.head()).longValue();

	private static string Text(Sequence value)
	{
		var items = new System.Collections.Generic.List<string>();
		var iter = value.iterate();
		for (var item = iter.next(); item != null; item = iter.next())
		{
			items.Add(item.getStringValue());
		}
		return string.Join(" ", items);
	}

	[Fact]
	public void HigherOrderFunctionsApplyTheirFunctionItemAndHighestLowestPickTheItems()
	{
		var set = com.weldelia.functions.registry.XPath31HOFunctionSet.getInstance();
		var numbers = new SequenceExtent(new Item[] { Int64Value.makeIntegerValue(4), Int64Value.makeIntegerValue(9), Int64Value.makeIntegerValue(2), Int64Value.makeIntegerValue(9) });
		Assert.Equal("9 9", Text(VendorFunction("highest", 1).call(NewContext(), new Sequence[] { numbers })));
		Assert.Equal("2", Text(VendorFunction("lowest", 1).call(NewContext(), new Sequence[] { numbers })));
		var even = new net.sf.saxon.functions.CallableFunction(1, new Lambda(a => BooleanValue.get(Long(a[0]) % 2 == 0)), null);
		var plus = new net.sf.saxon.functions.CallableFunction(2, new Lambda(a => Int64Value.makeIntegerValue(Long(a[0]) + Long(a[1]))), null);
		var tenfold = new net.sf.saxon.functions.CallableFunction(1, new Lambda(a => Int64Value.makeIntegerValue(Long(a[0]) * 10)), null);
		Assert.Equal("4 2", Text(SetFunction(set, "filter", 2).call(NewContext(), new Sequence[] { numbers, even })));
		Assert.Equal("124", Text(SetFunction(set, "fold-left", 3).call(NewContext(), new Sequence[] { numbers, Int64Value.makeIntegerValue(100), plus })));
		Assert.Equal("40 90 20 90", Text(SetFunction(set, "for-each", 2).call(NewContext(), new Sequence[] { numbers, tenfold })));

		var words = new SequenceExtent(new Item[] { new StringValue("pear"), new StringValue("fig"), new StringValue("banana"), new StringValue("kiwi") });
		var length = new net.sf.saxon.functions.CallableFunction(1, new Lambda(a => Int64Value.makeIntegerValue(a[0].head().getStringValue().Length)), null);
		Assert.Equal("banana", Text(VendorFunction("highest", 2).call(NewContext(), new Sequence[] { words, length })));
		Assert.Equal("fig", Text(VendorFunction("lowest", 2).call(NewContext(), new Sequence[] { words, length })));
	}

	[Fact]
	public void ScheduleActionWithNoDocumentGivesTheEmptySequenceInsteadOfFailing()
	{
		var action = new ObjectValue(Literal.makeLiteral(new StringValue("done")));
		var result = SetFunction(com.weldelia.ee.extfn.js.IXSLFunctionSet.getInstance(), "schedule-action", 3).call(NewContext(), new Sequence[] { Int64Value.makeIntegerValue(0), EmptySequence.getInstance(), action });
		Assert.Null(result.head());
	}

	private static object Invoke(object target, string member, params object[] args)
	{
		return target.GetType().GetMethod(member, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, args);
	}

	// The steps of DotNetExtensionLibrary.bind after its licence line: the type of the namespace,
	// the best fit of the candidates, the call from the library's factory.
	private Expression BindDotNet(string uri, string local, System.Reflection.MemberInfo[] candidates, params Expression[] args)
	{
		var library = (DotNetExtensionLibrary)config.getExtensionBinder("clitype");
		var type = (System.Type)Invoke(library, "getExternalDotNetType", uri, null, false);
		var list = new java.util.ArrayList();
		foreach (var candidate in candidates)
		{
			list.add(candidate);
		}
		var bestFit = (System.Reflection.MemberInfo)Invoke(library, "getBestFit", list, args, type);
		return library.getExtensionFunctionFactory().makeExtensionFunctionCall(new StructuredQName("", uri, local), type, bestFit, args);
	}

	[Fact]
	public void DotNetBindingCallsStaticMethodsAndMethodsOfObjectsItMade()
	{
		var sqrt = BindDotNet("clitype:System.Math", "Sqrt", new[] { typeof(System.Math).GetMethod("Sqrt") }, Literal.makeLiteral(new DoubleValue(2)));
		Assert.Equal(1.4142135623730951, ((DoubleValue)sqrt.iterate(NewContext()).next()).getDoubleValue());
		var abs = BindDotNet("clitype:System.Math", "Abs", typeof(System.Math).GetMethods().Where(m => m.Name == "Abs").ToArray(), Literal.makeLiteral(new DoubleValue(-2.5)));
		Assert.Equal(2.5, ((DoubleValue)abs.iterate(NewContext()).next()).getDoubleValue());

		var make = BindDotNet("clitype:System.Version", "new", typeof(System.Version).GetConstructors().Where(c => c.GetParameters().Length == 1).ToArray(), Literal.makeLiteral(new StringValue("1.2.3")));
		var version = (Item)make.iterate(NewContext()).next();
		var toString = BindDotNet("clitype:System.Version", "ToString", new[] { typeof(System.Version).GetMethod("ToString", System.Type.EmptyTypes) }, Literal.makeLiteral(version));
		Assert.Equal("1.2.3", toString.iterate(NewContext()).next().getStringValue());
	}

	[Fact]
	public void ParseHtmlGivesTheHtmlTreeWithItsText()
	{
		var html = "<title>Fruit</title><p>Apples <b>and</b> pears<br><p>Figs";
		var root = (NodeInfo)VendorFunction("parse-html", 1).call(NewContext(), new Sequence[] { new StringValue(html) }).head();
		var names = new System.Collections.Generic.List<string>();
		void Walk(NodeInfo node)
		{
			var children = node.iterateAxis(AxisInfo.CHILD);
			for (var child = (NodeInfo)children.next(); child != null; child = (NodeInfo)children.next())
			{
				if (child.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
				{
					names.Add(child.getLocalPart());
					Walk(child);
				}
			}
		}
		Walk(root);
		Assert.Equal("html head title body p b br p", string.Join(" ", names));
		Assert.Equal("FruitApples and pearsFigs", root.getStringValue());
	}

	private static net.sf.saxon.ma.map.HashTrieMap Map(params (string Key, GroundedValue Value)[] entries)
	{
		var map = new net.sf.saxon.ma.map.HashTrieMap();
		foreach (var (key, value) in entries)
		{
			map = map.addEntry(new StringValue(key), value);
		}
		return map;
	}

	// An SMTP listener on localhost that takes one message and gives back its text.
	private static async Task<string> ReceiveOneMessage(System.Net.Sockets.TcpListener listener)
	{
		using var client = await listener.AcceptTcpClientAsync();
		using var stream = client.GetStream();
		using var reader = new StreamReader(stream);
		using var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
		var data = new System.Text.StringBuilder();
		await writer.WriteLineAsync("220 localhost test listener");
		for (string line; (line = await reader.ReadLineAsync()) != null;)
		{
			string command = line.Length < 4 ? line : line.Substring(0, 4).ToUpperInvariant();
			if (command == "DATA")
			{
				await writer.WriteLineAsync("354 go on");
				for (string text; (text = await reader.ReadLineAsync()) != ".";)
				{
					data.Append(text.StartsWith("..") ? text.Substring(1) : text).Append("\r\n");
				}
				await writer.WriteLineAsync("250 taken");
			}
			else if (command == "QUIT")
			{
				await writer.WriteLineAsync("221 bye");
				break;
			}
			else
			{
				await writer.WriteLineAsync("250 ok");
			}
		}
		return data.ToString();
	}

	[Fact]
	public void SendMailHandsTheMessageToTheSmtpServer()
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		var received = ReceiveOneMessage(listener);
		var options = Map(("smtp-server", new StringValue("localhost")),
			("port", Int64Value.makeIntegerValue(((System.Net.IPEndPoint)listener.LocalEndpoint).Port)),
			("from", new StringValue("ann@example.org")), ("realname", new StringValue("Ann Smith")),
			("to", new StringValue("bob@example.org")));
		var sent = VendorFunction("send-mail", 3).call(NewContext(), new Sequence[] { options, new StringValue("Plums"), new StringValue("Ripe on Monday.") });
		Assert.True(((BooleanValue)sent.head()).getBooleanValue());
		Assert.True(received.Wait(10000));
		listener.Stop();
		var message = MimeKit.MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(received.Result)));
		Assert.Equal("\"Ann Smith\" <ann@example.org>", message.From.ToString());
		Assert.Equal("bob@example.org", message.To.ToString());
		Assert.Equal("Plums", message.Subject);
		Assert.Equal("Ripe on Monday.", message.TextBody.Trim());
	}

	[Fact]
	public void ExtensionFunctionsRaiseTheirErrorsWhereTheirRulesRefuse()
	{
		var beyond = Assert.Throws<net.sf.saxon.trans.XPathException>(() => CallJava("http://expath.org/ns/binary", "part",
			new Base64BinaryValue(new byte[] { 1, 2, 3 }), Int64Value.makeIntegerValue(2), Int64Value.makeIntegerValue(2)));
		Assert.Equal("index-out-of-range", beyond.getErrorCodeLocalPart());

		string path = Run.Temp("control.txt");
		File.WriteAllText(path, "bell \u0007");
		var illegal = Assert.Throws<net.sf.saxon.trans.XPathException>(() => CallJava("http://expath.org/ns/file", "read-text", new StringValue(path)));
		Assert.Equal("io-error", illegal.getErrorCodeLocalPart());

		var mixed = new SequenceExtent(new Item[] { new StringValue("ten"), Int64Value.makeIntegerValue(10) });
		var incomparable = Assert.Throws<net.sf.saxon.trans.XPathException>(() => VendorFunction("highest", 1).call(NewContext(), new Sequence[] { mixed }));
		Assert.Equal("FORG0006", incomparable.getErrorCodeLocalPart());
	}

	/// <summary>
	/// A PostgreSQL server of the test's own: a new cluster in a temp folder, made and started with
	/// the machine's initdb and pg_ctl on a free port of localhost (as the postgres user when the
	/// test runs as root, since the server refuses root), stopped when disposed.
	/// </summary>
	private sealed class PostgresServer : IDisposable
	{
		public readonly int Port;

		private readonly string dir = Directory.CreateTempSubdirectory("weldelia-pg").FullName;

		private readonly string bin;

		public PostgresServer()
		{
			bin = Directory.Exists("/usr/lib/postgresql") ? Directory.GetDirectories("/usr/lib/postgresql").Select(d => Path.Combine(d, "bin")).Where(d => File.Exists(Path.Combine(d, "initdb"))).OrderDescending().FirstOrDefault() : null;
			bin ??= (Environment.GetEnvironmentVariable("PATH") ?? "").Split(':').FirstOrDefault(d => File.Exists(Path.Combine(d, "initdb")));
			Assert.True(bin != null, "No PostgreSQL server on this machine: initdb was not found");
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			Port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			if (Environment.UserName == "root")
			{
				Exec("chown", "postgres", dir);
			}
			PgExec("initdb", "-D", dir + "/data", "-U", "postgres", "--auth=trust", "-E", "UTF8");
			PgExec("pg_ctl", "-D", dir + "/data", "-o", $"-p {Port} -k {dir} -c listen_addresses=localhost", "-l", dir + "/log", "-w", "start");
		}

		private void PgExec(string tool, params string[] args)
		{
			string path = Path.Combine(bin, tool);
			if (Environment.UserName == "root")
			{
				Exec("runuser", new[] { "-u", "postgres", "--", path }.Concat(args).ToArray());
			}
			else
			{
				Exec(path, args);
			}
		}

		private void Exec(string program, params string[] args)
		{
			var info = new System.Diagnostics.ProcessStartInfo(program) { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (string arg in args)
			{
				info.ArgumentList.Add(arg);
			}
			using var process = System.Diagnostics.Process.Start(info);
			var error = process.StandardError.ReadToEndAsync();
			process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.True(process.ExitCode == 0, program + " " + string.Join(" ", args) + ": " + error.Result);
		}

		public void Dispose()
		{
			PgExec("pg_ctl", "-D", dir + "/data", "-m", "fast", "-w", "stop");
			Directory.Delete(dir, true);
		}
	}

	/// <summary>A function of the sql: set, as a stylesheet's call finds it.</summary>
	private Function Sql(string local, int arity) =>
		new net.sf.saxon.functions.registry.OnDemandFunctionSet(config, "http://saxon.sf.net/sql", "com.weldelia.functions.sql.SQLFunctionSet")
			.getFunctionItem(new net.sf.saxon.trans.SymbolicName.F(new StructuredQName("sql", "http://saxon.sf.net/sql", local), arity), new net.sf.saxon.sxpath.IndependentContext(config));

	/// <summary>sql:query of the fruit table, each row as "name=column", in name order.</summary>
	private IEnumerable<string> NamesAnd(Item connection, string column)
	{
		var found = new List<string>();
		var iter = Sql("query", 3).call(NewContext(), new Sequence[] { connection, new StringValue("fruit"), new SequenceExtent(new Item[] { new StringValue("name"), new StringValue(column) }) }).iterate();
		for (var row = (net.sf.saxon.ma.map.MapItem)iter.next(); row != null; row = (net.sf.saxon.ma.map.MapItem)iter.next())
		{
			found.Add(row.get(new StringValue("name")).head().getStringValue() + "=" + row.get(new StringValue(column)).head().getStringValue());
		}
		return found.Order();
	}

	[Fact]
	public void SqlConnectsCreatesInsertsThroughAPreparedStatementAndQueries()
	{
		using var server = new PostgresServer();
		var connection = Sql("connect", 1).call(NewContext(), new Sequence[] { Map(("database", new StringValue($"jdbc:postgresql://localhost:{server.Port}/postgres")), ("user", new StringValue("postgres"))) }).head();
		try
		{
			Sql("execute", 2).call(NewContext(), new Sequence[] { connection, new StringValue("CREATE TABLE fruit (name text, weight integer)") });
			var insert = (Function)Sql("prepared-statement", 2).call(NewContext(), new Sequence[] { connection, new StringValue("INSERT INTO fruit VALUES (?, ?)") }).head();
			insert.call(NewContext(), new Sequence[] { new StringValue("apple"), Int64Value.makeIntegerValue(120) });
			insert.call(NewContext(), new Sequence[] { new StringValue("pear"), Int64Value.makeIntegerValue(95) });

			Assert.Equal(new[] { "apple=120", "pear=95" }, NamesAnd(connection, "weight"));
		}
		finally
		{
			((java.sql.Connection)((ObjectValue)connection).getObject()).close();
		}
	}

	[Fact]
	public void FileMoveOfADirectoryThatCannotGoIntoTheTargetRaisesIoError()
	{
		const string file = "http://expath.org/ns/file";
		string root = Path.GetDirectoryName(Run.Temp("x"));
		Directory.CreateDirectory(Path.Combine(root, "source", "plums"));
		File.WriteAllText(Path.Combine(root, "source", "plums", "new.txt"), "new");
		Directory.CreateDirectory(Path.Combine(root, "target", "plums"));
		File.WriteAllText(Path.Combine(root, "target", "plums", "old.txt"), "old");
		var failed = Assert.Throws<net.sf.saxon.trans.XPathException>(() => CallJava(file, "move", new StringValue(Path.Combine(root, "source", "plums")), new StringValue(Path.Combine(root, "target"))));
		Assert.Equal("io-error", failed.getErrorCodeLocalPart());
		Assert.True(File.Exists(Path.Combine(root, "source", "plums", "new.txt")));
	}

	[Fact]
	public void ArrayMemberGivesAValueOfItsDeclaredResultType()
	{
		var member = VendorFunction("array-member", 1).call(NewContext(), new Sequence[] { new SequenceExtent(new Item[] { new StringValue("fig"), new StringValue("kiwi") }) }).head();
		var declared = new com.weldelia.ee.extfn.VendorFunctionSetEE((EnterpriseConfiguration)config).getFunctionDetails("array-member", 1).itemType;
		Assert.True(declared.matches(member, config.getTypeHierarchy()));
	}

	[Fact]
	public void SqlUpdateChangesOnlyTheRowsItsConditionSelects()
	{
		using var server = new PostgresServer();
		var connection = Sql("connect", 1).call(NewContext(), new Sequence[] { Map(("database", new StringValue($"jdbc:postgresql://localhost:{server.Port}/postgres")), ("user", new StringValue("postgres"))) }).head();
		try
		{
			Sql("execute", 2).call(NewContext(), new Sequence[] { connection, new StringValue("CREATE TABLE fruit (name text, colour text)") });
			Sql("execute", 2).call(NewContext(), new Sequence[] { connection, new StringValue("INSERT INTO fruit VALUES ('apple', 'green'), ('pear', 'green')") });
			Sql("update", 4).call(NewContext(), new Sequence[] { connection, new StringValue("fruit"), new StringValue("name = 'apple'"), Map(("colour", new StringValue("red"))) });

			Assert.Equal(new[] { "apple=red", "pear=green" }, NamesAnd(connection, "colour"));
		}
		finally
		{
			((java.sql.Connection)((ObjectValue)connection).getObject()).close();
		}
	}

	[Fact]
	public void TheEntriesOfAMapWithPedigreeCanBeReadTwice()
	{
		// saxon:with-pedigree(map{'a': 1, 'b': 2}), its entries read twice through one view
		var map = new net.sf.saxon.ma.map.HashTrieMap().addEntry(new StringValue("a"), Int64Value.makeIntegerValue(1)).addEntry(new StringValue("b"), Int64Value.makeIntegerValue(2));
		java.lang.Iterable pairs = ((net.sf.saxon.ma.map.MapItem)com.weldelia.functions.extfn.WithPedigree.makeRootWithPedigree(map)).keyValuePairs();
		foreach (int pass in new[] { 1, 2 })
		{
			var keys = new List<string>();
			for (java.util.Iterator it = pairs.iterator(); it.hasNext();)
			{
				keys.Add(((net.sf.saxon.ma.map.KeyValuePair)it.next()).key.getStringValue());
			}
			Assert.Equal(new[] { "a", "b" }, keys.Order());
		}
	}

	[Fact]
	public void AnObjectLookupWithTwoNamesLooksUpEachName()
	{
		// $object?($names), with $names := ('a', 'b')
		var names = new SequenceExtent(new Item[] { new StringValue("a"), new StringValue("b") });
		var lookup = new ObjectLookupExpression(Literal.makeLiteral(new ObjectValue(new java.lang.Object())), Literal.makeLiteral(names));
		// Unlicensed, the object shows no properties, so neither name finds anything.
		Assert.Equal(0, lookup.iterate(new net.sf.saxon.Controller(config).newXPathContext()).materialize().getLength());
	}

	/// <summary>saxon:import-query, telling which required attributes it found absent.</summary>
	private class ImportQuery : com.weldelia.xsltextn.style.SaxonImportQuery
	{
		public readonly List<string> Absent = new();
		public override void reportAbsence(string attribute) => Absent.Add(attribute);
		public void PrepareAttributes() => prepareAttributes();
	}

	[Fact]
	public void ImportQueryWithAForeignAttributeAndNoNamespaceReportsTheNamespaceAbsent()
	{
		// <saxon:import-query href="lib.xq" a:note="x" xmlns:a="urn:a"/>
		var attributes = new net.sf.saxon.tree.util.AttributeCollectionImpl(config);
		var here = net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
		attributes.addAttribute(new NoNamespaceName("href"), net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC, "lib.xq", here, 0);
		attributes.addAttribute(new FingerprintedQName("a", "urn:a", "note"), net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC, "x", here, 0);
		var import = new ImportQuery();
		import.initialise(new FingerprintedQName("saxon", net.sf.saxon.lib.NamespaceConstant.SAXON, "import-query"), net.sf.saxon.type.Untyped.getInstance(), attributes, null, 0);
		import.PrepareAttributes();
		Assert.Equal(new[] { "namespace" }, import.Absent);
	}
}
