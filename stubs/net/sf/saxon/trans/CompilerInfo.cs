// Stand-in for the base engine's CompilerInfo: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class CompilerInfo : java.lang.Object
	{
		public CompilerInfo()
		{
		}

		public CompilerInfo(object arg0)
		{
			foreach (global::System.Reflection.FieldInfo field in typeof(CompilerInfo).GetFields(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic))
			{
				field.SetValue(this, field.GetValue(arg0));
			}
		}

		public virtual net.sf.saxon.trans.PackageLoaderHE getPackageLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("CompilerInfo.getPackageLibrary is not available in the engine stand-in");
		}

		public virtual global::java.util.Collection getQueryLibraries()
		{
			throw new net.sf.saxon.trans.XPathException("CompilerInfo.getQueryLibraries is not available in the engine stand-in");
		}

		private object errorListener;

		public virtual void setErrorListener(object arg0)
		{
			this.errorListener = arg0;
		}

		private bool generateByteCode;

		public virtual void setGenerateByteCode(bool arg0)
		{
			this.generateByteCode = arg0;
		}

		private bool justInTimeCompilation;

		public virtual void setJustInTimeCompilation(bool arg0)
		{
			this.justInTimeCompilation = arg0;
		}

		private bool schemaAware;

		public virtual void setSchemaAware(bool arg0)
		{
			this.schemaAware = arg0;
		}

		private string targetEdition;

		public virtual void setTargetEdition(string arg0)
		{
			this.targetEdition = arg0;
		}

		private object uRIResolver;

		public virtual void setURIResolver(object arg0)
		{
			this.uRIResolver = arg0;
		}

		public virtual object getErrorListener()
		{
			return errorListener;
		}

		public virtual net.sf.saxon.pattern.PatternOptimization getPatternOptimization()
		{
			throw new net.sf.saxon.trans.XPathException("CompilerInfo.getPatternOptimization is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.parser.OptimizerOptions optimizerOptions;

		public virtual void setOptimizerOptions(net.sf.saxon.expr.parser.OptimizerOptions optimizerOptions0)
		{
			this.optimizerOptions = optimizerOptions0;
		}
	}
}
