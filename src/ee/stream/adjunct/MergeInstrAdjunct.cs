/*
 * Adds streaming to the merge instruction. At compile time checkStreamability decides for each
 * merge source whether its row select can be streamed. It wraps that select in snapshot() and
 * stores an inverted action on the source. computeStreamability judges the whole instruction by
 * requiring each source's for-each and select parts to be grounded and motionless. At run time
 * makeSourceIterators turns each item of a source's for-each-source into a pull iterator, backed
 * by a DocumentPusher that calls sendDocument to parse and stream that document. sendDocument
 * reads the invertedAction set by checkStreamability, so the check must have succeeded before any
 * document is sent.
 */
namespace com.weldelia.ee.stream.adjunct
{
	public class MergeInstrAdjunct : global::com.weldelia.ee.stream.adjunct.StreamingAdjunct
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {86, 104, 104, 103, 103, 136, 103, 136, 141, 108, 172, 104, 136, 136, 132, 117, 180, 153, 127, 17})]
		[global::System.Runtime.CompilerServices.SpecialName]
		private static void sendDocument(global::net.sf.saxon.expr.PackageData packageData, global::net.sf.saxon.expr.sort.MergeInstr.MergeSource mergeSource, string uri, global::net.sf.saxon.lib.ParseOptions parseOptions, global::net.sf.saxon.expr.XPathContext context)
		{
			global::net.sf.saxon.Controller controller = context.getController();
			// The new major context has its current template rule cleared and is handed only to
			// the StreamWatch. The original context goes to the pipeline and the watch manager.
			global::net.sf.saxon.expr.XPathContextMajor xPathContextMajor = context.newContext();
			xPathContextMajor.setCurrentTemplateRule(null);
			global::net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = controller.makePipelineConfiguration();
			pipelineConfiguration.setXPathContext(context);
			global::com.weldelia.ee.stream.watch.WatchManager watchManager = new global::com.weldelia.ee.stream.watch.WatchManager(pipelineConfiguration);
			watchManager.setXPathContext(context);
			AccumulatorRegistryEE accumulatorRegistryEE = (AccumulatorRegistryEE)packageData.getAccumulatorRegistry();
			// Accumulators are registered with the watch manager only when the package has an
			// accumulator registry and the source names accumulators.
			if (accumulatorRegistryEE != null && mergeSource.accumulators != null)
			{
				AccumulatorRegistryEE.registerSelectedAccumulators(watchManager, mergeSource.accumulators);
			}
			// Events flow from the parser into the start-tag buffer and then on to the watch
			// manager. The manager is also given the buffer so it can refer to it.
			global::net.sf.saxon.@event.StartTagBuffer startTagBuffer = new global::net.sf.saxon.@event.StartTagBuffer(watchManager);
			watchManager.setStartTagBuffer(startTagBuffer);
			startTagBuffer.setUnderlyingReceiver(watchManager);
			global::net.sf.saxon.@event.Receiver receiver = startTagBuffer;
			// Only a stylesheet package that strips type annotations adds an annotation stripper
			// in front of the buffer.
			if (packageData is global::net.sf.saxon.style.StylesheetPackage && ((global::net.sf.saxon.style.StylesheetPackage)packageData).isStripsTypeAnnotations())
			{
				receiver = packageData.getConfiguration().getAnnotationStripper(receiver);
			}
			// The watch is added before parsing begins, so it sees every event of the document
			// from its start.
			watchManager.addWatch(new global::com.weldelia.ee.stream.watch.StreamWatch((global::com.weldelia.ee.stream.Inversion)mergeSource.invertedAction, watchManager, xPathContextMajor), true);
			// The uri is resolved against the merge source's base URI, and the parsed document is
			// pushed through the receiver chain built above.
			net.sf.saxon.functions.DocumentFn.sendDoc(uri, mergeSource.baseURI, context, mergeSource.location, receiver, parseOptions);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MergeInstrAdjunct()
		{
		}

		/// <summary>
		/// Side effects: the row select is wrapped in snapshot(), and invertedAction is set on
		/// success. On failure, with Feature.STREAMING_FALLBACK on, a warning is issued and streamable is set
		/// to false. With it off, static error XTSE3430 is thrown.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void checkStreamability(global::net.sf.saxon.expr.sort.MergeInstr.MergeSource mergeSource, global::net.sf.saxon.Configuration config)
		{
			// Streamability setting read from the configuration; the value "off" turns streaming
			// off for this source.
			string streamabilityLevel = (string)config.getConfigurationProperty(global::net.sf.saxon.lib.Feature.STREAMABILITY);
			// Flag: 1 means streamable, 0 means not; only 0 triggers the fallback or error
			// handling below.
			int streamable = 1;
			global::java.util.ArrayList arrayList = new global::java.util.ArrayList();
			if (streamabilityLevel.Equals("off"))
			{
				arrayList.@add("Streaming is disabled at the Saxon Configuration level");
				streamable = 0;
			}
			else
			{
				global::com.weldelia.ee.trans.ContextItemStaticInfoEE.__clinit();
				// The row select is analysed as if its context item were a document node with
				// striding posture.
				global::com.weldelia.ee.trans.ContextItemStaticInfoEE contextItemStaticInfoEE = new global::com.weldelia.ee.trans.ContextItemStaticInfoEE(global::net.sf.saxon.pattern.NodeKindTest.DOCUMENT, false, global::com.weldelia.ee.stream.Posture.STRIDING);
				global::net.sf.saxon.expr.Expression rowSelect = mergeSource.getRowSelect();
				global::net.sf.saxon.expr.Expression expression;
				// An existing snapshot() call is kept as the outer expression, and its argument is
				// the part analysed. Otherwise a select such as "row" is wrapped as snapshot(row)
				// and written back to the source, while rowSelect stays "row".
				if (rowSelect.isCallOn(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.functions.SnapshotFn>.Value))
				{
					expression = rowSelect;
					rowSelect = ((global::net.sf.saxon.expr.SystemFunctionCall)rowSelect).getArg(0);
				}
				else
				{
					expression = net.sf.saxon.functions.SystemFunction.makeCall("snapshot", rowSelect.getRetainedStaticContext(), new global::net.sf.saxon.expr.Expression[]
					{
						mergeSource.getRowSelect()
					});
					mergeSource.setRowSelect(expression);
				}
				global::com.weldelia.ee.stream.PostureAndSweep streamability = global::com.weldelia.ee.stream.Streamability.getStreamability(rowSelect, contextItemStaticInfoEE, arrayList);
				// The inner select must have posture STRIDING, the same posture given in the context
				// info.
				if (streamability.getPosture() != global::com.weldelia.ee.stream.Posture.STRIDING)
				{
					streamable = 0;
					arrayList.@add("The select expression for the merge source is not striding");
				}
				else
				{
					// The result of this second analysis is discarded, but any reasons it adds
					// stay in the list. The inverted action is built from the snapshot-wrapped
					// expression.
					global::com.weldelia.ee.stream.Streamability.getStreamability(expression, contextItemStaticInfoEE, arrayList);
					mergeSource.invertedAction = global::com.weldelia.ee.stream.Inversion.invertExpression(expression, false);
				}
			}
			// Reasons are joined into one message, e.g. "Executing without streaming. The select
			// expression for the merge source is not striding. ".
			if (streamable == 0)
			{
				bool booleanProperty = config.getBooleanProperty(global::net.sf.saxon.lib.Feature.STREAMING_FALLBACK);
				if (booleanProperty)
				{
					global::net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new global::net.sf.saxon.tree.util.FastStringBuffer(120);
					fastStringBuffer.append("Executing without streaming. ");
					global::java.util.Iterator iterator = arrayList.iterator();
					while (iterator.hasNext())
					{
						string reason = (string)iterator.next();
						fastStringBuffer.append(reason + ". ");
					}
					config.getErrorListener().warning(new global::net.sf.saxon.trans.XPathException(fastStringBuffer.ToString()));
					// With fallback on, the source is marked non-streamable and compilation goes
					// on after the warning.
					mergeSource.streamable = false;
				}
				else
				{
					global::net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new global::net.sf.saxon.tree.util.FastStringBuffer(120);
					fastStringBuffer.append("Streaming requested for xsl:merge, but the construct is not streamable. ");
					global::java.util.Iterator iterator = arrayList.iterator();
					while (iterator.hasNext())
					{
						string reason = (string)iterator.next();
						fastStringBuffer.append(reason + ". ");
					}
					global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException(fastStringBuffer.ToString(), "XTSE3430");
					ex.setIsStaticError(true);
					throw ex;
				}
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/sort/MergeInstr$MergeSource;Lnet/sf/saxon/expr/PackageData;Lnet/sf/saxon/expr/XPathContext;)Ljava/util/List<Lnet/sf/saxon/expr/ContextMappingIterator<Lnet/sf/saxon/value/ExternalObject<Lnet/sf/saxon/expr/sort/ItemWithMergeKeys;>;>;>;")]
		public static global::java.util.List makeSourceIterators(global::net.sf.saxon.expr.sort.MergeInstr.MergeSource ms, global::net.sf.saxon.expr.PackageData pd, global::net.sf.saxon.expr.XPathContext c1)
		{
			// One iterator per item of the for-each-source sequence, in that order. An empty
			// sequence gives an empty list.
			global::java.util.ArrayList arrayList = new global::java.util.ArrayList();
			global::net.sf.saxon.om.SequenceIterator sequenceIterator = ms.getForEachSource().iterate(c1);
			while (true)
			{
				global::net.sf.saxon.om.Item item;
				if ((item = sequenceIterator.next()) == null)
				{
					break;
				}
				// Each document gets its own ParseOptions, built from the configuration's options
				// and then given the source's validation mode, top-level type and accumulators.
				global::net.sf.saxon.lib.ParseOptions parseOptions = new global::net.sf.saxon.lib.ParseOptions(c1.getConfiguration().getParseOptions());
				parseOptions.setSchemaValidationMode(ms.validation);
				parseOptions.setTopLevelType(ms.schemaType);
				parseOptions.setApplicableAccumulators(ms.accumulators);
				// The item's string value is used as the URI of the document to stream.
				string stringValue = item.getStringValue();
				PushToPull.Pusher pusher = new global::com.weldelia.ee.stream.adjunct.MergeInstrAdjunct.DocumentPusher(pd, ms, stringValue, parseOptions);
				// PushToPull turns the document pushed by the DocumentPusher into a sequence the
				// merge can pull from.
				global::net.sf.saxon.om.SequenceIterator documentIterator = new PushToPull(pusher, c1).getIterator();
				global::net.sf.saxon.expr.XPathContextMinor xPathContextMinor = c1.newMinorContext();
				// The minor context tracks focus on the document iterator, so the merge-key
				// mapping function works on each pulled item in turn.
				xPathContextMinor.trackFocus(documentIterator);
				global::net.sf.saxon.expr.sort.MergeInstr.MergeKeyMappingFunction mergeKeyMappingFunction = new global::net.sf.saxon.expr.sort.MergeInstr.MergeKeyMappingFunction(xPathContextMinor, ms);
				global::net.sf.saxon.expr.ContextMappingIterator contextMappingIterator = new global::net.sf.saxon.expr.ContextMappingIterator(mergeKeyMappingFunction, xPathContextMinor);
				arrayList.@add(contextMappingIterator);
			}
			return arrayList;
		}
		static MergeInstrAdjunct()
		{
			global::com.weldelia.ee.stream.adjunct.StreamingAdjunct.__clinit();
		}

		[global::IKVM.Attributes.Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {42, 108, 120, 127, 4, 108, 134, 127, 4, 108, 134, 127, 13, 108, 230, 53, 233, 78})]
		public override global::com.weldelia.ee.stream.PostureAndSweep computeStreamability(global::com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, global::java.util.List reasons)
		{
			global::net.sf.saxon.expr.sort.MergeInstr mergeInstr = (global::net.sf.saxon.expr.sort.MergeInstr)getExpression();
			global::net.sf.saxon.expr.sort.MergeInstr.MergeSource[] mergeSources = mergeInstr.getMergeSources();
			int i = 0;
			int count = mergeSources.Length;
			while (i < count)
			{
				global::net.sf.saxon.expr.sort.MergeInstr.MergeSource mergeSource = mergeSources[i];
				// A for-each-item expression, when present, must come out grounded and motionless
				// under the caller's context info.
				if (mergeSource.getForEachItem() != null && !global::com.weldelia.ee.stream.Streamability.getStreamability(mergeSource.getForEachItem(), contextInfo, reasons).equals(global::com.weldelia.ee.stream.PostureAndSweep.GROUNDED_AND_MOTIONLESS))
				{
					reasons.@add("The for-each-item expression, if present, must be grounded and motionless");
					// The first failing source ends the check with ROAMING_AND_FREE_RANGING. Later sources are not
					// examined.
					return global::com.weldelia.ee.stream.PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
				if (mergeSource.getForEachSource() != null && !global::com.weldelia.ee.stream.Streamability.getStreamability(mergeSource.getForEachSource(), contextInfo, reasons).equals(global::com.weldelia.ee.stream.PostureAndSweep.GROUNDED_AND_MOTIONLESS))
				{
					reasons.@add("The for-each-source expression, if present, must be grounded and motionless");
					return global::com.weldelia.ee.stream.PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
				// The row select is checked here only when neither for-each-item nor
				// for-each-source is present.
				if (mergeSource.getForEachItem() == null && mergeSource.getForEachSource() == null && !global::com.weldelia.ee.stream.Streamability.getStreamability(mergeSource.getRowSelect(), contextInfo, reasons).equals(global::com.weldelia.ee.stream.PostureAndSweep.GROUNDED_AND_MOTIONLESS))
				{
					reasons.@add("If neither of the attributes for-each-item or for-each-source is present, the select expression must be grounded and motionless");
					return global::com.weldelia.ee.stream.PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
				i++;
			}
			// Every source passed all three checks, including the case where there are no sources
			// at all.
			return global::com.weldelia.ee.stream.PostureAndSweep.GROUNDED_AND_MOTIONLESS;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		private sealed class DocumentPusher : PushToPull.Pusher
		{
			private readonly global::net.sf.saxon.expr.PackageData packageData;
			private readonly global::net.sf.saxon.expr.sort.MergeInstr.MergeSource mergeSource;
			private readonly string uri;
			private readonly global::net.sf.saxon.lib.ParseOptions parseOptions;

			internal DocumentPusher(global::net.sf.saxon.expr.PackageData packageData, global::net.sf.saxon.expr.sort.MergeInstr.MergeSource mergeSource, string uri, global::net.sf.saxon.lib.ParseOptions parseOptions)
			{
				this.packageData = packageData;
				this.mergeSource = mergeSource;
				this.uri = uri;
				this.parseOptions = parseOptions;
			}

			public void push(global::net.sf.saxon.expr.XPathContext context)
			{
				global::com.weldelia.ee.stream.adjunct.MergeInstrAdjunct.sendDocument(packageData, mergeSource, uri, parseOptions, context);
			}
		}
	}
}
