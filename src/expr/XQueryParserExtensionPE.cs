/*
 * A parser extension that adds type alias declarations to XQuery. After the introducing token it
 * reads a name, an equals sign and an item type. It then registers the name as an alias for that
 * type in the package data of the parser's static context.
 */
using StructuredQName = net.sf.saxon.om.StructuredQName;
using ItemType = net.sf.saxon.type.ItemType;
using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;
using XQueryParser = net.sf.saxon.query.XQueryParser;
using Token = net.sf.saxon.expr.parser.Token;
namespace com.weldelia.expr
{
    public class XQueryParserExtensionPE : HofParserExtension
    {
        // Class initialisation hook that compiled callers invoke before the first use of the class.
        internal static void __clinit()
        {
        }

        public XQueryParserExtensionPE()
        {
        }

        /// <summary>
        /// Virtual so subclasses can change which namespace URIs count as reserved, while here the
        /// XQuery 3.1 list decides.
        /// </summary>
        protected internal virtual bool isReservedInQuery(string uri)
        {
            return NamespaceConstant.isReservedInQuery31(uri);
        }

        public override void parseTypeAliasDeclaration(XQueryParser p)
        {
            p.nextToken();
            p.expect(Token.NAME);
            StructuredQName aliasName = p.makeStructuredQName(p.getTokenizer().currentTokenValue, "");
            p.nextToken();
            p.expect(Token.EQUALS);
            p.nextToken();
            ItemType newType = p.parseItemType();
            p.getStaticContext().getPackageData().obtainTypeAliasManager().registerTypeAlias(aliasName, newType);
        }

    }
}
