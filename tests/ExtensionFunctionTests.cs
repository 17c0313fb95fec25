using com.weldelia.config;
using com.weldelia.expr;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;
using Xunit;

namespace Weldelia.Tests;

/// <summary>
/// The extension functions, each begun behind its licence check: the function set or binder as the
/// configuration hands it out, the steps after the check, then a call with values of its own.
/// </summary>
public class ExtensionFunctionTests
{
	private readonly ProfessionalConfiguration config = (ProfessionalConfiguration)net.sf.saxon.Configuration.newConfiguration();

	private XPathContext NewContext() => new net.sf.saxon.Controller(config).newXPathContext();

	// The steps of JavaExtensionLibrary.bind after its licence line, for a class declared to a namespace.
	private JavaExtensionFunctionCall BindJava(string uri, string local, params Expression[] args)
	{
		var library = (JavaExtensionLibrary)config.getExtensionBinder("java");
		var theClass = (java.lang.Class)typeof(JavaExtensionLibrary).GetMethod("getExternalJavaClass", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(library, new object[] { uri });
		var candidates = new java.util.ArrayList();
		foreach (var method in theClass.getMethods())
		{
			var types = method.getParameterTypes();
			int significant = types.Length - (types.Length > 0 && types[0] == ikvm.@internal.ClassLiteral<XPathContext>.Value ? 1 : 0);
			if (method.getName() == JavaExtensionFunctionCall.toCamelCase(local, false, null) && significant == args.Length)
			{
				candidates.add(method);
			}
		}
		var call = (JavaExtensionFunctionCall)new JavaExtensionLibrary.UnresolvedExtensionFunctionCall(library, new StructuredQName("", uri, local), theClass, candidates, args).resolve(null);
		call.prepareForDynamicCall(config);
		return call;
	}

	[Fact]
	public void BinaryPartGivesTheOctetsInItsRange()
	{
		var call = BindJava("http://expath.org/ns/binary", "part", new Expression[3]);
		var result = call.call(NewContext(), new Sequence[] { new Base64BinaryValue(new byte[] { 1, 2, 3, 4, 5, 6 }), Int64Value.makeIntegerValue(1), Int64Value.makeIntegerValue(3) });
		Assert.Equal(new byte[] { 2, 3, 4 }, ((Base64BinaryValue)result.head()).getBinaryValue());
	}

	private Sequence CallJava(string uri, string local, params Sequence[] args)
	{
		return BindJava(uri, local, new Expression[args.Length]).call(NewContext(), args);
	}

	[Fact]
	public void FileWriteTextThenReadTextGivesTheTextBack()
	{
		const string file = "http://expath.org/ns/file";
		string path = Run.Temp("written.txt");
		CallJava(file, "write-text", new StringValue(path), new StringValue("Grüße, 世界"));
		Assert.Equal("Grüße, 世界", CallJava(file, "read-text", new StringValue(path)).head().getStringValue());
		Assert.True(((BooleanValue)CallJava(file, "exists", new StringValue(path)).head()).getBooleanValue());
		Assert.Equal(System.Text.Encoding.UTF8.GetByteCount("Grüße, 世界").ToString(), CallJava(file, "size", new StringValue(path)).head().getStringValue());
	}

	// A function of a set as the engine makes it for a call: from the set's getFunctionItem.
	private Function SetFunction(net.sf.saxon.functions.registry.BuiltInFunctionSet set, string local, int arity)
	{
		var name = new net.sf.saxon.trans.SymbolicName.F(new StructuredQName("", set.getNamespace(), local), arity);
		return set.getFunctionItem(name, new net.sf.saxon.sxpath.IndependentContext(config));
	}

	private Function VendorFunction(string local, int arity) => SetFunction(new com.weldelia.ee.extfn.VendorFunctionSetEE((EnterpriseConfiguration)config), local, arity);

	[Fact]
	public void TimestampIsNowAndDecimalDivideCutsToTheScale()
	{
		var before = System.DateTimeOffset.Now.AddSeconds(-1);
		var stamp = System.DateTimeOffset.Parse(VendorFunction("timestamp", 0).call(NewContext(), new Sequence[0]).head().getStringValue());
		Assert.InRange(stamp, before, System.DateTimeOffset.Now.AddSeconds(1));

		var quotient = VendorFunction("decimal-divide", 3).call(NewContext(), new Sequence[] { Int64Value.makeIntegerValue(10), Int64Value.makeIntegerValue(3), Int64Value.makeIntegerValue(4) });
		Assert.Equal("3.3333", quotient.head().getStringValue());
	}
}
