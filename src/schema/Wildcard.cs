using System;
using System.Runtime.Serialization;
using IKVM.Attributes;
using IKVM.Runtime;


#pragma warning disable 1591

namespace com.weldelia.schema
{
	/// <summary>
	/// Represents an <code>xs:any</code> or <code>xs:anyAttribute</code> declaration
	/// </summary>
	[Serializable]
	[Implements(new string[] {"com.weldelia.schema.UserSchemaComponent", "com.weldelia.schema.SerializableSchemaComponent", "com.weldelia.schema.Term"})]
	public class Wildcard : SchemaStructure, java.io.Serializable.__Interface, net.sf.saxon.type.SchemaComponent, UserSchemaComponent, SerializableSchemaComponent, Term
	{
		[Signature("Ljava/util/Set<Ljava/lang/String;>;")]
		private java.util.Set allowedNamespaces;
		
		[Signature("Ljava/util/Set<Ljava/lang/String;>;")]
		private java.util.Set disallowedNamespaces;
		
		private string processContents;
		
		private bool disallowsDefinedNames;
		
		private bool disallowsDefinedSiblings;
		
		private net.sf.saxon.z.IntSet disallowedQNames;
		
		private bool inexpressible;
		
		public virtual string getProcessContents()
		{
			return processContents;
		}
		
		/// <summary>Test whether this wildcard matches a given name and node kind. 
		/// This method performs the wildcard match only; it does not tests whether the
		/// item name is defined in the schema
		/// </summary>
		/// <param name="fingerprint">The fingerprint of the element name or attribute name. This identifies the resource to be matched against this wildcard</param>
		/// <param name="isElement">true if matching an element, false if matching an attribute</param>
		/// <param name="config">the Saxon Configuration, providing access to name codes and declared elements and attributes</param>
		/// <param name="parentType">Type annotation of the parent element (for a feature under development: use null if not available)</param>
		/// <returns>true if the wildcard matches, false if it doesn't</returns>
		[LineNumberTable(new byte[]{159, 100, 99, 118, 130, 221, 130, 108, 
			134, 187, 2, 97, 140, 105, 162, 110, 
			104, 142})]
		public virtual bool matches(int fingerprint, bool isElement, net.sf.saxon.Configuration config, UserComplexType parentType)
		{
			
			bool isEl = isElement;
			// Explicit QName exclusions are tested first, so they reject a name even when its
			// namespace is allowed.
			if (disallowedQNames != null && disallowedQNames.contains(fingerprint))
			{
				return false;
			}

			if (disallowsDefinedNames)
			{
				
				// isElement picks which kind of global declaration counts as "defined".
				if ((!isEl?config.getAttributeDeclaration(fingerprint):config.getElementDeclaration(fingerprint)) != null)
				{
					return false;
				}
			}
			
			if (parentType != null && disallowsDefinedSiblings)
			{
				// The set of permitted siblings is rebuilt on every call from the parent type.
				net.sf.saxon.z.IntHashSet allowedNames = new net.sf.saxon.z.IntHashSet();
				try
				{
					parentType.gatherAllPermittedChildren(allowedNames, true);
				}
				catch (net.sf.saxon.type.SchemaException e)
				
				{
					// The checked SchemaException is wrapped as unchecked so that callers of
					// matches need not declare it.
					throw new java.lang.IllegalStateException(e);
				}
				if (allowedNames.contains(fingerprint))
				{
					return false;
				}
			}
			
			net.sf.saxon.om.NamePool pool = config.getNamePool();
			
			System.String nsuri = pool.getURI(fingerprint);
			// A non-null allowed set takes precedence: the disallowed set is consulted only when
			// no enumeration exists. An empty allowed set matches nothing.
			if (allowedNamespaces != null)
			{
				return allowedNamespaces.contains(nsuri);
			}
			else
			{
				return !(disallowedNamespaces != null && disallowedNamespaces.contains(nsuri));
			}
		}

		
		/// <summary>Test whether this wildcard has any overlap with a second one. </summary>
		/// <param name="other">the other wildcard</param>
		/// <returns>true if there is an overlap</returns>
		[LineNumberTable(new byte[]{161, 117, 112, 194, 112, 194, 112, 194, 
			112, 216, 112, 248, 69, 112, 184})]
		public virtual bool overlaps(Wildcard other)
		{
			
			
			
			
			// if either is ##any, return true
			if (allowedNamespaces == null && disallowedNamespaces == null)
			{
				return true;
			}
			if (other.allowedNamespaces == null && other.disallowedNamespaces == null)
			{
				return true;
			}
			
			// if they both exclude stuff, they overlap (the set of things excluded is always finite)
			if (disallowedNamespaces != null && other.disallowedNamespaces != null)
			{
				return true;
			}
			
			if (disallowedNamespaces != null && other.allowedNamespaces != null)
			{
				// Other allows A and this excludes D: they overlap unless every namespace in A is
				// excluded. An empty A gives false.
				return !disallowedNamespaces.containsAll(other.allowedNamespaces);
			}
			
			if (other.disallowedNamespaces != null && allowedNamespaces != null)
			{
				return !other.disallowedNamespaces.containsAll(allowedNamespaces);
			}
			
			if (allowedNamespaces != null && other.allowedNamespaces != null)
			{
				// Two enumerations overlap only when they share a namespace, so an empty
				// enumeration never overlaps another enumeration.
				return !java.util.Collections.disjoint(allowedNamespaces, other.allowedNamespaces);
			}
			
			// code should never reach here
			return true;
		}
		
