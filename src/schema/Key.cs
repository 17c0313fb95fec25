/*
 * Marks an identity constraint as a key; it adds no members, and
 * IdentityConstraintReference.setTarget checks for this type when choosing the expected kind.
 */
using System;

using com.weldelia.config;

using net.sf.saxon;

using net.sf.saxon.@event;

using net.sf.saxon.functions;

using net.sf.saxon.trans;

using net.sf.saxon.type;

using java.io;

using java.lang;

using java.util;

namespace com.weldelia.schema;

[Serializable]
public class Key : IdentityConstraint
{
    public Key() {
    }
}
