// Stand-in for the base engine's AccessorFn: a system function that extracts one component of a
// date, time or duration value.
namespace net.sf.saxon.functions
{
	public class AccessorFn : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "AccessorFnCompiler";
		}

		protected internal AccessorFn.Component componentId;

		public virtual AccessorFn.Component getComponentId()
		{
			return componentId;
		}

		// Names the component that AtomicValue.getComponent extracts.
		public class Component : java.lang.Object
		{
		}
	}
}
