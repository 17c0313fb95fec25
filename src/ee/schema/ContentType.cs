using System;
namespace com.weldelia.ee.schema{
using SimpleType = net.sf.saxon.type.SimpleType;

/// <summary> ContentType: Instances of this class define the content type of an element in the
/// schema: this is the compiled form of the info in the complex/simpleContent sub-elements
/// </summary>
public class ContentType
{

    /// <summary> The variety of the type. One of
    /// the constant values DISALLOWED, EMPTY, SIMPLE, ELEMENT_ONLY, MIXED, ANY
    /// </summary>
    public int variety;


    /// <summary> The compiled particle to be used for content validation, if there is one: this includes the top-level model group</summary>
    public Particle particle;

    /// <summary> The open content wildcard. This may be null if the type does not allow open content,
    /// or it may be the wildcard even/if no open content has been supplied for use in a specific document instance
    /// </summary>
    public Wildcard openContentWildcard;

    /// <summary> The open content mode. The value is one of the strings "interleave", "append", "none". If the
    /// open content mode is "none", then there is no open content, even if the wildcard is non-null
    /// </summary>
    public System.String openContentMode;

    /// <summary> The simple type definition.</summary>

    public SimpleType simpleTypeDefinition = null;



}
}
