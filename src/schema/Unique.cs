/*
 * Marks an identity constraint as unique; it adds no members, and
 * IdentityConstraintReference.setTarget checks for this type when choosing the expected kind.
 */
using System;

using com.weldelia.config;

using net.sf.saxon;

using net.sf.saxon.s9api;

using net.sf.saxon.sxpath;

using net.sf.saxon.type;

using net.sf.saxon.xpath;

using java.io;

using java.lang;

namespace com.weldelia.schema;

[Serializable]
public class Unique : IdentityConstraint
{
    public Unique() {
    }
}
