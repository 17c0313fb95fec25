/*
 * Extends the PE configuration reader without adding or overriding any members.
 */
using java.lang;
using net.sf.saxon.pull;
using com.weldelia.config.pe;
namespace com.weldelia.ee.config{
public class ConfigurationReaderEE : ConfigurationReaderPE{}
}