		/// <summary> Form the union of two wildcards (used when one schema component redefines another).
		/// This operation corresponds to the wildcard "union" operation defined in the
		/// XML Schema specification: see section 3.10.6 of the 1.1 specification, and
		/// section 3.8.6 of the 1.0 specification. It will throw an exception if the
		/// wildcards are not expressible.</summary>
		/// <param name="wat1">the first wildcard to be unioned</param>
		/// <param name="wat2">the second wildcard to be unioned</param>
		/// <param name="pool">the NamePool</param>
		/// <returns>the union wildcard</returns>
		[LineNumberTable(new byte[]{162, 6, 103, 103, 103, 103, 103, 109, 
			109, 136, 102, 115, 102, 115, 102, 104, 
			109, 102, 104, 106, 102, 112, 102, 144, 
			144, 119, 136, 119, 136, 104, 118, 105, 
			106, 116, 137, 130, 104, 118, 105, 106, 
			116, 137, 162, 112, 168})]
		public static Wildcard makeUnion(Wildcard wat1, Wildcard wat2, net.sf.saxon.om.NamePool pool)
		{
			
			java.util.Set all1 = wat1.getAllowedNamespaces();
			java.util.Set all2 = wat2.getAllowedNamespaces();
			java.util.Set dis1 = wat1.getDisallowedNamespaces();
			java.util.Set dis2 = wat2.getDisallowedNamespaces();
			
			Wildcard result = new Wildcard();
			result.setConfiguration(wat1.getConfiguration());
			result.setProcessContents(wat1.getProcessContents());
			// The result always takes its configuration, processContents and location from wat1;
			// nothing from wat2 affects them.
			result.setLocator(wat1);
			
			// Each wildcard is ##any (both sets null), an enumeration (allowed set) or an
			// exclusion (disallowed set); the branches cover every pairing of these forms.
			if (all1 != null && all2 != null)
			{
				
				result.allowedNamespaces = union(all1, all2);
			}
			else if (dis1 != null && dis2 != null)
			{
				result.disallowedNamespaces = intersection(dis1, dis2);
			}
			else if (all1 == null && dis1 == null)
			{
				result.allowedNamespaces = null;
				result.disallowedNamespaces = null;
			}
			else if (all2 == null && dis2 == null)
			{
				result.allowedNamespaces = null;
				result.disallowedNamespaces = null;
			}
			else if (all1 != null && dis2 != null)
			{
				// The union of "only A" with "anything but D" still excludes only the names in D
				// that A does not allow. For example, A={a} and D={a,b} gives not{b}.
				result.disallowedNamespaces = difference(dis2, all1);
			}
			else if (all2 != null && dis1 != null)
			{
				result.disallowedNamespaces = difference(dis1, all2);
			}
			else
			
			{
				throw new java.lang.IllegalStateException("Invalid wildcard");
			}
			
			// An empty exclusion set excludes nothing, so it is reset to null to keep allowsAny()
			// true.
			if (result.disallowedNamespaces != null && result.disallowedNamespaces.isEmpty())
			{
				result.disallowedNamespaces = null;
			}
			
			// A QName excluded by wat1 stays excluded only if wat2 also rejects it, either by
			// namespace or by its own QName list; otherwise wat2 admits it into the union.
			if (wat1.disallowedQNames != null)
			{
				net.sf.saxon.z.IntIterator e = wat1.disallowedQNames.iterator();
				while (e.hasNext())
				{
					int d = e.next();
					System.String uri = pool.getURI(d);
					if (!wat2.matches(uri) || wat2.disallowsQName(d))
					{
						result.addDisallowedQName(d);
					}
				}
			}
			
			if (wat2.disallowedQNames != null)
			{
				net.sf.saxon.z.IntIterator e = wat2.disallowedQNames.iterator();
				while (e.hasNext())
				{
					int d = e.next();
					System.String uri = pool.getURI(d);
					if (!wat1.matches(uri) || wat1.disallowsQName(d))
					{
						result.addDisallowedQName(d);
					}
				}
			}
			
			// Union is permissive, so ##defined survives only when both inputs carry it.
			if (wat1.disallowsDefinedNames && wat2.disallowsDefinedNames)
			{
				result.disallowsDefinedNames = true;
			}
			
			return result;
		}
		
