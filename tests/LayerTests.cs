using Xunit;

namespace Weldelia.Tests;

/// <summary>
/// Where the engine hands on to the layer: the start's configuration, the processor's schema manager,
/// the configuration's multithreaded mapping, the optimizer's rule patterns and the preconditions of its modes' rules.
/// </summary>
public class LayerTests
{
	[Fact]
	public void TheStartsConfigurationHasTheLayersPlatformAndBinders()
	{
		var config = (com.weldelia.config.ProfessionalConfiguration)net.sf.saxon.Configuration.newConfiguration();
		Assert.IsType<com.weldelia.config.DotNetPlatformPE>(net.sf.saxon.Configuration.getPlatform());
		Assert.IsType<com.weldelia.config.DotNetExtensionLibrary>(config.getExtensionBinder("clitype"));
	}

	private class Discard : net.sf.saxon.s9api.Destination
	{
		public override net.sf.saxon.@event.Receiver getReceiver(net.sf.saxon.@event.PipelineConfiguration pipe, object properties) => new net.sf.saxon.@event.Sink(pipe);
	}

	[Fact]
	public void TheProcessorsSchemaManagerIsTheLayersAndRefusesToExportWithoutALicence()
	{
		var manager = new net.sf.saxon.s9api.Processor(true).getSchemaManager();
		Assert.IsType<com.weldelia.ee.s9api.SchemaManagerImpl>(manager);
		Assert.Equal("1.1", manager.getXsdVersion());
		var e = Assert.Throws<com.weldelia.config.LicenseException>(() => manager.exportComponents(new Discard()));
		Assert.StartsWith("License file ", e.getMessage());
	}

