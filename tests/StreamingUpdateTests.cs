using System.Reflection;
using Xunit;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;

namespace Weldelia.Tests;

/// <summary>
/// Streaming, XQuery Update, the assign, while and do instructions and the quick XPath parser. No licence is
/// present: each test begins behind its check, with its own input, on the build's stand-ins.
/// </summary>
public class StreamingUpdateTests
{
	/// <summary>The tokens the engine's lexer would give, handed in as (token, value) pairs.</summary>
	private class HandedTokens : Tokenizer
	{
		private readonly (int Token, string Value)[] tokens;
		private int position;

		public HandedTokens(params (int, string)[] tokens) => this.tokens = tokens;

		public override void tokenize(string expression, int start, int end)
		{
			position = 0;
			this.next();
		}

		public override void next()
		{
			(currentToken, currentTokenValue) = position < tokens.Length ? tokens[position] : (Token.EOF, null);
			currentTokenStartOffset = position++;
		}
	}

	/// <summary>Builds the operand `.` by hand, as the engine's parser would.</summary>
	private class HandParser : net.sf.saxon.query.XQueryParser
	{
		public override Expression parseExprSingle() =>
			t.currentToken == 205 ? new ContextItemExpression() : throw new InvalidOperationException("token " + t.currentToken);
	}

