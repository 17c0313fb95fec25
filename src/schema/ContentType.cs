using com.weldelia.config;

using net.sf.saxon.type;

using java.lang;

namespace com.weldelia.schema;

/// <summary>
/// Mutable holder with public fields and no checks. Every field stays null or zero until a caller
/// sets it.
/// </summary>
public class ContentType
{
    // Fields
    public int variety;
    public Particle particle;
    public Wildcard openContentWildcard;
    //wildcard for open content
    public string openContentMode;
    
    public SimpleType simpleTypeDefinition;
    
    // Methods
    /// <summary>Construct a ContentType</summary>
    public ContentType() {
    }
}