		/// <summary>Determine whether this wildcard is inexpressible</summary>
		/// <returns>true if the wildcard is inexpressible, that is, if its set of
		/// disallowed QNames cannot be expressed as an intensional exclusion.
		/// This only arises as a result of the wildcard algebra.
		/// </returns>
		public virtual bool isInexpressible()
		{
			return inexpressible;
		}
		
		/// <summary> Determine whether this wildcard is at least as strong as another one, where
		/// "stronger" relates to the strictness of the implicit schema constraint that
		/// applies. Returns NEGATIVE if this wildcard is more strict than the other,
		/// 0 if they are equally strict, and POSITIVE if this wildcard is less strict
		/// than the other.</summary>
		/// <param name="other">the other wildcard</param>
		/// <returns>the comparison of the strengths as defined above</returns>
		[LineNumberTable(new byte[]{161, 169, 102, 109, 109})]
		public virtual int compareStrength(Wildcard other)
		{
			
			System.String names = "skip lax strict";
			// IndexOf positions in the list are skip=0, lax=5 and strict=9, and the result
			// compares these positions. A value not in the list gives -1, below skip.
			int thisStrength = names.IndexOf(processContents, System.StringComparison.Ordinal);
			int otherStrength = names.IndexOf(other.processContents, System.StringComparison.Ordinal);
			
			return System.Convert.ToInt32(thisStrength).CompareTo(System.Convert.ToInt32(otherStrength));
		}
		