	[Fact]
	public void QuickXPathParserAndUpdateHookBuildTheirExpressionsFromTheTokens()
	{
		var config = new com.weldelia.config.EnterpriseConfiguration();
		XPathParser parser = config.newExpressionParser("XP", false, 31);
		var quick = (com.weldelia.ee.optim.QuickXPathParser)typeof(XPathParser)
			.GetField("accelerator", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(parser);
		var env = new net.sf.saxon.sxpath.IndependentContext(config);
		Expression Parse(string text, params (int, string)[] tokens) => quick.parse(new HandedTokens(tokens), env, text, 0, Token.EOF);

		Assert.IsType<ContextItemExpression>(Parse(".", (205, ".")));
		var child = Assert.IsType<AxisExpression>(Parse("a", (Token.NAME, "a")));
		Assert.Equal(net.sf.saxon.om.AxisInfo.CHILD, child.getAxis());
		Assert.Equal("a", ((net.sf.saxon.pattern.NameTest)child.getNodeTest()).getLocalPart());
		var attribute = Assert.IsType<AxisExpression>(Parse("@id", (3, "@"), (Token.NAME, "id")));
		Assert.Equal(net.sf.saxon.om.AxisInfo.ATTRIBUTE, attribute.getAxis());
		Assert.Equal("id", ((net.sf.saxon.pattern.NameTest)attribute.getNodeTest()).getLocalPart());
		var path = Assert.IsType<SlashExpression>(Parse("a/b", (Token.NAME, "a"), (Token.SLASH, "/"), (Token.NAME, "b")));
		Assert.Equal("b", ((net.sf.saxon.pattern.NameTest)((AxisExpression)path.getActionExpression()).getNodeTest()).getLocalPart());
		var number = Assert.IsAssignableFrom<Literal>(Parse("12", (Token.NUMBER, "12")));
		Assert.Equal("12", number.getValue().getStringValue());

		// Without a licence no updating parser is made; behind that check, the update hook:
		// `delete node` is one token (112) of the engine's lexer.
		Assert.Throws<java.lang.IllegalArgumentException>(() => config.newExpressionParser("XQ", true, 31));
		var hook = new com.weldelia.ee.update.XQueryParserExtensionEE(true);
		var query = new HandParser { t = new HandedTokens((112, "delete node"), (205, ".")) };
		query.t.tokenize("delete node .", 0, -1);
		var delete = Assert.IsType<com.weldelia.ee.update.DeleteExpression>(hook.GetType()
			.GetMethod("parseExtendedExprSingle", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(hook, new object[] { query }));
		Assert.IsType<ContextItemExpression>(delete.getTargetExp());
	}

	/// <summary>Keeps the document, entity, element and attribute events it is sent, as text.</summary>
	private class Collector : net.sf.saxon.@event.SequenceReceiver
	{
		public readonly List<string> Events = new List<string>();

		public Collector(net.sf.saxon.@event.PipelineConfiguration pipe) : base(pipe)
		{
		}

		public override void startDocument(int properties) => Events.Add("document");

		public override void setUnparsedEntity(string name, string systemID, string publicID) => Events.Add(name + "=" + systemID);

		public override void startElement(net.sf.saxon.om.NodeName name, net.sf.saxon.type.SchemaType type, Location location, int properties) => Events.Add("<" + name.getLocalPart());

		public override void attribute(net.sf.saxon.om.NodeName name, net.sf.saxon.type.SimpleType type, java.lang.CharSequence value, Location location, int properties) => Events.Add(name.getLocalPart() + "=" + value);

		public override void endElement() => Events.Add(">");
	}

	/// <summary>A watch manager behind a start tag buffer, with one trigger whose feed sends to a collector.</summary>
	private static (com.weldelia.ee.stream.watch.WatchManager, net.sf.saxon.@event.StartTagBuffer, Collector) Watching(com.weldelia.config.EnterpriseConfiguration config, net.sf.saxon.pattern.Pattern pattern, Func<net.sf.saxon.@event.Receiver, com.weldelia.ee.stream.feed.DecomposingFeed> feed)
	{
		var controller = new net.sf.saxon.Controller(config);
		XPathContext context = controller.newXPathContext();
		var pipe = controller.makePipelineConfiguration();
		var watchManager = new com.weldelia.ee.stream.watch.WatchManager(pipe);
		watchManager.setXPathContext(context);
		var startTagBuffer = new net.sf.saxon.@event.StartTagBuffer(watchManager);
		watchManager.setStartTagBuffer(startTagBuffer);
		var collector = new Collector(pipe);
		watchManager.addWatch(new com.weldelia.ee.stream.watch.Trigger(pattern, feed(collector), context), true);
		return (watchManager, startTagBuffer, collector);
	}

	[Fact]
	public void WatchManagerStreamsTheElementsItsTriggerMatchesToTheFeed()
	{
		// The chain that makeStreamingTransformer builds after its licence check, with a trigger
		// on element b whose feed decomposes each b into a collector.
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var pattern = new net.sf.saxon.pattern.NodeTestPattern(new net.sf.saxon.pattern.NameTest(net.sf.saxon.type.Type.ELEMENT, "", "b", config.getNamePool()));
		var (watchManager, startTagBuffer, collector) = Watching(config, pattern, receiver => new com.weldelia.ee.stream.feed.DecomposingFeed(receiver));
		startTagBuffer.setUnderlyingReceiver(watchManager);
		var input = new javax.xml.transform.stream.StreamSource(new java.io.StringReader("<a><b n=\"1\">x</b><c/><b n=\"2\">y</b></a>"));

		net.sf.saxon.@event.Sender.send(input, new com.weldelia.ee.stream.ContentDetector(startTagBuffer), new net.sf.saxon.lib.ParseOptions());
		Assert.Equal(new[] { "<b", "n=1", ">", "<b", "n=2", ">" }, collector.Events);
	}

	/// <summary>A feed that hands its receiver to the watch manager for the node it is started on.</summary>
	private class Handing(net.sf.saxon.@event.Receiver receiver) : com.weldelia.ee.stream.feed.DecomposingFeed(receiver)
	{
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, Location locationId) => getReceiver();
	}

	[Fact]
	public void AReceiverOpenedForTheDocumentGetsItsStartBeforeTheUnparsedEntities()
	{
		var pattern = new net.sf.saxon.pattern.NodeTestPattern(net.sf.saxon.pattern.NodeKindTest.DOCUMENT);
		var (watchManager, startTagBuffer, collector) = Watching(new com.weldelia.config.EnterpriseConfiguration(), pattern, receiver => new Handing(receiver));

		watchManager.startDocument(0);
		watchManager.setUnparsedEntity("pic", "pic.gif", null);
		startTagBuffer.startElement(new net.sf.saxon.om.NoNamespaceName("a"), net.sf.saxon.type.Untyped.getInstance(), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
		startTagBuffer.startContent();
		Assert.Equal(new[] { "document", "pic=pic.gif", "<a" }, collector.Events);
	}

	private static net.sf.saxon.om.NodeInfo Child(net.sf.saxon.om.NodeInfo parent, int index)
	{
		var children = parent.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
		net.sf.saxon.om.NodeInfo child = null;
		for (int i = 0; i <= index; i++)
		{
			child = (net.sf.saxon.om.NodeInfo)children.next();
		}
		return child;
	}

	private static string Xml(net.sf.saxon.om.NodeInfo node)
	{
		if (node.getNodeKind() != net.sf.saxon.type.Type.ELEMENT)
		{
			return node.getStringValue();
		}
		string xml = "<" + node.getLocalPart();
		var attributes = node.iterateAxis(net.sf.saxon.om.AxisInfo.ATTRIBUTE, net.sf.saxon.pattern.NodeKindTest.ATTRIBUTE);
		for (var a = (net.sf.saxon.om.NodeInfo)attributes.next(); a != null; a = (net.sf.saxon.om.NodeInfo)attributes.next())
		{
			xml += " " + a.getLocalPart() + "=\"" + a.getStringValue() + "\"";
		}
		string content = "";
		var children = node.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.AnyNodeTest.getInstance());
		for (var c = (net.sf.saxon.om.NodeInfo)children.next(); c != null; c = (net.sf.saxon.om.NodeInfo)children.next())
		{
			content += Xml(c);
		}
		return xml + (content == "" ? "/>" : ">" + content + "</" + node.getLocalPart() + ">");
	}

	[Fact]
	public void PendingUpdatesRenameReplaceDeleteAndInsertOnALinkedTree()
	{
		var config = new com.weldelia.config.EnterpriseConfiguration();
		XPathContext context = new net.sf.saxon.Controller(config).newXPathContext();
		net.sf.saxon.om.NodeInfo Parse(string xml)
		{
			var builder = new net.sf.saxon.tree.linked.LinkedTreeBuilder(config.makePipelineConfiguration());
			net.sf.saxon.@event.Sender.send(new javax.xml.transform.stream.StreamSource(new java.io.StringReader(xml)), builder, new net.sf.saxon.lib.ParseOptions());
			return builder.getCurrentRoot();
		}
		var r = Child(Parse("<r a=\"1\"><x>old</x><y/></r>"), 0);
		var w = Child(Parse("<w k=\"v\"><v/></w>"), 0);
		// Operands built by hand, as the engine's parser would, each with its static context.
		Literal Node(net.sf.saxon.om.NodeInfo node) => Literal.makeLiteral(node);
		var rsc = new RetainedStaticContext(config);
		var updates = new Expression[]
		{
			new com.weldelia.ee.update.RenameExpression(Node(Child(r, 0)), Literal.makeLiteral(new net.sf.saxon.value.StringValue("z")), null, ""),
			new com.weldelia.ee.update.ReplaceValueExpression(Node(Child(r, 0)), Literal.makeLiteral(new net.sf.saxon.value.StringValue("new"))),
			new com.weldelia.ee.update.DeleteExpression(Node(Child(r, 1))),
			// 117: the engine's token for "as last into".
			new com.weldelia.ee.update.InsertExpression(Node(w), Node(r), 117, net.sf.saxon.lib.Validation.PRESERVE, true, true),
		};
		var pul = (com.weldelia.ee.update.PendingUpdateListImpl)config.newPendingUpdateList();
		foreach (Expression update in updates)
		{
			update.setRetainedStaticContext(rsc);
			update.evaluatePendingUpdates(context, pul);
		}
		pul.apply(context, net.sf.saxon.lib.Validation.PRESERVE);

		Assert.Equal("<r a=\"1\"><z>new</z><w k=\"v\"><v/></w></r>", Xml(r));
	}

	[Fact]
	public void AssignSetsItsGlobalVariableInTheControllersBindery()
	{
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var controller = new net.sf.saxon.Controller(config);
		var package = new PackageData(config);
		var variable = new net.sf.saxon.expr.instruct.GlobalVariable();
		variable.setPackageData(package);
		variable.setVariableQName(new net.sf.saxon.om.StructuredQName("", "", "counter"));
		var value = new net.sf.saxon.value.SequenceExtent(new net.sf.saxon.om.Item[] { new net.sf.saxon.value.StringValue("one"), new net.sf.saxon.value.Int64Value(2) });
		var assign = new com.weldelia.xsltextn.instruct.Assign(Literal.makeLiteral(value));
		assign.fixup(variable);

		Assert.Null(assign.processLeavingTail(controller.newXPathContext()));
		var bindery = controller.getBindery(package);
		var kept = (net.sf.saxon.om.GroundedValue)((java.util.Map)bindery.GetType()
			.GetField("globals", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(bindery)).get(variable);
		Assert.Equal(2, kept.getLength());
		Assert.Equal("one", kept.itemAt(0).getStringValue());
		Assert.Equal("2", kept.itemAt(1).getStringValue());
	}

	/// <summary>What the while and do operands below have done.</summary>
	private class Counts
	{
		public int Tests, Read;
	}

	/// <summary>A while test: true until five items were read (and at most nine times).</summary>
	private class FewerThanFiveRead(Counts counts) : Expression
	{
		public override bool effectiveBooleanValue(XPathContext context) => ++counts.Tests < 10 && counts.Read < 5;
	}

	/// <summary>A do operand of two items, counting each item read.</summary>
	private class TwoItems(Counts counts) : Expression
	{
		public override net.sf.saxon.om.SequenceIterator iterate(XPathContext context) => new Reading(counts);

		private class Reading(Counts counts) : java.lang.Object, net.sf.saxon.om.SequenceIterator
		{
			private int left = 2;

			public net.sf.saxon.om.Item next() => left-- > 0 ? new net.sf.saxon.value.Int64Value(++counts.Read) : null;

			public void close()
			{
			}

			public int getProperties() => 0;
		}
	}

	[Fact]
	public void WhileRunsItsActionUntilItsTestIsFalseAndDoReadsItsWholeOperand()
	{
		// the instructions that saxon:while and saxon:do compile to past the checks in their validate
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var counts = new Counts();
		var loop = new com.weldelia.xsltextn.instruct.While(new FewerThanFiveRead(counts), new com.weldelia.xsltextn.instruct.DoInstr(new TwoItems(counts)));
		Assert.Null(loop.processLeavingTail(new net.sf.saxon.Controller(config).newXPathContext()));
		Assert.Equal((4, 6), (counts.Tests, counts.Read));

		var factory = config.getExtensionElementFactory(net.sf.saxon.lib.NamespaceConstant.SAXON);
		Assert.Equal(ikvm.@internal.ClassLiteral<com.weldelia.xsltextn.style.SaxonWhile>.Value, factory.getExtensionClass("while"));
		Assert.Equal(ikvm.@internal.ClassLiteral<com.weldelia.xsltextn.style.SaxonDo>.Value, factory.getExtensionClass("do"));
		Assert.Null(factory.getExtensionClass("until"));
	}

	[Fact]
	public void ConduitWakesItsWaitingConsumerWithTheProducersError()
	{
		// The hand-off of StreamingCopy.iterate: the consumer waits on an empty conduit, then the
		// producer thread fails.
		var conduit = new com.weldelia.ee.stream.Conduit();
		var read = Task.Run(() => conduit.read());
		var waiting = typeof(com.weldelia.ee.stream.Conduit).GetField("consumerIsWaiting", BindingFlags.Instance | BindingFlags.NonPublic)!;
		while (!(bool)waiting.GetValue(conduit))
		{
			Thread.Sleep(10);
		}
		conduit.signalProducerError(new net.sf.saxon.trans.XPathException("producer failed"));

		var error = Assert.Throws<AggregateException>(() => read.Wait(5000));
		Assert.IsType<net.sf.saxon.trans.XPathException>(error.InnerException);
	}

	/// <summary>Keeps what a feed passes on, as text: open, the items' string values, close.</summary>
	private class Recorder : java.lang.Object, com.weldelia.ee.stream.feed.Feed
	{
		public readonly List<string> Events = new List<string>();

		public void open(com.weldelia.ee.stream.watch.Terminator terminator) => Events.Add("open");

		public net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, Location locationId) => null;

		public void endSelectedParentNode(Location locationId)
		{
		}

		public void processItem(net.sf.saxon.om.Item item) => Events.Add(item.getStringValue());

		public void close() => Events.Add("close");

		public net.sf.saxon.@event.Receiver getReceiver() => null;

		public net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration() => null;
	}

	[Fact]
	public void StreamedCurrentMergeGroupPassesOnEveryItemOfItsGroup()
	{
		var config = new com.weldelia.config.EnterpriseConfiguration();
		XPathContext context = new net.sf.saxon.Controller(config).newXPathContext();
		// current-merge-group(), with the posture and sweep that its streamability analysis gives it
		var streamer = new com.weldelia.ee.stream.adjunct.CurrentMergeGroupStreamer();
		var call = new SystemFunctionCall();
		streamer.setExpression(call);
		com.weldelia.ee.stream.Streamability.setPostureAndSweep(call, streamer.computeStreamability(null, null));
		var recorder = new Recorder();
		var feed = streamer.makeItemFeed(null, recorder, context);

		// a group of three items, then an empty group
		foreach (string[] group in new[] { new[] { "a", "b", "c" }, new string[0] })
		{
			feed.open(new com.weldelia.ee.stream.watch.Terminator());
			foreach (string item in group)
			{
				feed.processItem(new net.sf.saxon.value.StringValue(item));
			}
			feed.close();
		}
		Assert.Equal(new[] { "open", "a", "b", "c", "close", "open", "close" }, recorder.Events);
	}

	/// <summary>Writes its items into its conduit and ends it, as an evaluation thread does.</summary>
	private class Writing(com.weldelia.ee.stream.Conduit conduit, params string[] items) : com.weldelia.ee.stream.SequenceExchanger.Producer
	{
		public override void run()
		{
			foreach (string item in items)
			{
				conduit.write(new net.sf.saxon.value.StringValue(item));
			}
			conduit.finish();
		}

		public override com.weldelia.ee.stream.SequenceExchanger.Producer getAnother(com.weldelia.ee.stream.Conduit c) => new Writing(c, items);
	}

	[Fact]
	public void AnotherConsumerReadsTheSequenceAgainFromItsOwnProducer()
	{
		// the consumer that StreamingCopy.iterate returns, with its producer started on a thread
		var conduit = new com.weldelia.ee.stream.Conduit();
		var producer = new Writing(conduit, "a", "b");
		var consumer = new com.weldelia.ee.stream.SequenceExchanger.Consumer(conduit, producer);
		new java.lang.Thread(producer).start();
		List<string> ReadAll(net.sf.saxon.om.SequenceIterator iterator)
		{
			var items = new List<string>();
			for (var item = iterator.next(); item != null; item = iterator.next())
			{
				items.Add(item.getStringValue());
			}
			return items;
		}
		Assert.Equal(new[] { "a", "b" }, ReadAll(consumer));

		var again = Task.Run(() => ReadAll(consumer.getAnother()));
		Assert.True(again.Wait(5000), "the other consumer's producer never wrote");
		Assert.Equal(new[] { "a", "b" }, again.Result);
	}

	/// <summary>A fork whose branches are the operands handed in, as the engine's compiler would build them.</summary>
	private class Branches(java.util.List branches) : net.sf.saxon.expr.instruct.Fork
	{
		public override java.lang.Iterable operands() => branches;
	}

	[Fact]
	public void AForkWithTwoStreamedBranchesIsNotStreamableWhenNoReasonsAreAsked()
	{
		var operands = new java.util.ArrayList();
		for (int i = 0; i < 2; i++)
		{
			var branch = new ContextItemExpression();
			com.weldelia.ee.stream.Streamability.setPostureAndSweep(branch, new com.weldelia.ee.stream.PostureAndSweep(com.weldelia.ee.stream.Posture.STRIDING, com.weldelia.ee.stream.Sweep.CONSUMING));
			operands.add(new Operand(null, branch));
		}
		var adjunct = new com.weldelia.ee.stream.adjunct.ForkAdjunct();
		adjunct.setExpression(new Branches(operands));
		Assert.Same(com.weldelia.ee.stream.PostureAndSweep.ROAMING_AND_FREE_RANGING, adjunct.computeStreamability(null, null));
	}
}
