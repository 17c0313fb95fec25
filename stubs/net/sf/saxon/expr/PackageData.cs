// Stand-in for the base engine's PackageData: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class PackageData : java.lang.Object
	{
		private net.sf.saxon.Configuration configuration;

		public PackageData()
		{
		}

		public PackageData(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		public virtual net.sf.saxon.expr.accum.AccumulatorRegistry getAccumulatorRegistry()
		{
			throw new net.sf.saxon.trans.XPathException("PackageData.getAccumulatorRegistry is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}

		public virtual java.util.List getGlobalVariableList()
		{
			throw new net.sf.saxon.trans.XPathException("PackageData.getGlobalVariableList is not available in the engine stand-in");
		}

		private net.sf.saxon.trans.KeyManager keyManager;

		public virtual net.sf.saxon.trans.KeyManager getKeyManager()
		{
			if (keyManager == null)
			{
				keyManager = new net.sf.saxon.trans.KeyManager();
			}
			return keyManager;
		}

		public virtual int getLocalLicenseId()
		{
			return localLicenseId;
		}

		/// <summary>
		/// Throws in this stub, whereas Saxon returns the stored rule.
		/// </summary>
		public virtual net.sf.saxon.om.SpaceStrippingRule getSpaceStrippingRule()
		{
			throw new net.sf.saxon.trans.XPathException("PackageData.getSpaceStrippingRule is not available in the engine stand-in");
		}

		private int hostLanguage;

		public virtual void setHostLanguage(int arg0)
		{
			this.hostLanguage = arg0;
		}

		private int localLicenseId;

		public virtual void setLocalLicenseId(int arg0)
		{
			this.localLicenseId = arg0;
		}

		private bool schemaAware;

		public virtual void setSchemaAware(bool arg0)
		{
			this.schemaAware = arg0;
		}

		private int xPathVersion;

		public virtual void setXPathVersion(int arg0)
		{
			this.xPathVersion = arg0;
		}

		public virtual int getHostLanguage()
		{
			return hostLanguage;
		}

		/// <summary>
		/// Throws in this stub, whereas Saxon returns the stored flag.
		/// </summary>
		public virtual bool isRelocatable()
		{
			throw new net.sf.saxon.trans.XPathException("PackageData.isRelocatable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.TypeAliasManager obtainTypeAliasManager()
		{
			throw new net.sf.saxon.trans.XPathException("PackageData.obtainTypeAliasManager is not available in the engine stand-in");
		}

		public virtual bool isSchemaAware()
		{
			return schemaAware;
		}
	}
}
