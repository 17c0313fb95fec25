// Stand-in for the runtime's method handle delegates IKVM.Runtime.MH: a call that returns a value.
namespace IKVM.Runtime
{
	public delegate R MH<R>();

	public delegate R MH<A, R>(A a);

	public delegate R MH<A, B, R>(A a, B b);

	public delegate R MH<A, B, C, R>(A a, B b, C c);

	public delegate R MH<A, B, C, D, R>(A a, B b, C c, D d);
}
