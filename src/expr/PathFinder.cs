/*
 * Lets a compiled XPath expression act as a Saxon PatternFinder: selectNodes evaluates the stored
 * expression with the given document node as the context item and returns the resulting sequence.
 * getSelectionExpression and toString expose the same expression. Both .NET and Java serialization
 * hand the object's state to the IKVM runtime helpers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;

using IKVM.Attributes;
using ikvm.runtime;

using j = java.io;
using l = java.lang;
using util = java.util;
using sc = System.Collections;
using scg = System.Collections.Generic;


using PatternFinder = net.sf.saxon.pattern.PatternFinder;

using Expression = net.sf.saxon.expr.Expression;
using XPathContext = net.sf.saxon.expr.XPathContext;
using XPathContextMinor = net.sf.saxon.expr.XPathContextMinor;
using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
using DocumentInfo = net.sf.saxon.om.DocumentInfo;
using SequenceIterator = net.sf.saxon.om.SequenceIterator;
using SingleNodeIterator = net.sf.saxon.tree.iter.SingleNodeIterator;

namespace com.weldelia.expr
{

[Serializable]
[Implements(new String[] { "net.sf.saxon.pattern.PatternFinder" })]
public class PathFinder : l.Object, ISerializable, j.Serializable.__Interface, net.sf.saxon.pattern.PatternFinder
{
    // Set once by the constructor and never null-checked, so a null here only fails when
    // selectNodes or toString runs.
    private Expression path;

    [LineNumberTable(new byte[] { 159, 172, 104, 103 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PathFinder(Expression path)
    {
        this.path = path;
    }

    [Throws(new String[] { "net.sf.saxon.trans.XPathException" })]
    [LineNumberTable(new byte[] { 159, 185, 103, 103, 103, 103 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual SequenceIterator selectNodes(DocumentInfo doc, XPathContext context)
    {
        // Focus is set on a fresh minor context rather than on the caller's context, so the
        // caller's current item is left as it was.
        XPathContextMinor newContext = context.newMinorContext();
        AxisIterator iter = SingleNodeIterator.makeIterator((net.sf.saxon.om.NodeInfo)doc);
        // Advancing once positions the iterator on the document node, making it the current item
        // for the expression.
        iter.next();
        newContext.setCurrentIterator(iter);
        return path.iterate(newContext);
    }

    public virtual Expression getSelectionExpression()
     =>  path;

    [LineNumberTable((ushort)64)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override String toString() => path.toString();

    [HideFromJava]
    public static implicit operator j.Serializable(PathFinder value)
    {
        return j.Serializable.Cast(value);
    }

    [HideFromJava]
    [SecurityCritical]
    protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        ikvm.@internal.Serialization.writeObject(this, info);
    }

    // Forwards to the protected virtual method so subclasses can override what gets written.
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        GetObjectData(info, context);
    }

    [HideFromJava]
    protected PathFinder(SerializationInfo info, StreamingContext context)
    {
        // Restores the fields written by GetObjectData, including path.
        ikvm.@internal.Serialization.readObject(this, info);
    }
}

}
