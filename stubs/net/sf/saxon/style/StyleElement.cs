// Stand-in for the base engine's StyleElement: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class StyleElement : net.sf.saxon.tree.linked.ElementImpl
	{
		public virtual bool isInstruction()
		{
			return false;
		}

		protected internal virtual bool mayContainSequenceConstructor()
		{
			return false;
		}

		protected internal virtual void prepareAttributes()
		{
		}

		public virtual void validate(global::net.sf.saxon.style.ComponentDeclaration decl)
		{
		}

		public virtual global::net.sf.saxon.expr.Expression compile(global::net.sf.saxon.style.Compilation exec, global::net.sf.saxon.style.ComponentDeclaration decl)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.compile is not available in the engine stand-in");
		}

		public StyleElement()
		{
		}

		public StyleElement(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public virtual net.sf.saxon.expr.parser.Location allocateLocation()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.allocateLocation is not available in the engine stand-in");
		}

		/// <summary>
		/// Reports nothing here; the engine raises a static error when the element has content.
		/// </summary>
		public virtual void checkEmpty()
		{
		}

		public virtual void checkTopLevel(string errorCode)
		{
			checkTopLevel(errorCode, false);
		}

		public virtual void compileWarning(string message, string errorCode)
		{
		}

		public virtual void checkTopLevel(string arg0, bool arg1)
		{
		}

		public virtual void checkUnknownAttribute(object arg0)
		{
		}

		public virtual void compileDeclaration(net.sf.saxon.expr.instruct.Executable exec, net.sf.saxon.tree.linked.Declaration decl)
		{
		}

		/// <summary>
		/// This overload and the other checks (checkTopLevel, checkUnknownAttribute,
		/// invalidAttribute, reportAbsence, compileWarning) report nothing here; the engine reports
		/// the problem each one checks for.
		/// </summary>
		public virtual void compileError(string arg0, string arg1)
		{
		}

		public virtual void compileError(object arg0)
		{
		}

		public virtual net.sf.saxon.expr.Expression compileSequenceConstructor(net.sf.saxon.style.Compilation compilation0, net.sf.saxon.style.ComponentDeclaration componentDeclaration1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.compileSequenceConstructor is not available in the engine stand-in");
		}

		public override net.sf.saxon.om.AttributeCollection getAttributeList()
		{
			return base.getAttributeList();
		}

		public virtual string getAttributeValue(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getAttributeValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.BaseURI getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.Compilation getCompilation()
		{
			return compilation as net.sf.saxon.style.Compilation;
		}

		public override net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getConfiguration is not available in the engine stand-in");
		}

		public virtual string getDefaultXPathNamespace()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getDefaultXPathNamespace is not available in the engine stand-in");
		}

		public override string getDisplayName()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getDisplayName is not available in the engine stand-in");
		}

		public override int getFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getFingerprint is not available in the engine stand-in");
		}

		public override net.sf.saxon.om.NamePool getNamePool()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getNamePool is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getObjectName()
		{
			return objectName as net.sf.saxon.om.StructuredQName;
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getPackageData is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.PrincipalStylesheetModule getPrincipalStylesheet()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getPrincipalStylesheet is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.PrincipalStylesheetModule getPrincipalStylesheetModule()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.getPrincipalStylesheetModule is not available in the engine stand-in");
		}

		public virtual void index(net.sf.saxon.style.ComponentDeclaration decl, net.sf.saxon.style.PrincipalStylesheetModule top)
		{
		}

		public virtual void invalidAttribute(string arg0, string arg1)
		{
		}

		public virtual bool isExtensionNamespace(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.isExtensionNamespace is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeAttributeValueTemplate(string arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.makeAttributeValueTemplate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeExpression(string arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.makeExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName makeQName(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.makeQName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext makeRetainedStaticContext()
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.makeRetainedStaticContext is not available in the engine stand-in");
		}

		public virtual void processStandardAttributes(object arg0)
		{
		}

		public virtual void reportAbsence(string arg0)
		{
		}

		private object compilation;

		public virtual void setCompilation(object arg0)
		{
			this.compilation = arg0;
		}

		private object objectName;

		public virtual void setObjectName(object arg0)
		{
			this.objectName = arg0;
		}

		public virtual void substituteFor(net.sf.saxon.style.StyleElement styleElement0)
		{
		}

		public virtual net.sf.saxon.expr.Expression typeCheck(string arg0, net.sf.saxon.expr.Expression expression1)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.typeCheck is not available in the engine stand-in");
		}

		public virtual void validate()
		{
		}

		public virtual void validate(net.sf.saxon.tree.linked.Declaration decl)
		{
		}

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.style.SourceBinding bindLocalVariable(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("StyleElement.bindLocalVariable is not available in the engine stand-in");
		}
	}
}