		/// <summary> Determine whether this wildcard is a <em>subset</em> of the stated superset.
		/// This relationship is used when attempting to combine constraints that derive
		/// from components of this wildcard and the superset. Note that the subset relation
		/// is defined in the XSD 1.1 specification, but not in the XSD 1.0 spec, which
		/// requires only that each wildcard matches a subset of the URIs matched by the other.</summary>
		/// <param name="sup">the proposed superset wildcard</param>
		/// <returns>true if this wildcard is a subset of the other wildcard</returns>
		[LineNumberTable(new byte[]{161, 53, 105, 194, 104, 116, 103, 104, 
			114, 130, 226, 69, 112, 130})]
		public virtual bool isSubset(Wildcard sup, net.sf.saxon.om.NamePool pool)
		{
			
			if (!isNamespaceSubset(sup))
			{
				return false;
			}
			// Every QName the superset excludes must also be rejected by this wildcard, by
			// namespace or by its own list; otherwise this wildcard admits a name the superset
			// refuses.
			if (sup.disallowedQNames != null)
			{
				net.sf.saxon.z.IntIterator e = sup.disallowedQNames.iterator();
				while (e.hasNext())
				{
					int d = e.next();
					System.String uri = pool.getURI(d);
					if (matches(uri) && !disallowsQName(d))
					{
						return false;
					}
				}
			}
			// A superset carrying ##defined forces the subset to carry it too.
			if (sup.disallowsDefinedNames && !disallowsDefinedNames)
			{
				return false;
			}
			return true;
		}
		
		
		/// <summary> Form the intersection of two wildcards (used when one complex type
		/// extends another complex type). If the result is not expressible, throws an
		/// exception.</summary>
		/// <param name="wat1">the first wildcard to be intersected (the base type for type extension)</param>
		/// <param name="wat2">the second wildcard to be intersected (the subtype)</param>
		/// <param name="pool">the name pool</param>
		/// <returns>the intersection wildcard (which in the case of type extension is
		/// the one that applies to the subtype)</returns>
		[LineNumberTable(new byte[]{161, 192, 103, 103, 103, 103, 103, 109, 
			109, 136, 102, 115, 102, 115, 102, 104, 
			109, 102, 104, 106, 102, 112, 102, 144, 
			240, 69, 119, 136, 104, 118, 105, 
			106, 106, 137, 130, 104, 118, 105, 106, 
			106, 137, 130, 112, 136})]
		public static Wildcard makeIntersection(Wildcard wat1, Wildcard wat2, net.sf.saxon.om.NamePool pool)
		{
			
			
			
			
			java.util.Set all1 = wat1.getAllowedNamespaces();
			java.util.Set all2 = wat2.getAllowedNamespaces();
			java.util.Set dis1 = wat1.getDisallowedNamespaces();
			java.util.Set dis2 = wat2.getDisallowedNamespaces();
			
			Wildcard result = new Wildcard();
			result.setConfiguration(wat1.getConfiguration());
			result.setProcessContents(wat1.getProcessContents());
			result.setLocator(wat1);
			
			if (all1 != null && all2 != null)
			{
				result.allowedNamespaces = intersection(all1, all2);
			}
			else if (dis1 != null && dis2 != null)
			{
				result.disallowedNamespaces = union(dis1, dis2);
			}
			else if (all1 == null && dis1 == null)
			{
				result.allowedNamespaces = all2;
				result.disallowedNamespaces = dis2;
			}
			else if (all2 == null && dis2 == null)
			{
				result.allowedNamespaces = all1;
				result.disallowedNamespaces = dis1;
			}
			else if (all1 != null && dis2 != null)
			{
				// "Only A" intersected with "anything but D" is the enumeration A minus D. For
				// example, A={a,b} and D={b} gives anyOf{a}.
				result.allowedNamespaces = difference(all1, dis2);
			}
			else if (all2 != null && dis1 != null)
			{
				result.allowedNamespaces = difference(all2, dis1);
			}
			else
			
			{
				throw new java.lang.IllegalStateException("Invalid wildcard");
			}
			
			// An empty disallowed set is dropped so the result reads as ##any. An empty allowed
			// set is kept, because it means no namespace matches.
			if (result.disallowedNamespaces != null && result.disallowedNamespaces.isEmpty())
			{
				result.disallowedNamespaces = null;
			}
			
			// A QName excluded by one side is kept only when the other side would admit its
			// namespace; otherwise the namespace constraint already removes it.
			if (wat1.disallowedQNames != null)
			{
				net.sf.saxon.z.IntIterator e = wat1.disallowedQNames.iterator();
				while (e.hasNext())
				{
					int d = e.next();
					System.String uri = pool.getURI(d);
					if (wat2.matches(uri))
					{
						result.addDisallowedQName(d);
					}
				}
			}
			if (wat2.disallowedQNames != null)
			{
				net.sf.saxon.z.IntIterator e = wat2.disallowedQNames.iterator();
				while (e.hasNext())
				{
					int d = e.next();
					System.String uri = pool.getURI(d);
					if (wat1.matches(uri))
					{
						result.addDisallowedQName(d);
					}
				}
			}
			
			// Intersection is restrictive, so ##defined from either input applies to the result.
			if (wat1.disallowsDefinedNames || wat2.disallowsDefinedNames)
			{
				result.disallowsDefinedNames = true;
			}
			
			return result;
		}
		
		/// <summary> Create an xs:any wildcard</summary>
		[LineNumberTable(new byte[]{22, 232, 28, 231, 72, 231, 70, 235, 
			69, 231, 69, 231, 74, 135})]
		public Wildcard()
		{
			// The defaults describe ##any with strict processing and no name exclusions.
			allowedNamespaces = null;
			disallowedNamespaces = null;
			processContents = "strict";
			disallowsDefinedNames = false;
			disallowsDefinedSiblings = false;
			inexpressible = false;
		}
		
		/// <summary>Check the constraints on this schema component. For wildcards, the only constraints applying
		/// at the schema level relate to duplicate namespace URIs</summary>
		/// <param name="compiler">the schema component used to compile the containing schema
		/// document</param>
		/// <returns>true if this schema component is valid, false if not.</returns>
		/// <throws>SchemaException if a static error is found, unless the configuration is set to display</throws>
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public virtual bool validate(SchemaCompiler compiler)
		{
			return true;
		}
		
