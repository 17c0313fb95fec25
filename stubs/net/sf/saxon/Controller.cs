// Stand-in for the base engine's Controller: the members that the files call or override.
namespace net.sf.saxon
{
	public class Controller : java.lang.Object
	{
		private net.sf.saxon.Configuration configuration;

		public Controller()
		{
		}

		public Controller(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
			this.executable = new net.sf.saxon.expr.instruct.Executable(configuration0);
		}

		private net.sf.saxon.expr.instruct.Executable executable;

		public Controller(object arg0, object arg1)
		{
			this.configuration = arg0 as net.sf.saxon.Configuration;
			this.executable = arg1 as net.sf.saxon.expr.instruct.Executable;
		}

		public virtual net.sf.saxon.@event.SequenceOutputter allocateSequenceOutputter(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Controller.allocateSequenceOutputter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}

		private readonly net.sf.saxon.om.DocumentPool documentPool = new net.sf.saxon.om.DocumentPool();

		public virtual net.sf.saxon.om.DocumentPool getDocumentPool()
		{
			return documentPool;
		}

		private net.sf.saxon.lib.UnfailingErrorListener errorListener;

		public virtual net.sf.saxon.lib.UnfailingErrorListener getErrorListener()
		{
			if (errorListener == null)
			{
				errorListener = (configuration == null ? null : configuration.getErrorListener()) ?? new net.sf.saxon.lib.StandardErrorListener();
			}
			return errorListener;
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			return executable;
		}

		public virtual net.sf.saxon.lib.TreeModel getModel()
		{
			return treeModel;
		}

		public virtual object getOutputURIResolver()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.getOutputURIResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.Logger getTraceFunctionDestination()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.getTraceFunctionDestination is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.TraceListener getTraceListener()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.getTraceListener is not available in the engine stand-in");
		}

		public virtual global::java.util.HashMap getUserData(object arg0, string arg1)
		{
			object value;
			// A stored value that is not a java.util.HashMap comes back as null in this stub,
			// while the engine's getUserData returns whatever was stored under that key and name.
			return userData.TryGetValue((arg0, arg1), out value) ? value as global::java.util.HashMap : null;
		}

		public virtual bool isTracing()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.isTracing is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.Builder makeBuilder()
		{
			return new net.sf.saxon.tree.tiny.TinyBuilder(makePipelineConfiguration());
		}

		public virtual net.sf.saxon.@event.PipelineConfiguration makePipelineConfiguration()
		{
			net.sf.saxon.@event.PipelineConfiguration pipe = configuration.makePipelineConfiguration();
			pipe.setController(this);
			return pipe;
		}

		public virtual net.sf.saxon.expr.XPathContextMajor newXPathContext()
		{
			return new net.sf.saxon.expr.XPathContextMajor(this);
		}

		public virtual void removeUnavailableOutputDestination(object arg0)
		{
		}

		/// <summary>
		/// The error is dropped unreported here, unlike the engine, which passes it to the error
		/// listener.
		/// </summary>
		public virtual void reportFatalError(net.sf.saxon.trans.XPathException xPathException0)
		{
		}

		private object baseOutputURI;

		public virtual void setBaseOutputURI(object arg0)
		{
			this.baseOutputURI = arg0;
		}

		private object defaultCollection;

		public virtual void setDefaultCollection(object arg0)
		{
			this.defaultCollection = arg0;
		}

		private object model;

		private net.sf.saxon.lib.TreeModel treeModel = net.sf.saxon.lib.TreeModel.TINY_TREE;

		public virtual void setModel(net.sf.saxon.lib.TreeModel model)
		{
			treeModel = model;
		}

		public virtual void setParameter(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.om.Sequence sequence1)
		{
			parameters.put(structuredQName0, sequence1);
		}

		private readonly global::java.util.HashMap parameters = new global::java.util.HashMap();

		private net.sf.saxon.expr.parser.PathMap useDocumentProjection;

		public virtual void setUseDocumentProjection(net.sf.saxon.expr.parser.PathMap pathMap0)
		{
			this.useDocumentProjection = pathMap0;
		}

		private readonly global::System.Collections.Generic.Dictionary<(object, string), object> userData = new global::System.Collections.Generic.Dictionary<(object, string), object>();

		public virtual void setUserData(object arg0, string arg1, object arg2)
		{
			userData[(arg0, arg1)] = arg2;
		}

		/// <summary>
		/// An empty body: nothing is transformed and the result is never written, unlike the
		/// engine, which runs the transformation.
		/// </summary>
		public virtual void transform(global::javax.xml.transform.Source source0, global::javax.xml.transform.Result result1)
		{
		}

		public net.sf.saxon.trans.KeyManager KeyManager;

		public virtual string getBaseOutputURI()
		{
			return (string)baseOutputURI;
		}

		private readonly global::System.Collections.Generic.Dictionary<object, net.sf.saxon.expr.instruct.Bindery> binderies = new global::System.Collections.Generic.Dictionary<object, net.sf.saxon.expr.instruct.Bindery>();

		// One bindery per package, made when first asked for and kept.
		public virtual net.sf.saxon.expr.instruct.Bindery getBindery(net.sf.saxon.expr.PackageData packageData0)
		{
			object key = (object)packageData0 ?? this;
			net.sf.saxon.expr.instruct.Bindery bindery;
			if (!binderies.TryGetValue(key, out bindery))
			{
				bindery = new net.sf.saxon.expr.instruct.Bindery();
				binderies[key] = bindery;
			}
			return bindery;
		}

		public virtual object getGlobalContextItem()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.getGlobalContextItem is not available in the engine stand-in");
		}

		public virtual global::java.util.Map getMessageCounters()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.getMessageCounters is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.StandardURIResolver getStandardURIResolver()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.getStandardURIResolver is not available in the engine stand-in");
		}

		public virtual global::javax.xml.transform.URIResolver getUnparsedTextURIResolver()
		{
			throw new net.sf.saxon.trans.XPathException("Controller.getUnparsedTextURIResolver is not available in the engine stand-in");
		}

		public virtual void pauseTracing(bool arg0)
		{
		}

		public virtual void warning(string arg0, object arg1, object arg2)
		{
		}
	}
}
