// Stand-in for javax.mail.Address: the address of a sender or recipient.
namespace javax.mail
{
	public abstract class Address : global::java.lang.Object
	{
	}
}