		[LineNumberTable(new byte[]{162, 177, 231, 160, 64})]
		public virtual net.sf.saxon.om.FunctionItem getComponentAsFunction()
		{
			
			// The function item has arity 1 and no name.
			WildcardCallable closure = new WildcardCallable(this);
			
			// Create a function item out of the closure
			return new com.weldelia.functions.hof.CallableFunctionItem((net.sf.saxon.om.StructuredQName)null, 1, closure, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		
		public virtual void setProcessContents(System.String process)
		{
			processContents = process;
		}
		
		[LineNumberTable(new byte[]{75, 104, 140, 109})]
		public virtual void addDisallowedNamespace(System.String @namespace)
		{
			if (disallowedNamespaces == null)
			{
				// The set is created lazily. Repeated namespaces collapse because it is a set.
				disallowedNamespaces = new java.util.HashSet(3);
			}
			disallowedNamespaces.add(@namespace);
		}
		
		[LineNumberTable(new byte[]{52, 108})]
		public virtual void setNoNamespacesAllowed()
		{
			// An empty, non-null allowed set matches no namespace, which is distinct from null
			// (##any).
			allowedNamespaces = new java.util.HashSet(3);
		}
		
		[LineNumberTable(new byte[]{63, 104, 140, 109})]
		public virtual void addAllowedNamespace(System.String @namespace)
		{
			if (allowedNamespaces == null)
			{
				allowedNamespaces = new java.util.HashSet(3);
			}
			// The allowed set is checked before the disallowed set, so once this has run, any
			// disallowed namespaces no longer affect matching.
			allowedNamespaces.add(@namespace);
		}
		
		public virtual void  setDisallowDefinedNames(bool disallow)
		{
			bool disallow2=disallow;
			disallowsDefinedNames = disallow2;
		}
		
		public virtual void  setDisallowDefinedSiblings(bool disallow)
		{
			bool disallow2=disallow;
			disallowsDefinedSiblings = disallow2;
		}
		
		[LineNumberTable(new byte[]{160, 213, 104, 141, 109})]
		public virtual void addDisallowedQName(int fingerprint)
		{
			if (disallowedQNames == null)
			{
				// Fingerprints are stored as ints. Adding one twice has no further effect.
				disallowedQNames = new net.sf.saxon.z.IntHashSet(10);
			}
			disallowedQNames.add(fingerprint);
		}
		
		/// <summary> Check whether this wildcard allows anything</summary>
		/// <returns>true if the wildcard is ##any, that is, if it allows anything</returns>
		public bool allowsAny()
		{
			return allowedNamespaces == null && disallowedNamespaces == null;
		}
		
		internal static java.util.Set  AllowedNamespacesOf(Wildcard wildcard)
		{
			return wildcard.allowedNamespaces;
		}
		
		internal static java.util.Set  DisallowedNamespacesOf(Wildcard wildcard)
		{
			return wildcard.disallowedNamespaces;
		}
		
		internal static bool  DisallowsDefinedNamesOf(Wildcard wildcard)
		{
			return wildcard.disallowsDefinedNames;
		}
		
		internal static bool  DisallowsDefinedSiblingsOf(Wildcard wildcard)
		{
			return wildcard.disallowsDefinedSiblings;
		}
		
		internal static net.sf.saxon.z.IntSet DisallowedQNamesOf(Wildcard wildcard)
		{
			return wildcard.disallowedQNames;
		}
		
		[LineNumberTable(new byte[]{161, 17, 99, 129, 103, 98, 104, 99, 
			132, 136, 108, 118, 98})]
		[Signature("(Ljava/util/Set<Ljava/lang/String;>;Lnet/sf/saxon/tree/util/FastStringBuffer;)V")]
		private void  appendNamespaces(java.util.Set set, net.sf.saxon.tree.util.FastStringBuffer buff)
		{
			if (set == null)
			{
				return ;
			}
			java.util.Iterator iter = (set).iterator();
			bool first = true;
			while (iter.hasNext())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					buff.append(' ');
				}
				System.String ns = (System.String) iter.next();
				// The empty string stands for "no namespace" and is written as ##local. Output
				// order follows set iteration order.
				buff.append(ns.Length==0 ? "##local" : ns);
			}
		}
		
		[LineNumberTable(new byte[]{161, 85, 112, 162, 112, 180, 112, 212, 
			112, 148})]
		private bool  isNamespaceSubset(Wildcard other)
		{
			
			// if other is ##any, this is always a subset
			if (other.allowedNamespaces == null && other.disallowedNamespaces == null)
			{
				return true;
			}
			// if other allows A and this allows B, this is a subset if A contains B
			if (other.allowedNamespaces != null && allowedNamespaces != null)
			{
				return other.allowedNamespaces.containsAll(allowedNamespaces);
			}
			// if other allows A and this disallows B, this is a subset if A is disjoint from B
			if (allowedNamespaces != null && other.disallowedNamespaces != null)
			{
				return java.util.Collections.disjoint(allowedNamespaces, other.disallowedNamespaces);
			}
			// if other disallows A and this disallows B, this is a subset if A contains B
			return other.disallowedNamespaces != null && disallowedNamespaces != null && disallowedNamespaces.containsAll(other.disallowedNamespaces);
		}
		
