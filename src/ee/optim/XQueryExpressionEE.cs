/*
 * Extends XQueryExpression with three ways of running a query: applying updates, pruning input
 * documents with a path map, and evaluating while the input is parsed as a stream. The constructor
 * records whether the expression is updating, then walks the tree so StreamInstrPreparer can
 * replace each StreamInstr with its prepared form. For streaming queries it then builds an
 * Inversion of the rewritten tree. newController creates the controller used by both runUpdate
 * overloads and by runStreamed, adjusting its tree model and document projection from this
 * object's state. runStreamed sends source events through a chain of receivers into a StreamWatch
 * over the inversion, which writes to the serializer.
 */
using System;

using com.weldelia.ee.stream;

using com.weldelia.ee.stream.watch;
using QuitParsingException = net.sf.saxon.trans.QuitParsingException;

using java.lang;

using java.util;

using javax.xml.transform;

using javax.xml.transform.stream;

using net.sf.saxon;

using net.sf.saxon.expr;

using net.sf.saxon.expr.instruct;

using GlobalVariable = net.sf.saxon.expr.instruct.GlobalVariable;

using net.sf.saxon.expr.parser;

using net.sf.saxon.lib;

using net.sf.saxon.om;

using net.sf.saxon.query;

using net.sf.saxon.@event;

using net.sf.saxon.serialize;

using net.sf.saxon.trans;

using XPathException = net.sf.saxon.trans.XPathException;

namespace com.weldelia.ee.optim
{
	public class XQueryExpressionEE : XQueryExpression
	{
		/// <summary>
		/// Set only through setAllowDocumentProjection; when true, newController gives every new
		/// controller the path map.
		/// </summary>
		private bool allowDocumentProjection;

		/// <summary>
		/// Read from the expression passed in, before StreamInstrPreparer may replace it; it gates
		/// both runUpdate overloads and the tree model chosen in newController.
		/// </summary>
		private bool isUpdating;

		private PathMap pathMap;

		/// <summary>
		/// Stays null unless the query was built with streaming true.
		/// </summary>
		private Inversion inversion;

		public XQueryExpressionEE(Expression exp, QueryModule mainModule, bool streaming) : base(exp, mainModule, streaming)
		{
			isUpdating = exp.isUpdatingExpression();
			// This runs before the inversion below, so the inversion is built from the tree after
			// any StreamInstr replacements.
			ExpressionTool.processExpressionTree(expression, null, new StreamInstrPreparer(this, mainModule.getPackageData()));
			// Only a query compiled for streaming is inverted; runStreamed refuses the others.
			if (streaming)
			{
				inversion = Inversion.invertExpression(expression, false);
			}
		}

		/// <summary>
		/// Creates the map from the main expression on first use, then on every call adds the
		/// select expressions of used global variables from each package of the executable, so
		/// their paths count toward projection too.
		/// </summary>
		public virtual PathMap getPathMap()
		{
			if (pathMap == null)
			{
				pathMap = new PathMap(expression);
			}
			Iterator iterator = getExecutable().getPackages().iterator();
			while (iterator.hasNext())
			{
				PackageData packageData = (PackageData)iterator.next();
				Iterator variableIterator = packageData.getGlobalVariableList().iterator();
				while (variableIterator.hasNext())
				{
					GlobalVariable globalVariable = (GlobalVariable)variableIterator.next();
					// Unused variables and variables without a select expression add nothing to
					// the map.
					if (!globalVariable.isUnused())
					{
						Expression selectExpression = globalVariable.getSelectExpression();
						if (selectExpression != null)
						{
							selectExpression.addToPathMap(pathMap, null);
						}
					}
				}
			}
			return pathMap;
		}

		public override bool isUpdateQuery()
		{
			return isUpdating;
		}

		public override Controller newController(DynamicQueryContext env)
		{
			Controller controller = new Controller(executable.getConfiguration(), executable);
			// Updating queries switch from the tiny tree to the linked tree, because runUpdate
			// later casts each affected tree to MutableNodeInfo.
			if (isUpdateQuery() && controller.getModel() == TreeModel.TINY_TREE)
			{
				controller.setModel(TreeModel.LINKED_TREE);
			}
			// Runs after the model choice, so settings from the dynamic context are applied to the
			// controller as configured above.
			env.initializeController(controller);
			if (allowDocumentProjection)
			{
				controller.setUseDocumentProjection(getPathMap());
			}
			return controller;
		}

