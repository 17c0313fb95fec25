/*
 * Represents a schema element with no specific handling. Its overrides of prepareAttributes,
 * validate and validateSubtree do nothing, so no attribute or content checks run for it.
 */
namespace com.weldelia.schema.sdoc {
    
    public class UnknownElement : SchemaElement {
        
        public static void InitializeUnknownElement() {
        }
        
        public UnknownElement() {
        }
        
        public override void prepareAttributes() {
        }
        
        public override void validateSubtree(global::com.weldelia.schema.sdoc.SchemaCompiler compiler) {
        }

        public override void validate(global::com.weldelia.schema.sdoc.SchemaCompiler compiler) {
        }
    }
}