		/// <summary>Test whether this wildcard matches a given namespace URI Note: that wildcards can also match QNames
		/// (when notQName is used), but this function reports only on the namespace constraint.
		/// This method tests only the wildcard constraint: it does not check whether the qname is
		/// declared in the schema.
		/// </summary>
		/// <param name="uri">the namespace URI of the element or attribute name</param>
		/// <returns> true if the wildcard matches (allows) this namespace, false otherwise</returns>
		[LineNumberTable(new byte[]{99, 104, 143})]
		public virtual bool matches(System.String uri)
		{
			if (allowedNamespaces != null)
			{
				return allowedNamespaces.contains(uri);
			}
			else
			{
				return !(disallowedNamespaces != null && disallowedNamespaces.contains(uri));
			}
		}
		
		[LineNumberTable(257)]
		public virtual bool disallowsQName(int fingerprint)
		{
			return disallowedQNames != null && disallowedQNames.contains(fingerprint);
		}
		
		[Signature("()Ljava/util/Set<Ljava/lang/String;>;")]
		public virtual java.util.Set getAllowedNamespaces()
		{
			return allowedNamespaces;
		}
		
		[Signature("()Ljava/util/Set<Ljava/lang/String;>;")]
		public virtual java.util.Set getDisallowedNamespaces()
		{
			return disallowedNamespaces;
		}
		
		[LineNumberTable(new byte[]{162, 108, 102, 123, 105, 136, 98})]
		[Signature("(Ljava/util/Set<Ljava/lang/String;>;Ljava/util/Set<Ljava/lang/String;>;)Ljava/util/Set<Ljava/lang/String;>;")]
		private static java.util.Set  intersection(java.util.Set set1, java.util.Set set2)
		{
			java.util.Set result = new java.util.HashSet();
			java.util.Iterator iter = set1.iterator();
			while (iter.hasNext())
			{
				System.String ns = (System.String) iter.next();
				if (set2.contains(ns))
				{
					result.add(ns);
				}
			}
			return result;
		}
		
		/// <summary> Calculate the union of two sets, defined as the set of all things that are in either of the sets</summary>
		[LineNumberTable(new byte[]{162, 90, 120, 123, 104, 98, 123, 104, 
			98})]
		[Signature("(Ljava/util/Set<Ljava/lang/String;>;Ljava/util/Set<Ljava/lang/String;>;)Ljava/util/Set<Ljava/lang/String;>;")]
		private static java.util.Set  union(java.util.Set set1, java.util.Set set2)
		{
			// The capacity is the total size of both sets. Shared entries collapse, so the result
			// can be smaller than this total.
			java.util.Set result = new java.util.HashSet(set1.size() + set2.size());
			java.util.Iterator iter = set1.iterator();
			while (iter.hasNext())
			{
				System.String ns = (System.String) iter.next();
				result.add(ns);
			}
			iter = set2.iterator();
			while (iter.hasNext())
			{
				System.String ns = (System.String) iter.next();
				result.add(ns);
			}
			return result;
		}
		
		[LineNumberTable(new byte[]{162, 125, 102, 123, 105, 136, 98})]
		[Signature("(Ljava/util/Set<Ljava/lang/String;>;Ljava/util/Set<Ljava/lang/String;>;)Ljava/util/Set<Ljava/lang/String;>;")]
		private static java.util.Set  difference(java.util.Set set1, java.util.Set set2)
		{
			// The result is the entries of set1 that are not in set2; set1 and set2 are not
			// modified.
			java.util.Set result = new java.util.HashSet();
			java.util.Iterator iter = set1.iterator();
			while (iter.hasNext())
			{
				System.String ns = (System.String) iter.next();
				if (!set2.contains(ns))
				{
					result.add(ns);
				}
			}
			return result;
		}
		
		/// <summary> Make a string representation of a set of strings, for diagnostics</summary>
		[LineNumberTable(new byte[]{161, 34, 99, 134, 104, 104})]
		[Signature("(Ljava/util/Set<Ljava/lang/String;>;)Ljava/lang/String;")]
		private System.String listOfNamespaces(java.util.Set set)
		{
			if (set == null)
			{
				// A null set yields an empty string rather than null.
				return "";
			}
			net.sf.saxon.tree.util.FastStringBuffer buff = new net.sf.saxon.tree.util.FastStringBuffer(64);
			appendNamespaces(set, buff);
			return buff.ToString();
		}
		
