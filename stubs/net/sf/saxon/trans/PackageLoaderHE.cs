// Stand-in for the base engine's PackageLoaderHE: loads an exported package (SEF) tree. It keeps the
// loaders, fixups and packages its subclasses use; an element is loaded by the loader registered for
// its local name. Reading types and functions from the export needs the engine's own work.
namespace net.sf.saxon.trans
{
	public class PackageLoaderHE : net.sf.saxon.trans.packages.IPackageLoader
	{
		public interface ExpressionLoader
		{
			net.sf.saxon.expr.Expression loadFrom(PackageLoaderHE loader, net.sf.saxon.om.NodeInfo element);
		}

		public static java.util.HashMap expressionLoaders = new java.util.HashMap();

		private readonly net.sf.saxon.Configuration config;

		public java.util.HashMap userFunctions = new java.util.HashMap();

		public java.util.List completionActions = new java.util.ArrayList();

		public java.util.HashMap stylesheetPackages = new java.util.HashMap();

		public java.util.Stack fixups = new java.util.Stack();

		protected internal java.util.Stack fixupStack = new java.util.Stack();

		private readonly java.util.Stack packStack = new java.util.Stack();

		public PackageLoaderHE(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public virtual net.sf.saxon.style.StylesheetPackage getPackage()
		{
			return (net.sf.saxon.style.StylesheetPackage)fixupStack.peek();
		}

		public virtual java.util.Stack getPackStack()
		{
			return packStack;
		}

		public virtual void addCompletionAction(net.sf.saxon.om.Action action)
		{
			completionActions.add(action);
		}

		public virtual void needsPELicense(string name)
		{
			config.checkLicensedFeature(net.sf.saxon.Configuration.LicenseFeature.PROFESSIONAL_EDITION, name, -1);
		}

		public virtual void needsEELicense(string name)
		{
			config.checkLicensedFeature(net.sf.saxon.Configuration.LicenseFeature.ENTERPRISE_XSLT, name, -1);
		}

		public virtual net.sf.saxon.om.NodeInfo getChild(net.sf.saxon.om.NodeInfo parent, int n)
		{
			net.sf.saxon.tree.iter.AxisIterator kids = parent.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
			net.sf.saxon.om.NodeInfo child;
			while ((child = kids.next()) != null)
			{
				if (n-- == 0)
				{
					return child;
				}
			}
			return null;
		}

		public virtual net.sf.saxon.expr.Expression loadExpression(net.sf.saxon.om.NodeInfo element)
		{
			if (element == null)
			{
				return null;
			}
			ExpressionLoader loader = (ExpressionLoader)expressionLoaders.get(element.getLocalPart());
			if (loader == null)
			{
				throw new XPathException("PackageLoaderHE.loadExpression (" + element.getLocalPart() + ") is not available in the engine stand-in");
			}
			return loader.loadFrom(this, element);
		}

		public virtual net.sf.saxon.expr.Expression getFirstChildExpression(net.sf.saxon.om.NodeInfo parent)
		{
			return loadExpression(getChild(parent, 0));
		}

		public virtual net.sf.saxon.expr.Expression getSecondChildExpression(net.sf.saxon.om.NodeInfo parent)
		{
			return loadExpression(getChild(parent, 1));
		}

		public virtual net.sf.saxon.expr.Expression getExpressionWithRole(net.sf.saxon.om.NodeInfo parent, string role)
		{
			net.sf.saxon.tree.iter.AxisIterator kids = parent.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
			net.sf.saxon.om.NodeInfo child;
			while ((child = kids.next()) != null)
			{
				if (role == child.getAttributeValue("", "role"))
				{
					return loadExpression(child);
				}
			}
			return null;
		}

		public static net.sf.saxon.expr.Expression[] getChildExpressionArray(PackageLoaderHE loader, net.sf.saxon.om.NodeInfo parent)
		{
			java.util.ArrayList list = new java.util.ArrayList();
			net.sf.saxon.tree.iter.AxisIterator kids = parent.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
			net.sf.saxon.om.NodeInfo child;
			while ((child = kids.next()) != null)
			{
				list.add(loader.loadExpression(child));
			}
			return (net.sf.saxon.expr.Expression[])list.toArray(new net.sf.saxon.expr.Expression[0]);
		}

		public virtual int getIntegerAttribute(net.sf.saxon.om.NodeInfo element, string name)
		{
			string value = element.getAttributeValue("", name);
			return value == null ? int.MinValue : int.Parse(value, global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public virtual net.sf.saxon.om.StructuredQName getQNameAttribute(net.sf.saxon.om.NodeInfo element, string name)
		{
			string value = element.getAttributeValue("", name);
			return value == null ? null : net.sf.saxon.om.StructuredQName.fromEQName(value);
		}

		public virtual net.sf.saxon.value.SequenceType parseSequenceType(net.sf.saxon.om.NodeInfo element, string name)
		{
			throw new XPathException("PackageLoaderHE.parseSequenceType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType parseItemTypeAttribute(net.sf.saxon.om.NodeInfo element, string name)
		{
			throw new XPathException("PackageLoaderHE.parseItemTypeAttribute is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext makeRetainedStaticContext(net.sf.saxon.om.NodeInfo element)
		{
			throw new XPathException("PackageLoaderHE.makeRetainedStaticContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.UserFunction readFunction(net.sf.saxon.om.NodeInfo element)
		{
			throw new XPathException("PackageLoaderHE.readFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer makeAtomicComparer(string name, net.sf.saxon.om.NodeInfo element)
		{
			throw new XPathException("PackageLoaderHE.makeAtomicComparer is not available in the engine stand-in");
		}

		public static int getOperator(string name)
		{
			throw new XPathException("PackageLoaderHE.getOperator is not available in the engine stand-in");
		}

		protected internal virtual void readSchemaNamespaces(net.sf.saxon.om.NodeInfo packageElement)
		{
		}

		protected internal virtual net.sf.saxon.expr.instruct.UserFunction makeFunction(string flags)
		{
			return new net.sf.saxon.expr.instruct.UserFunction();
		}

		protected internal virtual bool processComponentReference(net.sf.saxon.style.StylesheetPackage pack, net.sf.saxon.expr.ComponentInvocation call)
		{
			throw new net.sf.saxon.trans.XPathException("PackageLoaderHE.processComponentReference is not available in the engine stand-in");
		}

		/// <summary>
		/// Does nothing here, so the named accumulators are never attached; Saxon's version
		/// resolves them onto the instruction.
		/// </summary>
		public static void processAccumulatorList(net.sf.saxon.trans.PackageLoaderHE packageLoaderHE0, net.sf.saxon.expr.instruct.SourceDocument sourceDocument1, string arg2)
		{
		}
	}
}
