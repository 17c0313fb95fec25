/*
 * Node property compiler set up to call getLocalPart.
 */
namespace com.weldelia.ee.bytecode {
    public class LocalNameCompiler : NodePropertyCompiler {
        public LocalNameCompiler() {
            methodName = "getLocalPart";
        }
    }
}
