/*
 * Registers a function set for the EXPath file namespace whose init registers one zero-argument
 * function, base-dir, which gives the parent of the static base URI as a string or an empty
 * sequence. A single instance is built in the static constructor, and the private constructor
 * registers the function through init. For packages that are not relocatable the call is folded
 * into a literal at compile time; otherwise it is computed at run time from the same base URI.
 */
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.functions.registry;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

#nullable disable
namespace com.weldelia.functions.extfn
{
  public class EXPathFileFunctionSet : BuiltInFunctionSet
  {
    private static EXPathFileFunctionSet THE_INSTANCE;

    static EXPathFileFunctionSet()
    {
      EXPathFileFunctionSet.THE_INSTANCE = new EXPathFileFunctionSet();
    }

    private void init()
    {
      // Arity 0 with OPT cardinality, so the result is zero or one item.
      this.register("base-dir", 0, ClassLiteral<EXPathFileFunctionSet.BaseDir>.Value, (ItemType) AnyItemType.getInstance(), OPT, 0, 0);
    }

    public static EXPathFileFunctionSet getInstance() => EXPathFileFunctionSet.THE_INSTANCE;

    public override string getNamespace() => "http://expath.org/ns/file";

    public override string getConventionalPrefix() => "file";

    private EXPathFileFunctionSet() => this.init();

    public class BaseDir : SystemFunction
    {
      private static ZeroOrOne makeResult(string baseUri)
      {
        if (baseUri == null)
          return ZeroOrOne.empty();
        // A null parent from EXPathFile._parent also yields the empty sequence.
        string parent = EXPathFile._parent(baseUri);
        return parent == null ? ZeroOrOne.empty() : new ZeroOrOne((Item) StringValue.makeStringValue((CharSequence) parent));
      }

      public BaseDir()
      {
      }

      public override Expression makeFunctionCall(params Expression[] arguments)
      {
        // A relocatable package may be moved after compilation, so the base URI is not baked in
        // and a normal run-time call is kept.
        if (this.getRetainedStaticContext().getPackageData().isRelocatable())
          return base.makeFunctionCall(arguments);
        try
        {
          return (Expression) Literal.makeLiteral((GroundedValue) EXPathFileFunctionSet.BaseDir.makeResult(this.getStaticBaseUriString()));
        }
        catch (XPathException ex)
        {
          // The error is turned into an expression, so it is raised only if this call is actually
          // evaluated.
          return new ErrorExpression(ex);
        }
      }

      public override Sequence call(XPathContext context, Sequence[] args) => (Sequence) EXPathFileFunctionSet.BaseDir.makeResult(this.getStaticBaseUriString());
    }
  }
}