	/// <summary>Maps n to "#n", the earlier items more slowly, and 13 to nothing.</summary>
	private class Mapping : net.sf.saxon.expr.ItemMappingFunction
	{
		public net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item item)
		{
			int n = int.Parse(item.getStringValue());
			Thread.Sleep((40 - n) % 8);
			return n == 13 ? null : new net.sf.saxon.value.StringValue("#" + n);
		}
	}

	[Fact]
	public void MultithreadedMappingKeepsTheInputOrderAndDropsWhatMapsToNothing()
	{
		// what getMultithreadedItemMappingIterator calls once its check has passed
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var items = Enumerable.Range(1, 40).Select(n => (net.sf.saxon.om.Item)new net.sf.saxon.value.Int64Value(n)).ToArray();
		net.sf.saxon.om.SequenceIterator mapped = config.getMultithreadingFactory()
			.makeMultithreadedItemMappingIterator(new net.sf.saxon.tree.iter.ArrayIterator(items), new Mapping());
		var results = new List<string>();
		for (var item = mapped.next(); item != null; item = mapped.next())
		{
			results.Add(item.getStringValue());
		}
		Assert.Equal(Enumerable.Range(1, 40).Where(n => n != 13).Select(n => "#" + n), results);
	}

	[Fact]
	public void RulePatternsNarrowForANodeKindAndKeepWhatCanStillMatch()
	{
		// element() with a document parent, and element()|text(), as the rule optimizer narrows them per node kind
		var element = new net.sf.saxon.pattern.NodeTestPattern(net.sf.saxon.pattern.NodeKindTest.ELEMENT);
		var belowDocument = new net.sf.saxon.pattern.AncestorQualifiedPattern(element,
			new net.sf.saxon.pattern.NodeTestPattern(net.sf.saxon.pattern.NodeKindTest.DOCUMENT), net.sf.saxon.om.AxisInfo.PARENT);
		var forElements = com.weldelia.ee.pattern.Adjunct.getPatternAdjunct(belowDocument).optimizeForType(net.sf.saxon.type.Type.ELEMENT);
		Assert.Same(element, Assert.IsType<net.sf.saxon.pattern.AncestorQualifiedPattern>(forElements).getBasePattern());
		Assert.Null(com.weldelia.ee.pattern.Adjunct.getPatternAdjunct(belowDocument).optimizeForType(net.sf.saxon.type.Type.TEXT));
		var elementOrText = new net.sf.saxon.pattern.NodeTestPattern(new net.sf.saxon.pattern.CombinedNodeTest(
			net.sf.saxon.pattern.NodeKindTest.ELEMENT, net.sf.saxon.expr.parser.Token.UNION, net.sf.saxon.pattern.NodeKindTest.TEXT));
		Assert.Same(elementOrText, com.weldelia.ee.pattern.Adjunct.getPatternAdjunct(elementOrText).optimizeForType(net.sf.saxon.type.Type.TEXT));
	}

	/// <summary>A call of tokenize#3, as the parser would give it.</summary>
	private class TokenizeCall : net.sf.saxon.expr.SystemFunctionCall
	{
		public override bool isCallOn(Type type) => type == typeof(net.sf.saxon.functions.Tokenize_3);
	}

	[Fact]
	public void TokenizedPreconditionsNumberEachComparedTokenAndBuildTheirMatcher()
	{
		// tokenize(...) = 'a' and tokenize(...) = 'b', each in two rules
		var tokens = new TokenizeCall();
		var isA = new net.sf.saxon.expr.GeneralComparison(tokens, net.sf.saxon.expr.parser.Token.EQUALS, new net.sf.saxon.expr.StringLiteral(java.lang.CharSequence.Cast("a")));
		var isB = new net.sf.saxon.expr.GeneralComparison(tokens, net.sf.saxon.expr.parser.Token.EQUALS, new net.sf.saxon.expr.StringLiteral(java.lang.CharSequence.Cast("b")));
		var preconditions = new com.weldelia.ee.pattern.preconditions.RealPreconditions(new com.weldelia.ee.pattern.PatternOptimizationEE());
		var both = new java.util.ArrayList();
		both.add(isA);
		both.add(isB);
		preconditions.addAll(both);
		preconditions.addAll(both);
		preconditions.process();
		java.util.Map indexes = preconditions.getIndexes();
		Assert.Equal(new[] { 0, 1 }, new[] { isA, isB }.Select(c => ((java.lang.Integer)indexes.get(c)).intValue()).Order());
		Assert.NotNull(preconditions.makeRuleSearchState(null));
	}

	/// <summary>An operand whose dependencies the type checker has found.</summary>
	private class Depending(int dependencies) : net.sf.saxon.expr.Expression
	{
		public override int getDependencies() => dependencies;
	}

	[Fact]
	public void AnIndexedFilterDependsOnTheOuterFocusOnlyThroughItsSearch()
	{
		// $base[use = search]: use is evaluated on each item of $base, search on the outer context item
		const int onContextItem = net.sf.saxon.expr.StaticProperty.DEPENDS_ON_CONTEXT_ITEM;
		var searchOnFocus = new com.weldelia.ee.optim.IndexedFilterExpression(new Depending(0), new Depending(0), new Depending(onContextItem), null, false);
		Assert.Equal(onContextItem, searchOnFocus.computeDependencies());
		var useOnFocus = new com.weldelia.ee.optim.IndexedFilterExpression(new Depending(0), new Depending(onContextItem), new Depending(0), null, false);
		Assert.Equal(0, useOnFocus.computeDependencies());
	}

	/// <summary>A dynamic context whose context item is the given node.</summary>
	private class Focus(net.sf.saxon.om.Item item) : net.sf.saxon.expr.XPathContextMajor
	{
		public override net.sf.saxon.om.Item getContextItem() => item;
	}

	[Fact]
	public void RulePreconditionsHoldWhereverTheirPatternMatches()
	{
		// What a mode of the layer's configuration records for its template rules' patterns.
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var builder = new net.sf.saxon.tree.linked.LinkedTreeBuilder(config.makePipelineConfiguration());
		net.sf.saxon.@event.Sender.send(new javax.xml.transform.stream.StreamSource(new java.io.StringReader("<a><b><b/></b></a>")), builder, new net.sf.saxon.lib.ParseOptions());
		var outer = ((net.sf.saxon.om.NodeInfo)builder.getCurrentRoot()).iterateAxis(net.sf.saxon.om.AxisInfo.DESCENDANT, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
		outer.next();
		var outerB = (net.sf.saxon.om.NodeInfo)outer.next();
		var innerB = (net.sf.saxon.om.NodeInfo)outer.next();
		var b = new net.sf.saxon.pattern.NodeTestPattern(new net.sf.saxon.pattern.NameTest(net.sf.saxon.type.Type.ELEMENT, "", "b", config.getNamePool()));

		// match="b//b": the upper b must be a proper ancestor, never the node itself.
		var preconditions = new java.util.HashMap();
		var characteristics = new java.util.HashMap();
		var rule = new com.weldelia.ee.trans.RuleEE();
		com.weldelia.ee.trans.AncestorPatternOptimizer.getInstance().process(rule, new net.sf.saxon.pattern.AncestorQualifiedPattern(b, b, net.sf.saxon.om.AxisInfo.ANCESTOR), preconditions, characteristics);
		var ancestor = (com.weldelia.ee.trans.Characteristic)characteristics.keySet().iterator().next();
		Assert.False(((java.lang.Boolean)ancestor.evaluate(new Focus(outerB))).booleanValue());
		Assert.True(((java.lang.Boolean)ancestor.evaluate(new Focus(innerB))).booleanValue());

		// match="b[@n > 1]" gets no precondition that @n equals 1; match="b[@n eq 1]" does.
		var optimizer = com.weldelia.ee.trans.IntEqualityPatternOptimizer.getInstance();
		net.sf.saxon.pattern.Pattern Compare(int op) => new net.sf.saxon.pattern.PatternWithPredicate(b, new net.sf.saxon.expr.CompareToIntegerConstant(new net.sf.saxon.expr.ContextItemExpression(), op, java.lang.Long.valueOf(1)));
		Assert.False(optimizer.appliesTo(Compare(net.sf.saxon.expr.parser.Token.FGT)));
		Assert.True(optimizer.appliesTo(Compare(net.sf.saxon.expr.parser.Token.FEQ)));
	}

	[Fact]
	public void ATreeWalkerNamesTheEmptyElementWhoseEndItReports()
	{
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var builder = new net.sf.saxon.tree.linked.LinkedTreeBuilder(config.makePipelineConfiguration());
		net.sf.saxon.@event.Sender.send(new javax.xml.transform.stream.StreamSource(new java.io.StringReader("<a><b/></a>")), builder, new net.sf.saxon.lib.ParseOptions());
		var walker = com.weldelia.pull.TreeWalker.makeTreeWalker((net.sf.saxon.om.NodeInfo)builder.getCurrentRoot());
		var events = new List<string>();
		for (int e = walker.next(); e != -1; e = walker.next())
		{
			// 4 and 5 start and end an element
			events.Add(e == 4 || e == 5 ? e + walker.getNodeName().getLocalPart() : e.ToString());
		}
		Assert.Equal(new[] { "2", "4a", "4b", "5b", "5a", "3" }, events);
	}

	[Fact]
	public void CopyingANodeWhoseTreeHasNoAccumulatorDataCopiesNothing()
	{
		// xsl:copy-of with copy-accumulators="yes" of a document no accumulator has been evaluated on
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var builder = new net.sf.saxon.tree.linked.LinkedTreeBuilder(config.makePipelineConfiguration());
		net.sf.saxon.@event.Sender.send(new javax.xml.transform.stream.StreamSource(new java.io.StringReader("<a/>")), builder, new net.sf.saxon.lib.ParseOptions());
		var manager = new com.weldelia.trans.AccumulatorManagerPE();
		manager.copyAccumulatorData((net.sf.saxon.om.NodeInfo)builder.getCurrentRoot(), new net.sf.saxon.tree.wrapper.VirtualCopy());
	}
}
