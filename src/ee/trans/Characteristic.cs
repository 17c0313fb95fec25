using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.trans;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using net.sf.saxon;

namespace com
{
	namespace weldelia
	{
		namespace ee
		{
			namespace trans
			{


				using XPathContext = net.sf.saxon.expr.XPathContext;
				using XPathException = net.sf.saxon.trans.XPathException;
				/// <summary>
				/// Represents some property of a rule which is inferred from the rule content
				/// and from the static context in which the rule is installed.
				/// The runtime type of the characteristic value is given by the type parameter T. </summary>

				[Signature("<T:Ljava/lang/Object;>Ljava/lang/Object;")]
				public abstract class Characteristic : global::java.lang.Object
				{
					/// <summary>
					/// Index of this characteristic's slot, assigned after construction through
					/// setSlotNumber; it stays 0 until then, so an unassigned characteristic cannot
					/// be told apart from slot 0.
					/// </summary>
					internal int slotNumber;

					protected internal Expression exp;

					/// <summary>
					/// Evaluate the characteristic in a given dynamic evaluation context </summary>
					/// <param name="context"> the dynamic evaluation context </param>
					/// <returns> the value of the characteristic in this context </returns>
					/// <exception cref="XPathException"> if evaluation fails </exception>

					[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
					[Signature("(Lnet/sf/saxon/expr/XPathContext;)TT;")]
					public abstract object evaluate(XPathContext context);

					[MethodImpl(MethodImplOptions.NoInlining)]
					public Characteristic()
					{
					}

					public int getSlotNumber()
					{
						return slotNumber;
					}

					/// <summary>
					/// Called when the characteristic is installed, so that rules sharing one
					/// instance read the same slot.
					/// </summary>
					public void setSlotNumber(int slotNumber)
					{
						this.slotNumber = slotNumber;
					}
				}

			}
		}
	}
}
