// Stand-in for the base engine's PatternOptimization: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class PatternOptimization : java.lang.Object
	{
		public virtual bool isOptimize()
		{
			return false;
		}

		public virtual void write(global::javax.xml.stream.XMLStreamWriter @out)
		{
		}

		public global::java.lang.Iterable indexDefnList;

		public virtual bool isDITA()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isDITA is not available in the engine stand-in");
		}

		public virtual bool isDITA2()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isDITA2 is not available in the engine stand-in");
		}

		public virtual bool isIndexComparisonPredicates()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isIndexComparisonPredicates is not available in the engine stand-in");
		}

		public virtual bool isPreconditions()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isPreconditions is not available in the engine stand-in");
		}

		public virtual bool isUseIndexRules()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isUseIndexRules is not available in the engine stand-in");
		}

		public virtual bool isUseRewrites()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isUseRewrites is not available in the engine stand-in");
		}

		public virtual bool isUseRuleOptimization()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isUseRuleOptimization is not available in the engine stand-in");
		}

		public virtual bool isUseWhichOfExpressions()
		{
			throw new net.sf.saxon.trans.XPathException("PatternOptimization.isUseWhichOfExpressions is not available in the engine stand-in");
		}
	}
}
