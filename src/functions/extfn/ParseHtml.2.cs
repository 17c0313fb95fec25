using System;
using net.sf.saxon.trans;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using org.xml.sax;
using net.sf.saxon;

namespace com.weldelia.functions.extfn {
/**
 * Implement the extension function saxon:parse-html(string)
 */

public class ParseHtml : Parse {
    /**
     * Set the XMLReader to be used for parsing: the TagSoup HTML parser
     *
     * @throws XPathException if an error occurs
     * @param config
     * @param options
     */
    protected internal override void setXMLReader(Configuration config, ParseOptions options) /*throws XPathException*/ {
        // The TagSoup parser is loaded by name through the configuration, so it has to be present
        // on the class path at run time.
        Object p = config.getInstance("org.ccil.cowan.tagsoup.Parser", null);
        if (!(p is XMLReader)) {
            throw new net.sf.saxon.trans.XPathException("Loaded org.ccil.cowan.tagsoup.Parser, but it is not an XMLReader");
        }
        options.setXMLReader((XMLReader)p);
        // DTD and schema validation are switched off, and no whitespace is stripped, which
        // replaces the defaults chosen by the base class.
        options.setDTDValidationMode(net.sf.saxon.lib.Validation.STRIP);
        options.setSchemaValidationMode(net.sf.saxon.lib.Validation.STRIP);
        options.setSpaceStrippingRule(NoElementsSpaceStrippingRule.getInstance());
    }

}

}