		public override void setAllowDocumentProjection(bool allowed)
		{
			allowDocumentProjection = allowed;
		}

		public override bool isDocumentProjectionAllowed()
		{
			return allowDocumentProjection;
		}

		/// <summary>
		/// Gathers the expression's pending updates into a list from the configuration, applies
		/// them using the main module's revalidation mode, and returns the trees they changed.
		/// </summary>
		public override Set runUpdate(DynamicQueryContext dynamicEnv)
		{
			if (!isUpdating)
			{
				string message = "Calling runUpdate() on a non-updating query";
				throw new XPathException(message);
			}
			Configuration configuration = executable.getConfiguration();
			Controller controller = newController(dynamicEnv);
			XPathContextMajor xPathContextMajor = initialContext(dynamicEnv, controller);
			try
			{
				PendingUpdateList pendingUpdateList = configuration.newPendingUpdateList();
				// The frame must be open before evaluation so that local variables have slots from
				// stackFrameMap.
				xPathContextMajor.openStackFrame(stackFrameMap);
				expression.evaluatePendingUpdates(xPathContextMajor, pendingUpdateList);
				pendingUpdateList.apply(xPathContextMajor, mainModule.getRevalidationMode());
				return pendingUpdateList.getAffectedTrees();
			}
			catch (XPathException ex)
			{
				// Each error goes to the controller's error listener at most once before it is
				// rethrown.
				if (!ex.hasBeenReported())
				{
					controller.getErrorListener().fatalError(ex);
				}
				throw;
			}
			finally
			{
				// The trace listener is closed after both success and failure.
				if (controller.getTraceListener() != null)
				{
					controller.getTraceListener().close();
				}
			}
		}

		/// <summary>
		/// Follows the same steps as the other overload, but hands each affected tree to the agent
		/// with the controller instead of returning the set.
		/// </summary>
		public override void runUpdate(DynamicQueryContext dynamicEnv, UpdateAgent agent)
		{
			if (!isUpdating)
			{
				string message = "Calling runUpdate() on a non-updating query";
				throw new XPathException(message);
			}
			Configuration configuration = executable.getConfiguration();
			Controller controller = newController(dynamicEnv);
			XPathContextMajor xPathContextMajor = initialContext(dynamicEnv, controller);
			try
			{
				PendingUpdateList pendingUpdateList = configuration.newPendingUpdateList();
				xPathContextMajor.openStackFrame(stackFrameMap);
				expression.evaluatePendingUpdates(xPathContextMajor, pendingUpdateList);
				pendingUpdateList.apply(xPathContextMajor, mainModule.getRevalidationMode());
				Iterator iterator = pendingUpdateList.getAffectedTrees().iterator();
				while (iterator.hasNext())
				{
					MutableNodeInfo item = (MutableNodeInfo)iterator.next();
					agent.update(item, controller);
				}
			}
			catch (XPathException ex)
			{
				if (!ex.hasBeenReported())
				{
					controller.getErrorListener().fatalError(ex);
				}
				throw;
			}
			finally
			{
				if (controller.getTraceListener() != null)
				{
					controller.getTraceListener().close();
				}
			}
		}