		/// <summary>For a name that does not match the wildcard, output diagnostic information explaining
		/// why the name was rejected. This method tests only the wildcard constraint: it does not test
		/// whether the name is defined in the schema.
		/// </summary>
		/// <param name="fingerprint">the name whose fingerprint is to be tested</param>
		/// <param name="isElement">true if the name is an element, false if it is an attribute</param>
		/// <param name="config">The Saxon Configuration, which provides access to the name pool and the schema component model</param>
		/// <param name="parentType">The type of the containing element if known, null otherwise</param>
		/// <returns> a string giving reasons for non-matching, human-readable, or null if the name
		/// is accepted. In other words, null is a good outcome.</returns>
		[LineNumberTable(new byte[]{159, 90, 131, 118, 134, 221, 191, 20, 
			108, 134, 187, 2, 97, 140, 105, 166, 
			110, 104, 111, 130, 166, 119, 130})]
		public virtual System.String reasonForNonMatch(int fingerprint, bool isElement, net.sf.saxon.Configuration config, UserComplexType parentType)
		{
			
			bool isEl = isElement;
			// The checks run in the same order as matches(int, ...), so the reason returned is the
			// first test that fails.
			if (disallowedQNames != null && disallowedQNames.contains(fingerprint))
			{
				return "The name is in the list of disallowed QNames for the wildcard. ";
			}

			if (disallowsDefinedNames)
			{
				
				if ((!isEl?config.getAttributeDeclaration(fingerprint):config.getElementDeclaration(fingerprint)) != null)
				{
					return "There is a global " + (isEl?"element":"attribute") + " declaration for the name, and the wildcard specifies notQName='##defined'. ";
				}
			}
			
			if (parentType != null && disallowsDefinedSiblings)
			{
				net.sf.saxon.z.IntHashSet allowedNames = new net.sf.saxon.z.IntHashSet();
				try
				{
					parentType.gatherAllPermittedChildren(allowedNames, true);
				}
				catch (net.sf.saxon.type.SchemaException e)
				
				{
					// Wrapped as unchecked for the same reason as in matches(int, ...).
					throw new java.lang.IllegalStateException(e);
				}
				if (allowedNames.contains(fingerprint))
				{
					return "The wildcard disallows defined siblings, and the name is a permitted sibling. ";
				}
			}
			
			net.sf.saxon.om.NamePool pool = config.getNamePool();
			
			System.String nsuri = pool.getURI(fingerprint);
			if (allowedNamespaces != null)
			{
				if (!allowedNamespaces.contains(nsuri))
				{
					return "The name is not in one of the permitted namespaces for the wildcard. ";
				}
				else
				{
					// A null return means the name is accepted.
					return null;
				}
			}
			else
			{
				if (disallowedNamespaces != null && disallowedNamespaces.contains(nsuri))
				{
					// The wording changes to singular when exactly one namespace is excluded.
					return "The name is in " + (disallowedNamespaces.size() == 1?"the disallowed namespace":"one of the disallowed namespaces") + " for the wildcard. ";
				}
				else
				{
					return null;
				}
			}
		}
		
		public virtual bool isDisallowDefinedNames()
		{
			return disallowsDefinedNames;
		}
		
		/// <summary>Test whether "defined siblings" are disallowed by this wildcard</summary>
		/// <returns>true if defined siblings are disallowed</returns>
		public virtual bool isDisallowDefinedSiblings()
		{
			return disallowsDefinedSiblings;
		}
		
		/// <summary>Test whether a particular qname is explicitly disallowed by this wildcard, by virtue
		/// of specifying ##other, or a list of qnames to be disallowed</summary>
		/// <param name="fingerprint">the name to be tested</param>
		/// <returns>true if this name is explicitly disallowed</returns>
		[LineNumberTable(340)]
		public virtual bool isDisallowedQName(int fingerprint)
		{
			return disallowedQNames != null && disallowedQNames.contains(fingerprint);
		}
		
		[LineNumberTable(new byte[]{160, 243, 104, 104, 107, 109, 109, 104, 
			107, 109, 141, 139, 112, 139, 104, 139, 
			104, 108, 100, 141, 191, 11})]
		public override System.String ToString()
		{
			net.sf.saxon.tree.util.FastStringBuffer buff = new net.sf.saxon.tree.util.FastStringBuffer(64);
			// The exclusion set is tested before the allowed set here, the reverse of matches.
			// ##defined is not shown in this text. Example output: "anyOf{a b} except 2 specific
			// names".
			if (disallowedNamespaces != null)
			{
				buff.append("not{");
				appendNamespaces(disallowedNamespaces, buff);
				buff.append("}");
			}
			else if (allowedNamespaces != null)
			{
				buff.append("anyOf{");
				appendNamespaces(allowedNamespaces, buff);
				buff.append("}");
			}
			else
			{
				buff.append("any");
			}
			if (disallowsDefinedSiblings && disallowedQNames != null)
			{
				buff.append(" except defined siblings and other specific names");
			}
			else if (disallowsDefinedSiblings)
			{
				buff.append(" except defined siblings");
			}
			else if (disallowedQNames != null)
			{
				int n = disallowedQNames.size();
				if (n == 1)
				{
					buff.append(" except one specific name");
				}
				else
				{
					buff.append(" except " + n + " specific names");
				}
			}
			return buff.ToString();
		}
		
