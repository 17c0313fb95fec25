/*
 * Maps an ixsl extension element's local name to the class that implements it, using exact,
 * case-sensitive comparison; five names are recognised.
 */
using System;
using com.weldelia.xsltextn;
using java.lang;


namespace com.weldelia.ee.extfn.js
{
	/// <summary>This class acts as a factory for the ixsl extension elements</summary>
	public class IXSLElementFactory : ExtensionElementFactory
	{
		public virtual Class getExtensionClass(string localname) {
			if (localname.Equals("schedule-action")) {
				return typeof(IXSLScheduleAction);
			} else {
				if (localname.Equals("set-attribute")) {
					return typeof(IXSLSetAttribute);
				} else {
					if (localname.Equals("remove-attribute")) {
						return typeof(IXSLRemoveAttribute);
					} else {
						if (localname.Equals("set-property")) {
							return typeof(IXSLSetProperty);
						} else {
							if (localname.Equals("set-style")) {
								return typeof(IXSLSetStyle);
							}
						}
					}
				}
			}
			// Any other name, including an empty one, falls through to null.
			return null;
		}
	}
}
