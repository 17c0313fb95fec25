// Stand-in for the runtime's method handle delegates IKVM.Runtime.MHV: a call that returns nothing.
namespace IKVM.Runtime
{
	public delegate void MHV();

	public delegate void MHV<A>(A a);

	public delegate void MHV<A, B>(A a, B b);

	public delegate void MHV<A, B, C>(A a, B b, C c);

	public delegate void MHV<A, B, C, D>(A a, B b, C c, D d);
}