		[LineNumberTable(new byte[]{161, 162, 102, 104, 104})]
		public static bool isNotStronger(System.String str1, System.String str2)
		{
			System.String names = "skip lax strict";
			// Same positions as compareStrength (skip=0, lax=5, strict=9). For example, ("lax",
			// "strict") gives 5 <= 9, so true.
			int strength1 = names.IndexOf(str1, System.StringComparison.Ordinal);
			int strength2 = names.IndexOf(str2, System.StringComparison.Ordinal);
			return strength1 <= strength2;
		}
		
		[LineNumberTable(698)]
		private static bool  allowsMoreNamespacesThan(Wildcard init, Wildcard test)
		{
			return ((init.allowsAny() && !test.allowsAny()) || (init.allowedNamespaces != null && test.allowedNamespaces != null && !difference(init.allowedNamespaces, test.allowedNamespaces).isEmpty()) || (init.allowedNamespaces != null && test.disallowedNamespaces != null && !difference(test.disallowedNamespaces, init.allowedNamespaces).isEmpty()) || (init.disallowedNamespaces != null && test.allowedNamespaces != null) || (init.disallowedNamespaces != null && test.disallowedNamespaces != null && !difference(test.disallowedNamespaces, init.disallowedNamespaces).isEmpty()));
		}
		
		/// <summary>Output diagnostic representation of the wildcard (indented lines, exdm:wildcard element)</summary>
		/// <param name="serializer">the serializer to which the output is written</param>
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[]{162, 139, 107, 115, 113, 104, 104, 146, 
			112, 185, 112, 151, 104, 104, 139, 104, 
			139, 117, 108, 116, 103, 105, 104, 104, 
			130, 105, 110, 145, 102})]
		public virtual void  serialize(SchemaModelSerializer serializer)
		{
			
			serializer.startElement("wildcard");
			serializer.emitAttribute("id", serializer.getId(this, true));
			serializer.emitAttribute("processContents", getProcessContents());
			// The constraint attribute is "enumeration" whenever an allowed set exists, "not" for
			// an exclusion, and "any" otherwise.
			if (allowedNamespaces == null)
			{
				if (disallowedNamespaces == null)
				{
					serializer.emitAttribute("constraint", "any");
				}
				else
				{
					serializer.emitAttribute("constraint", "not");
					serializer.emitAttribute("namespaces", listOfNamespaces(disallowedNamespaces));
				}
			}
			else
			{
				serializer.emitAttribute("constraint", "enumeration");
				serializer.emitAttribute("namespaces", listOfNamespaces(allowedNamespaces));
			}
			if (disallowsDefinedNames || disallowsDefinedSiblings || (disallowedQNames != null && !disallowedQNames.isEmpty()))
			{
				net.sf.saxon.tree.util.FastStringBuffer sb = new net.sf.saxon.tree.util.FastStringBuffer(100);
				if (disallowsDefinedNames)
				{
					sb.append("##defined ");
				}
				if (disallowsDefinedSiblings)
				{
					sb.append("##definedSibling ");
				}
				if (disallowedQNames != null && !disallowedQNames.isEmpty())
				{
					// Fingerprints are written as Clark names so the output can be read without
					// the name pool.
					net.sf.saxon.om.NamePool pool = getConfiguration().getNamePool();
					net.sf.saxon.z.IntIterator iter = disallowedQNames.iterator();
					while (iter.hasNext())
					{
						int fingerprint = iter.next();
						System.String qname = pool.getClarkName(fingerprint);
						sb.append(qname);
						sb.append(' ');
					}
				}
				int len = sb.length();
				if (len > 0)
				{
					// Every token ends with a space, so dropping the last character removes only
					// the trailing separator.
					sb.setLength(len - 1);
					serializer.emitAttribute("notQName", sb.ToString());
				}
			}
			serializer.endElement();
		}

                // Serialization
[HideFromJava]
		protected Wildcard(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                    : base(info, context)
                {
                }
	}
}
