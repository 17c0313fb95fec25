// Stand-in for the base engine's Executable: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Executable : java.lang.Object
	{
		private net.sf.saxon.Configuration configuration;

		public Executable()
		{
		}

		public Executable(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		private readonly global::java.util.ArrayList queryLibraryModules = new global::java.util.ArrayList();

		public virtual void addQueryLibraryModule(net.sf.saxon.query.QueryLibrary queryLibrary0)
		{
			queryLibraryModules.add(queryLibrary0);
		}

		public virtual bool createsSecondaryResult()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.createsSecondaryResult is not available in the engine stand-in");
		}

		public virtual void fixupQueryModules(net.sf.saxon.query.QueryModule queryModule0)
		{
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}

		public virtual net.sf.saxon.functions.FunctionLibraryList getFunctionLibrary()
		{
			if (functionLibrary != null && !(functionLibrary is net.sf.saxon.functions.FunctionLibraryList))
			{
				net.sf.saxon.functions.FunctionLibraryList list = new net.sf.saxon.functions.FunctionLibraryList();
				list.addFunctionLibrary(functionLibrary);
				functionLibrary = list;
			}
			return (net.sf.saxon.functions.FunctionLibraryList)functionLibrary;
		}

		public virtual net.sf.saxon.expr.instruct.GlobalVariable getGlobalVariable(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getGlobalVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager getGlobalVariableMap()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getGlobalVariableMap is not available in the engine stand-in");
		}

		public virtual object getInitialContextItemVariableName()
		{
			return initialContextItemVariableName;
		}

		public virtual net.sf.saxon.trans.KeyManager getKeyManager()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getKeyManager is not available in the engine stand-in");
		}

		/// <summary>
		/// The body is empty in this stub, so the variable is not stored. A later getGlobalVariable
		/// call throws rather than finding it, unlike Saxon.
		/// </summary>
		public virtual void registerGlobalVariable(net.sf.saxon.expr.instruct.GlobalVariable globalVariable0)
		{
		}

		private net.sf.saxon.functions.FunctionLibrary functionLibrary;

		public virtual void setFunctionLibrary(net.sf.saxon.functions.FunctionLibrary functionLibrary0)
		{
			this.functionLibrary = functionLibrary0;
		}

		private net.sf.saxon.om.StructuredQName initialContextItemVariableName;

		public virtual void setInitialContextItemVariableName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.initialContextItemVariableName = structuredQName0;
		}

		private bool schemaAware;

		public virtual void setSchemaAware(bool arg0)
		{
			this.schemaAware = arg0;
		}

		private net.sf.saxon.expr.PackageData topLevelPackage;

		public virtual void setTopLevelPackage(net.sf.saxon.expr.PackageData packageData0)
		{
			this.topLevelPackage = packageData0;
		}

		public virtual global::java.util.Properties getDefaultOutputProperties()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getDefaultOutputProperties is not available in the engine stand-in");
		}

		public virtual int getHostLanguage()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getHostLanguage is not available in the engine stand-in");
		}

		public virtual object getNamedCollation(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getNamedCollation is not available in the engine stand-in");
		}

		public virtual java.lang.Iterable getPackages()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getPackages is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.serialize.SerializationProperties getPrimarySerializationProperties()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.getPrimarySerializationProperties is not available in the engine stand-in");
		}

		public virtual bool isAllowXPath30()
		{
			throw new net.sf.saxon.trans.XPathException("Executable.isAllowXPath30 is not available in the engine stand-in");
		}

		public virtual bool isSchemaAware()
		{
			return schemaAware;
		}
	}
}
