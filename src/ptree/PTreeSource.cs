/*
 * A javax.xml.transform.Source that holds only a system identifier. Its load method opens that
 * identifier as a URL, reads a buffered data stream through PTreeReader under the given Saxon
 * Configuration, and returns the tree with the same identifier set on it. setSystemId has to be
 * called before load, because load reads the stored field.
 */
using System;

namespace com.weldelia.ptree
{
	using System.Runtime.CompilerServices;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;
	using IKVM.Attributes;

	using Configuration = net.sf.saxon.Configuration;
    
    public class PTreeSource : java.lang.Object , javax.xml.transform.Source
    {
    	/// <summary>
    	/// Used by load both as the URL to open and as the identifier stamped on the result; it is
    	/// null until setSystemId is called.
    	/// </summary>
    	private string systemId;

        [LineNumberTable((ushort)19), MethodImpl(MethodImplOptions.NoInlining)]
        public PTreeSource()
        {
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 3, 118, 172, 115, 113, 121, 98 }), MethodImpl(MethodImplOptions.NoInlining)]
        public virtual TreeInfo load(Configuration config)
        {
            try
            {
                java.io.InputStream s = new java.net.URL(systemId).openStream();
                // Buffering lets the reader pull small fields through DataInputStream without a
                // stream read for each one.
                java.io.DataInputStream input = new java.io.DataInputStream(new java.io.BufferedInputStream(s));
                TreeInfo tree = new PTreeReader().readTree(input, systemId, config);
                ((GenericTreeInfo) tree).setSystemId(systemId);
                return tree;
            }
            catch (java.io.IOException ex)
            {
                // Any I/O failure, including a malformed URL, is rethrown as the XPathException
                // that load declares.
                throw new net.sf.saxon.trans.XPathException(ex);
            }

        }
    	
    	/// <summary>
    	/// Get the system identifier that was set with setSystemId.
    	/// </summary>
        public virtual string getSystemId()
        {
            return systemId;
        }

        /// <summary>
        /// Set the system identifier for this Source.
        /// </summary>
        public virtual void setSystemId(string systemId)
        {
            this.systemId = systemId;
        }

    }
}
