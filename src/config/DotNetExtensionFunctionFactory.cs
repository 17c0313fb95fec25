/*
 * Builds Saxon extension-function call expressions that bind XPath calls to .NET members. Each
 * request reflectively creates a fresh instance of a configurable call class
 * (DotNetExtensionFunctionCall unless replaced), initializes it with the function name, declaring
 * type, member and the configuration captured at construction, then attaches the argument
 * expressions. A replacement class set through setExtensionFunctionClass affects only calls made
 * after it is set.
 */
namespace com.weldelia.config
{
	public class DotNetExtensionFunctionFactory : java.lang.Object, net.sf.saxon.functions.registry.ExtensionFunctionFactory
    {
        /// <summary>
        /// Instantiated once per call; it must be DotNetExtensionFunctionCall or a subclass, or the
        /// cast in makeExtensionFunctionCall throws.
        /// </summary>
        private java.lang.Class extensionFunctionCallClass;
        private net.sf.saxon.Configuration config;

        private static global::ikvm.@internal.CallerID callerID;

        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 163, 200, 235, 61, 103 })]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DotNetExtensionFunctionFactory(net.sf.saxon.Configuration config)
        {
            this.extensionFunctionCallClass = ikvm.@internal.ClassLiteral<com.weldelia.expr.DotNetExtensionFunctionCall>.Value;
            this.config = config;
        }

        public virtual void setExtensionFunctionClass(java.lang.Class subclass)
        {
            // The class is not checked here, so an unsuitable class fails only when a call is
            // built.
            this.extensionFunctionCallClass = subclass;
        }

        [IKVM.Attributes.LineNumberTable(new byte[] { 6, 255, 26, 69, 226, 60, 97, 113, 98, 146, 111, 104 })]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual net.sf.saxon.expr.Expression makeExtensionFunctionCall(net.sf.saxon.om.StructuredQName functionName, System.Type theClass, System.Reflection.MemberInfo method, net.sf.saxon.expr.Expression[] arguments)
        {
            com.weldelia.expr.DotNetExtensionFunctionCall dotNetExtensionFunctionCall;
            try
            {
                // Uses the public no-argument constructor, passing this class's caller identity
                // for the access check.
                dotNetExtensionFunctionCall = (com.weldelia.expr.DotNetExtensionFunctionCall)(object)this.extensionFunctionCallClass.newInstance(DotNetExtensionFunctionFactory.getCallerID());
            }
            catch (java.lang.InstantiationException ex)
            {
                throw new java.lang.IllegalArgumentException(ex.getMessage());
            }
            catch (java.lang.IllegalAccessException ex)
            {
                throw new java.lang.IllegalArgumentException(ex.getMessage());
            }
            dotNetExtensionFunctionCall.init(functionName, theClass, method, this.config);
            dotNetExtensionFunctionCall.setArguments(arguments);
            return dotNetExtensionFunctionCall;
        }

		internal static global::ikvm.@internal.CallerID getCallerID()
		{
			// Created on first use and reused afterwards.
			if (DotNetExtensionFunctionFactory.callerID == null)
			{
				DotNetExtensionFunctionFactory.callerID = new DotNetExtensionFunctionFactory.CallerIDImpl();
			}
			return DotNetExtensionFunctionFactory.callerID;
		}

		private sealed class CallerIDImpl : global::ikvm.@internal.CallerID
		{
			internal CallerIDImpl()
			{
			}
		}
    }
}
