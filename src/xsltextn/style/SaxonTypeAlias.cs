/*
 * Handles a top-level saxon:type-alias declaration that binds a name to an item type.
 * indexTypeAlias reads the name and type attributes and registers the declaration with the
 * stylesheet's type alias manager. tryToResolve later parses the type text through a
 * TypeAliasContext. Whenever a referenced alias has no result yet, that context clears the shared
 * resolved flag, so the attempt reports failure by returning null. The element compiles to no
 * expression of its own.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using StructuredQName = net.sf.saxon.om.StructuredQName;
using AttributeCollection = net.sf.saxon.om.AttributeCollection;
using QNameParser = net.sf.saxon.om.QNameParser;
using Configuration = net.sf.saxon.Configuration;

namespace com.weldelia.xsltextn.style
{
    public partial class SaxonTypeAlias : StyleElement
    {

        /// <summary>
        /// Set by prepareAttributes from the name attribute; while it stays null, both
        /// prepareAttributes and getObjectName parse the attributes again on each call.
        /// </summary>
        private StructuredQName typeAlias;
        private bool resolved = false;   // true if the type alias has been resolved in the type hierarchy

        public virtual void indexTypeAlias(ComponentDeclaration decl, PrincipalStylesheetModule top)
        {
            prepareAttributes();
            top.getTypeAliasManager().processDeclaration(decl);
        }

        public virtual ItemType tryToResolve()
        {
            TypeAliasContext env = new TypeAliasContext(this);
            // Must be set before parsing, because TypeAliasContext clears it through outer during
            // makeItemType when a referenced alias is not yet known.
            resolved = true;
            ItemType alias = makeItemType(env);
            // A null result tells the caller that this attempt depended on an unresolved alias,
            // even though makeItemType substituted item() for it.
            return (resolved ? alias : null);
        }

        public override StructuredQName getObjectName()
        {
            if (typeAlias == null)
            {
                try
                {
                    prepareAttributes();
                }
                catch (XPathException)
                {
                    // Attribute errors yield the fixed placeholder name saxon:error-name instead
                    // of letting the exception escape to the caller.
                    return new StructuredQName("saxon", NamespaceConstant.SAXON, "error-name");
                }
            }
            return typeAlias;
        }

        /**
         * Mark a type alias as being definitely unresolvable. This will cause the type
         * to be resolved to "item()"
         */

        private void markUnresolved()
        {
            resolved = false;
        }

        protected internal override void prepareAttributes()
        {
            // Once the name is known, later calls from indexTypeAlias and getObjectName return
            // here without re-reading attributes.
            if (typeAlias != null)
            {
                return;
            }

            string type = null;
            AttributeCollection atts = getAttributeList();

            for (int a = 0; a < atts.getLength(); a++)
            {
                string attName = atts.getQName(a);
                switch (attName)
                {
                    case "name":
                        typeAlias = makeQName(atts.getValue(a));
                        break;
                    case "type":
                        // Only the presence of type is checked here; its text is read again and
                        // parsed in makeItemType.
                        type = atts.getValue(a);
                        break;
                    default:
                        checkUnknownAttribute(atts.getNodeName(a));
                        break;
                }
            }

            if (typeAlias == null)
            {
                reportAbsence("name");
            }
            if (type == null)
            {
                reportAbsence("type");
            }
        }

        private ItemType makeItemType(StaticContext env)
        {
            try
            {
                XPathParser parser = getConfiguration().newExpressionParser("XP", false, 31);
                parser.setLanguage(0, 31);
                QNameParser qp = new QNameParser(env.getNamespaceResolver());
                qp.setAcceptEQName(true);
                // Unprefixed names in the type text resolve to no namespace, and EQName syntax of
                // the form Q{uri}local is also accepted.
                qp.setDefaultNamespace("");
                qp.setErrorOnBadSyntax("XPST0003");
                qp.setErrorOnUnresolvedPrefix("XPST0081");
                parser.setQNameParser(qp);

                string type = getAttributeValue("type");
                if (type == null)
                {
                    reportAbsence("type");
                    // Falling back to item() lets parsing continue after the missing attribute has
                    // been reported.
                    type = "item()";
                }

                SequenceType req = parser.parseExtendedSequenceType(type, env);
                // Only a single-item type is allowed: xs:string passes with cardinality exactly
                // one, while xs:string* or xs:string? is reported as an error, and the primary
                // type is still returned afterwards.
                if (req.getCardinality() != StaticProperty.EXACTLY_ONE)
                {
                    compileError("Item type must not include an occurrence indicator");
                }
                return req.getPrimaryType();
            }
            catch (XPathException e)
            {
                compileError(e);
                // On a parse error the alias falls back to item(), the widest item type.
                return AnyItemType.getInstance();
            }
        }

        private partial class TypeAliasContext : ExpressionContext
        {
            internal SaxonTypeAlias outer;

            internal TypeAliasContext(SaxonTypeAlias outer) : base(outer, null)
            {
                this.outer = outer;
            }

            /**
             * Look up a type alias by name and get the item type to which it refers
             * @param name
             * @throws net.sf.saxon.trans.XPathException
             */

            public override ItemType resolveTypeAlias(StructuredQName name)
            {
                // Delegates to the normal lookup; a null there means the referenced alias has no
                // item type yet.
                ItemType result = base.resolveTypeAlias(name);
                if (result == null)
                {
                    // type alias not (yet) resolved
                    outer.markUnresolved();
                    return AnyItemType.getInstance();
                }
                return result;
            }
        }

        public override void validate(ComponentDeclaration decl)
        {
            checkEmpty();
            // The element must have no content and must appear at the top level of the stylesheet,
            // otherwise error XTSE0010 is raised.
            checkTopLevel("XTSE0010", false);
            getConfiguration().checkLicensedFeature(Configuration.LicenseFeature.PROFESSIONAL_EDITION, "saxon:type-alias", getPackageData().getLocalLicenseId());
        }

        public override Expression compile(Compilation exec, ComponentDeclaration decl)
        {
            // The declaration contributes no expression; its effect comes through the type alias
            // manager.
            return null;
        }
    }
}