		/// <summary>
		/// Only a query with an inversion can run here; output goes to a serializer receiver for
		/// the given result and output properties.
		/// </summary>
		public override void runStreamed(DynamicQueryContext dynamicEnv, Source source, Result result, Properties outputProperties)
		{
			if (inversion == null)
			{
				string message = "Query was not compiled for streaming";
				throw new XPathException(message);
			}
			Controller controller = newController(dynamicEnv);
			XPathContextMajor xPathContextMajor = controller.newXPathContext();
			PipelineConfiguration pipelineConfiguration = controller.makePipelineConfiguration();
			pipelineConfiguration.setHostLanguage(Configuration.XQUERY);
			SerializerFactory serializerFactory = xPathContextMajor.getConfiguration().getSerializerFactory();
			Properties validatedProperties = validateOutputProperties(controller, outputProperties);
			Receiver receiver = serializerFactory.getReceiver(result, new SerializationProperties(validatedProperties), pipelineConfiguration);
			xPathContextMajor.setReceiver(receiver);
			string property = validatedProperties.getProperty("item-separator");
			// An item separator other than "#absent" wraps a ComplexContentOutputter so the
			// separator is written between items; the context receiver is reset so evaluation
			// writes through the wrapper.
			if (receiver is ComplexContentOutputter && property != null && !"#absent".Equals(property))
			{
				receiver = new SequenceNormalizerWithItemSeparator(receiver, property);
				xPathContextMajor.setReceiver((SequenceNormalizerWithItemSeparator)receiver);
			}
			// The receiver is opened before parsing because output is produced while Sender.send
			// is still running.
			receiver.open();
			// Events flow Sender, ContentDetector, StartTagBuffer, WatchManager; the watch manager
			// feeds the StreamWatch, which evaluates the inversion into the context receiver.
			WatchManager watchManager = new WatchManager(pipelineConfiguration);
			watchManager.setXPathContext(xPathContextMajor);
			StartTagBuffer startTagBuffer = new StartTagBuffer(watchManager);
			watchManager.setStartTagBuffer(startTagBuffer);
			StreamWatch watch = new StreamWatch(inversion, watchManager, xPathContextMajor);
			watchManager.addWatch(watch, true);
			startTagBuffer.setUnderlyingReceiver(watchManager);
			ContentDetector contentDetector = new ContentDetector(startTagBuffer);
			xPathContextMajor.openStackFrame(stackFrameMap);
			// Taken before sending and passed to closeStreamIfNecessary, so it reflects whether
			// the StreamResult had an output stream before the run.
			bool hadNoOutputStream = result is StreamResult && ((StreamResult)result).getOutputStream() == null;
			try
			{
				Sender.send(source, contentDetector, controller.getConfiguration().getParseOptions());
			}
			catch (QuitParsingException)
			{
			}
			catch (XPathException ex)
			{
				// The error is reported through the controller and rethrown, so the receiver close
				// below runs only after a finished or quit parse.
				controller.reportFatalError(ex);
				throw;
			}
			finally
			{
				if (controller.getTraceListener() != null)
				{
					controller.getTraceListener().close();
				}
			}
			// A QuitParsingException ends parsing early but still reaches this close, as a normal
			// run does.
			receiver.close();
			if (result is StreamResult)
			{
				closeStreamIfNecessary((StreamResult)result, hadNoOutputStream);
			}
		}

		public override void explainPathMap()
		{
			PathMap pathMap = getPathMap();
			StandardLogger standardLogger = new StandardLogger();
			standardLogger.info("DOCUMENT PROJECTION: PATH MAP");
			pathMap.diagnosticDump(standardLogger);
		}

		/// <summary>
		/// Used once in the constructor as the action applied to every node of the query's
		/// expression tree.
		/// </summary>
		internal class StreamInstrPreparer : java.lang.Object, ExpressionAction
		{
			internal PackageData packageData;

			internal XQueryExpressionEE query;

			internal StreamInstrPreparer(XQueryExpressionEE query, PackageData packageData)
			{
				this.query = query;
				this.packageData = packageData;
			}

			/// <summary>
			/// Returns true only when prepareForStreaming returned a different expression and that
			/// expression was put in the child's place.
			/// </summary>
			public virtual bool process(Expression child, object context)
			{
				if (child is StreamInstr)
				{
					Expression expression = ((StreamInstr)child).prepareForStreaming(packageData);
					if (expression != child)
					{
						// A replaced root is stored in the query itself; any other node is swapped
						// into each operand of its parent that points at it.
						if (child == query.expression)
						{
							query.expression = expression;
						}
						else
						{
							Iterator operands = child.getParentExpression().operands().iterator();
							while (operands.hasNext())
							{
								Operand operand = (Operand)operands.next();
								if (operand.getChildExpression() == child)
								{
									operand.setChildExpression(expression);
								}
							}
						}
						return true;
					}
				}
				return false;
			}
		}
	}
}
