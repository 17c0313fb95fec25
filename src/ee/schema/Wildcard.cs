using System;
using com.weldelia.ee.schema;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.ee.schema
{
	/// <summary>
	/// The schema component corresponding to an xs:wildcard definition,
	/// e.g. &lt;xs:any namespace="##other"&gt;
	/// </summary>
	public class Wildcard : SchemaStructure, UserSchemaComponent, net.sf.saxon.type.SchemaComponent, SerializableSchemaComponent, Term
	{
		/// <summary>
		/// Namespace constraint encoding: both sets null means ##any. A non-null allowed set means
		/// "enumeration". A non-null disallowed set with a null allowed set means "not". Namespaces
		/// are held as URI strings, and the empty string stands for no namespace (##local).
		/// </summary>
		private java.util.Set allowedNamespaces = null;

		private java.util.Set disallowedNamespaces = null;

		private string processContents = "strict";

		private bool disallowsDefinedNames = false;

		private bool disallowsDefinedSiblings = false;

		/// <summary>
		/// Fingerprints from the configuration's name pool. It stays null until the first
		/// addDisallowedQName call.
		/// </summary>
		private IntSet disallowedQNames = null;

		public virtual string getProcessContents()
		{
			return processContents;
		}

		/// <summary>Determine whether a name matches this wildcard constraint</summary>
		/// <param name="name">the name to be tested</param>
		/// <param name="isElement">true if the name is a element name, false if an attribute</param>
		/// <param name="config">the Saxon configuration (used to resolve element/attribute names)</param>
		/// <param name="parentType">the type containing the wildcard; used to check notQName defined-siblings; may be null
		/// 	</param>
		/// <returns>true if the name matches; false if not</returns>
		public virtual bool matches(StructuredQName name, bool isElement, Configuration config
			, UserComplexType parentType)
		{
			return matches(new FingerprintedQName(name, config.getNamePool()), isElement, config
				, parentType);
		}

		/// <summary>Determine whether this wildcard overlaps another one, meaning that there exists at
		/// 	</summary>
		/// <remarks>Determine whether this wildcard overlaps another one, meaning that there exists at
		/// least one namespace that is matched by both</remarks>
		/// <param name="other">the other wildcard</param>
		/// <returns>true if they have a non-empty intersection</returns>
		public virtual bool overlaps(Wildcard other)
		{
			// A null allowed set and a null disallowed set mean ##any, which overlaps everything.
			if (allowedNamespaces == null && disallowedNamespaces == null)
			{
				return true;
			}
			// this wildcard is ##any
			if (other.allowedNamespaces == null && other.disallowedNamespaces == null)
			{
				return true;
			}
			// other is ##any
			if (disallowedNamespaces != null && other.disallowedNamespaces != null)
			{
				// Two "not" constraints each exclude only finitely many URIs, so some URI escapes
				// both sets. The result is therefore always true here.
				return true;
			}
			// the disallowed namespaces don't include ##local
			if (disallowedNamespaces != null && other.allowedNamespaces != null)
			{
				// The two overlap unless every allowed namespace of the other is excluded by this
				// one. For example, not{a} against {a,b} overlaps on b.
				return !disallowedNamespaces.containsAll(other.allowedNamespaces);
			}
			// and ##targetNamespace, and don't include an unknown namespace
			if (other.disallowedNamespaces != null && allowedNamespaces != null)
			{
				return !other.disallowedNamespaces.containsAll(allowedNamespaces);
			}
			// as above
			if (allowedNamespaces != null && other.allowedNamespaces != null)
			{
				return !java.util.Collections.disjoint(allowedNamespaces, other.allowedNamespaces
					);
			}
			// Reached only when the null combinations of the two wildcards fall outside the cases
			// above. The result is to assume an overlap.
			return true;
		}

		// same reasoning as above
		/// <summary>Construct a new wildcard that is the union of two given wildcards,
		/// 	</summary>
		/// <remarks>
		/// Construct a new wildcard that is the union of two given wildcards,
		/// meaning the set of values matched by at least one of the two base wildcards.
		/// Note that the union operation is possibly to produce wildcards that cannot
		/// be represented as a single wildcard, for example ##other|##targetNamespace;
		/// in such cases the union operation currently chooses a safe approximation,
		/// for example ##other in the above example.
		/// </remarks>
		public static Wildcard makeUnion(Wildcard wat1, Wildcard wat2, NamePool pool)
		{
			// Get the sets of all allowed/disallowed namespaces
			java.util.Set allow1 = wat1.getAllowedNamespaces();
			java.util.Set allow2 = wat2.getAllowedNamespaces();
			java.util.Set notAllow1 = wat1.getDisallowedNamespaces();
			java.util.Set notAllow2 = wat2.getDisallowedNamespaces();
			Wildcard result = new Wildcard();
			result.setConfiguration(wat1.getConfiguration());
			// The processContents and locator of the result are always taken from wat1. wat2's
			// values are ignored.
			result.setProcessContents(wat1.getProcessContents());
			result.setLocator(wat1);
			// Union of namespace constraints, case by case: enumeration plus enumeration gives the
			// union of the sets. not plus not gives not over the intersection of the exclusions.
			// ##any on either side gives ##any. Enumeration plus not gives not over the exclusions
			// minus the enumerated URIs. For example, {a} with not{a,b} gives not{b}.
			if (allow1 != null && allow2 != null)
			{
				result.allowedNamespaces = union(allow1, allow2);
			}
			else
			{
				if (notAllow1 != null && notAllow2 != null)
				{
					result.disallowedNamespaces = intersection(notAllow1, notAllow2);
				}
				else
				{
					if (allow1 == null && notAllow1 == null)
					{
						// wat1 is ##any
						result.allowedNamespaces = null;
						result.disallowedNamespaces = null;
					}
					else
					{
						if (allow2 == null && notAllow2 == null)
						{
							// wat2 is ##any
							result.allowedNamespaces = null;
							result.disallowedNamespaces = null;
						}
						else
						{
							if (allow1 != null && notAllow2 != null)
							{
								result.disallowedNamespaces = difference(notAllow2, allow1);
							}
							else
							{
								if (allow2 != null && notAllow1 != null)
								{
									result.disallowedNamespaces = difference(notAllow1, allow2);
								}
								else
								{
									throw new java.lang.IllegalStateException("Invalid wildcard");
								}
							}
						}
					}
				}
			}
			// An empty allowed set is kept, because it means no namespace matches; null would read
			// as ##any.
			// An empty exclusion list is equivalent to ##any, so it is normalised to null. For
			// example, the union of not{a} and {a} becomes ##any.
			if (result.disallowedNamespaces != null && result.disallowedNamespaces.isEmpty())
			{
				result.disallowedNamespaces = null;
			}
			if (wat1.disallowedQNames != null)
			{
				for (IntIterator iter = wat1.disallowedQNames.iterator(); iter.hasNext(); )
				{
					int disallowed = iter.next();
					string uri = pool.getURI(disallowed);
					// A name excluded by wat1 stays excluded in the union only if wat2 cannot
					// supply it either. That means wat2 does not match its namespace or also lists
					// it as disallowed.
					if (!wat2.matches(uri) || wat2.disallowsQName(disallowed))
					{
						// Only include QName if it's not matched or explicitly disallowed by the other wildcard
						result.addDisallowedQName(disallowed);
					}
				}
			}
			if (wat2.disallowedQNames != null)
			{
				for (IntIterator iter = wat2.disallowedQNames.iterator(); iter.hasNext(); )
				{
					int disallowed = iter.next();
					string uri = pool.getURI(disallowed);
					if (!wat1.matches(uri) || wat1.disallowsQName(disallowed))
					{
						result.addDisallowedQName(disallowed);
					}
				}
			}
			// ##defined survives a union only when both inputs carry it, because a name allowed by
			// either side is allowed by the union.
			if (wat1.disallowsDefinedNames && wat2.disallowsDefinedNames)
			{
				result.disallowsDefinedNames = true;
			}
			return result;
		}

		/// <summary>
		/// Determine whether a wildcard is "inexpressible", which means that it cannot be
		/// represented in terms of the XSD 1.0 vocabulary.
		/// </summary>
		/// <returns>true if this wildcard cannot be represented in XSD 1.0</returns>
		public virtual bool isInexpressible()
		{
			return false;
		}

		/// <summary>Compare the wildcard strength of the wildcard with another wildcard.</summary>
		/// <remarks>
		/// Compare the wildcard strength of the wildcard with another wildcard.
		/// <p>Derived from
		/// <see>
		/// http://www.w3.org/TR/xmlschema11-1/#cos-ns-subset
		/// </see>
		/// </p>
		/// </remarks>
		/// <param name="other">For inherit [extension|restriction], use the Strength value from
		/// the parent wildcard. For union, use the wildcard with the minimum strength;
		/// for intersection, use the maximum.
		/// </param>
		/// <returns>
		/// a negative integer, zero, or a positive integer as this wildcard is less strict,
		/// the same strict or more strict than the other.
		/// </returns>
		public virtual int compareStrength(Wildcard other)
		{
			// The index of each keyword in this string gives its rank: skip=0, lax=5, strict=9. A
			// value not in the list ranks -1, below skip.
			string order = "skip lax strict";
			int s1 = order.IndexOf(processContents, StringComparison.Ordinal);
			int s2 = order.IndexOf(other.processContents, StringComparison.Ordinal);
			return s1.CompareTo(s2);
		}

		/// <summary>Check that this wildcard is a subset of another wildcard.</summary>
		/// <remarks>
		/// Check that this wildcard is a subset of another wildcard. Used for testing
		/// (a) a derived type, (b) a substitutable element.
		/// </remarks>
		/// <param name="sup">The other (that is, the supertype), expected to be a superset</param>
		/// <param name="pool">NamePool for QName lookup</param>
		/// <returns>true if every QName matched by this wildcard is also matched by the other</returns>
		public virtual bool isSubset(Wildcard sup, NamePool pool)
		{
			if (!isNamespaceSubset(sup))
			{
				// "foo" is a subset of "##other" or p1:foo is not a subset of p2:foo
				return false;
			}
			if (sup.disallowedQNames != null)
			{
				for (IntIterator iter = sup.disallowedQNames.iterator(); iter.hasNext(); )
				{
					// check not (x:a or y:* is a subset of not(x:* or y:a))
					int fp = iter.next();
					string uri = pool.getURI(fp);
					// A name that sup excludes must also be excluded here, unless this wildcard
					// cannot match its namespace anyway. Otherwise this wildcard would accept a
					// name that sup rejects.
					if (matches(uri))
					{
						if (!disallowsQName(fp))
						{
							return false;
						}
					}
				}
			}
			// all of sup's disallowed qnames are covered by this's disallowed qnames
			if (sup.disallowsDefinedNames && !disallowsDefinedNames)
			{
				// A disallowedName of "##defined" for this wildcard entails a disallowedName of "##defined
				// for its super.
				// To be a subset, if the super disallows "##defined", then this wildcard must also disallow
				// it.
				return false;
			}
			return true;
		}

		/// <summary>Construct a new wildcard that is the intersection of two given wildcards,
		/// 	</summary>
		/// <remarks>
		/// Construct a new wildcard that is the intersection of two given wildcards,
		/// meaning the set of values matched by both the base wildcards.
		/// Note that the intersection operation is possibly to produce wildcards that cannot
		/// be represented as a single wildcard, for example ##other&amp;##targetNamespace;
		/// in such cases the union operation currently chooses a safe approximation (which
		/// may be a wildcard that matches nothing).
		/// </remarks>
		public static Wildcard makeIntersection(Wildcard wat1, Wildcard wat2, NamePool pool
			)
		{
			// Get the sets of all allowed/disallowed namespaces
			java.util.Set allow1 = wat1.getAllowedNamespaces();
			java.util.Set allow2 = wat2.getAllowedNamespaces();
			java.util.Set notAllow1 = wat1.getDisallowedNamespaces();
			java.util.Set notAllow2 = wat2.getDisallowedNamespaces();
			Wildcard result = new Wildcard();
			result.setConfiguration(wat1.getConfiguration());
			result.setProcessContents(wat1.getProcessContents());
			result.setLocator(wat1);
			// Intersection of namespace constraints mirrors makeUnion with the set operations
			// swapped. When one side is ##any, the other side's sets are shared by reference, not
			// copied. Later additions to the result would therefore change that input.
			if (allow1 != null && allow2 != null)
			{
				result.allowedNamespaces = intersection(allow1, allow2);
			}
			else
			{
				if (notAllow1 != null && notAllow2 != null)
				{
					result.disallowedNamespaces = union(notAllow1, notAllow2);
				}
				else
				{
					if (allow1 == null && notAllow1 == null)
					{
						// wat1 is ##any
						result.allowedNamespaces = allow2;
						result.disallowedNamespaces = notAllow2;
					}
					else
					{
						if (allow2 == null && notAllow2 == null)
						{
							// wat2 is ##any
							result.allowedNamespaces = allow1;
							result.disallowedNamespaces = notAllow1;
						}
						else
						{
							if (allow1 != null && notAllow2 != null)
							{
								// Enumeration minus exclusions, for example {a,b} with not{b}
								// gives {a}. Unlike makeUnion, an empty result set is kept, so the
								// intersection matches no namespace.
								result.allowedNamespaces = difference(allow1, notAllow2);
							}
							else
							{
								if (allow2 != null && notAllow1 != null)
								{
									result.allowedNamespaces = difference(allow2, notAllow1);
								}
								else
								{
									throw new java.lang.IllegalStateException("Invalid wildcard");
								}
							}
						}
					}
				}
			}
			// Only the disallowed set is normalised here. An empty allowed set must stay, since it
			// means "no namespace" rather than ##any.
			if (result.disallowedNamespaces != null && result.disallowedNamespaces.isEmpty())
			{
				result.disallowedNamespaces = null;
			}
			if (wat1.disallowedQNames != null)
			{
				for (IntIterator iter = wat1.disallowedQNames.iterator(); iter.hasNext(); )
				{
					int disallowed = iter.next();
					string uri = pool.getURI(disallowed);
					// A QName excluded by either input is carried into the intersection only if
					// the other input matches its namespace. Otherwise the namespace constraint
					// already rejects that name.
					if (wat2.matches(uri))
					{
						result.addDisallowedQName(disallowed);
					}
				}
			}
			if (wat2.disallowedQNames != null)
			{
				for (IntIterator iter = wat2.disallowedQNames.iterator(); iter.hasNext(); )
				{
					int disallowed = iter.next();
					string uri = pool.getURI(disallowed);
					if (wat1.matches(uri))
					{
						result.addDisallowedQName(disallowed);
					}
				}
			}
			// ##defined from either input applies to the intersection, since a name must pass both
			// inputs.
			if (wat1.disallowsDefinedNames || wat2.disallowsDefinedNames)
			{
				result.disallowsDefinedNames = true;
			}
			return result;
		}

		/// <summary>Create a wildcard</summary>
		public Wildcard()
		{
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		public virtual bool validate(SchemaCompiler compiler)
		{
			return true;
		}

		/// <summary>Get a function corresponding to this schema component.</summary>
		/// <remarks>
		/// Get a function corresponding to this schema component. The function has one argument,
		/// a string identifying the property to be returned, and it returns corresponding properties
		/// of the schema component.
		/// </remarks>
		public virtual Function getComponentAsFunction()
		{
			return new CallableFunction(1, new ComponentFunction(this), net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE
				);
		}

		private sealed class ComponentFunction : Callable
		{
			public ComponentFunction(Wildcard _enclosing)
			{
				this._enclosing = _enclosing;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Only the first item of the first argument is read. An unrecognised property name
				// yields an empty sequence rather than an error.
				string prop = arguments[0].head().getStringValue();
				switch (prop)
				{
					case "class":
					{
						return new StringValue("Wildcard");
					}

					case "implementation":
					{
						return new ObjectValue(this._enclosing);
					}

					case "namespace constraint":
					{
						Callable nc = new NamespaceConstraintFunction(this);
						return new CallableFunction(1, nc, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
					}

					case "process contents":
					{
						return new StringValue(this._enclosing.getProcessContents());
					}
				}
				return EmptySequence.getInstance();
			}

			private sealed class NamespaceConstraintFunction : Callable
			{
				public NamespaceConstraintFunction(ComponentFunction _enclosing)
				{
					this._enclosing = _enclosing;
				}

				/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
				public Sequence call(XPathContext context, Sequence[] arguments)
				{
					string prop = arguments[0].head().getStringValue();
					switch (prop)
					{
						case "class":
						{
							return new StringValue("Namespace Constraint");
						}

						case "variety":
						{
							// The variety is derived from the same null encoding as the fields:
							// both null gives "any", a null allowed set gives "not", and otherwise
							// "enumeration".
							return new StringValue(this._enclosing._enclosing.allowsAny() ? "any" : (this._enclosing._enclosing.allowedNamespaces
								 == null ? "not" : "enumeration"));
						}

						case "namespaces":
						{
							if (this._enclosing._enclosing.allowsAny())
							{
								return EmptySequence.getInstance();
							}
							else
							{
								// Whichever set is active is reported, so for "not" the namespaces
								// listed are the excluded ones.
								java.util.Set set = this._enclosing._enclosing.allowedNamespaces == 
									null ? this._enclosing._enclosing.disallowedNamespaces : this._enclosing._enclosing.allowedNamespaces;
								java.util.ArrayList asns = new java.util.ArrayList(set.size());
								java.util.Iterator iterator = set.iterator();
								while (iterator.hasNext())
								{
									asns.add(new AnyURIValue((string)iterator.next()));
								}
								return SequenceExtent.makeSequenceExtent(asns);
							}
						}

						case "disallowed names":
						{
							java.util.ArrayList list = new java.util.ArrayList();
							if (this._enclosing._enclosing.disallowsDefinedNames)
							{
								list.add(new StringValue("defined"));
							}
							if (this._enclosing._enclosing.disallowsDefinedSiblings)
							{
								list.add(new StringValue("definedSiblings"));
							}
							NamePool pool = this._enclosing._enclosing.getConfiguration().getNamePool();
							if (this._enclosing._enclosing.disallowedQNames != null)
							{
								for (IntIterator iter = this._enclosing._enclosing.disallowedQNames.
									iterator(); iter.hasNext(); )
								{
									int fp = iter.next();
									string uri = pool.getURI(fp);
									string lname = pool.getLocalName(fp);
									// The QName is built with an empty prefix because fingerprints
									// carry no prefix.
									QNameValue qn = new QNameValue(string.Empty, uri, lname);
									list.add(qn);
								}
							}
							return SequenceExtent.makeSequenceExtent(list);
						}
					}
					return EmptySequence.getInstance();
				}

				private readonly ComponentFunction _enclosing;
			}

			private readonly Wildcard _enclosing;
		}

		/// <summary>Determine whether a name matches this wildcard constraint</summary>
		/// <param name="fp">the fingerprint (in the name pool) of the name to be tested
		/// 	</param>
		/// <param name="isElement">true if the name is a element name, false if an attribute</param>
		/// <param name="config">the Saxon configuration (used to resolve element/attribute names)</param>
		/// <param name="parentType">the type containing the wildcard; used to check notQName defined-siblings</param>
		/// <returns>true if the name matches; false if not</returns>
		public virtual bool matches(int fp, bool isElement, Configuration config, UserComplexType
			 parentType)
		{
			// The name is wrapped with an empty prefix. Only its URI, local name and fingerprint
			// are used in matching.
			return matches(new CodedName(fp, string.Empty, config.getNamePool()), isElement, 
				config, parentType);
		}

		/// <summary>This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// 	</summary>
		/// <remarks>
		/// This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// Do not use this in a schema-aware XSLT context.
		/// </remarks>
		public virtual void setProcessContents(string process)
		{
			this.processContents = process;
		}

		/// <summary>This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// 	</summary>
		/// <remarks>
		/// This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// Do not use this in a schema-aware XSLT context.
		/// </remarks>
		public virtual void addDisallowedNamespace(string @namespace)
		{
			if (disallowedNamespaces == null)
			{
				disallowedNamespaces = new java.util.HashSet(3);
			}
			disallowedNamespaces.add(@namespace);
		}

		/// <summary>This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// 	</summary>
		/// <remarks>
		/// This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// Do not use this in a schema-aware XSLT context.
		/// </remarks>
		public virtual void setNoNamespacesAllowed()
		{
			// This creates an empty enumeration, which matches no namespace. It is different from
			// leaving the set null, which means ##any when no disallowed set exists.
			allowedNamespaces = new java.util.HashSet(3);
		}

		/// <summary>This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// 	</summary>
		/// <remarks>
		/// This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// Do not use this in a schema-aware XSLT context.
		/// </remarks>
		public virtual void addAllowedNamespace(string @namespace)
		{
			if (allowedNamespaces == null)
			{
				allowedNamespaces = new java.util.HashSet(3);
			}
			allowedNamespaces.add(@namespace);
		}

		/// <summary>This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// 	</summary>
		/// <remarks>
		/// This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// Do not use this in a schema-aware XSLT context.
		/// </remarks>
		public virtual void setDisallowDefinedNames(bool disallow)
		{
			disallowsDefinedNames = disallow;
		}

		/// <summary>This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// 	</summary>
		/// <remarks>
		/// This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// Do not use this in a schema-aware XSLT context.
		/// </remarks>
		public virtual void setDisallowDefinedSiblings(bool disallow)
		{
			disallowsDefinedSiblings = disallow;
		}

		/// <summary>This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// 	</summary>
		/// <remarks>
		/// This setter method supports XSLT-based implementation to build the component, and is not for general use.
		/// Do not use this in a schema-aware XSLT context.
		/// </remarks>
		public virtual void addDisallowedQName(int fingerprint)
		{
			if (disallowedQNames == null)
			{
				disallowedQNames = new IntHashSet(10);
			}
			disallowedQNames.add(fingerprint);
		}

		/// <summary>Determine whether a name matches this wildcard constraint</summary>
		/// <param name="name">the name to be tested</param>
		/// <param name="isElement">true if the name is a element name, false if an attribute</param>
		/// <param name="config">the Saxon configuration (used to resolve element/attribute names)</param>
		/// <param name="parentType">the type containing the wildcard; used to check notQName defined-siblings</param>
		/// <returns>true if the name matches; false if not</returns>
		public virtual bool matches(NodeName name, bool isElement, Configuration config, 
			UserComplexType parentType)
		{
			int fingerprint = -1;
			// The fingerprint is still -1 here, so this test only rejects the name if -1 itself
			// was added as a disallowed QName. The real fingerprint is obtained below, and only
			// when some rule needs it.
			if (disallowedQNames != null && disallowedQNames.contains(fingerprint))
			{
				return false;
			}
			// Test for notQName='A' where A is a valid resolvable QName
			if (disallowedQNames != null)
			{
				// Obtaining the fingerprint can add the name to the name pool, so it is deferred
				// until a disallowed-QName or ##defined test needs it. Names never pass through
				// the pool when neither test applies.
				fingerprint = name.obtainFingerprint(config.getNamePool());
				// expensive
				if (disallowedQNames.contains(fingerprint))
				{
					return false;
				}
			}
			// Test for notQName = "##defined"
			if (disallowsDefinedNames)
			{
				// Reuse the fingerprint from the disallowed-QName test if that test ran. Otherwise
				// it is still -1 and must be obtained now.
				if (fingerprint == -1)
				{
					fingerprint = name.obtainFingerprint(config.getNamePool());
				}
				// expensive
				if (isElement ? config.getElementDeclaration(fingerprint) != null : config.getAttributeDeclaration(fingerprint
					) != null)
				{
					// There is a global declaration for the name
					return false;
				}
			}
			// Test for notQName = "##definedSibling"
			if (parentType != null && disallowsDefinedSiblings)
			{
				IntHashSet siblings = new IntHashSet();
				try
				{
					// A schema error while collecting the permitted children is rethrown
					// unchecked, so callers of matches never see a SchemaException.
					parentType.gatherAllPermittedChildren(siblings, true);
				}
				catch (SchemaException e)
				{
					throw new java.lang.IllegalStateException(e);
				}
				// This test uses getFingerprint rather than obtainFingerprint, so it relies on
				// whatever fingerprint the name already carries. That may be -1 if the name was
				// never pooled.
				if (siblings.contains(name.getFingerprint()))
				{
					return false;
				}
			}
			// Test for namespace constraints
			if (allowedNamespaces != null)
			{
				// An allowed set takes precedence. A disallowed set is only consulted when no
				// allowed set exists. An empty allowed set (see setNoNamespacesAllowed) matches no
				// namespace at all.
				return allowedNamespaces.contains(name.getURI());
			}
			else
			{
				return !(disallowedNamespaces != null && disallowedNamespaces.contains(name.getURI
					()));
			}
		}

		/// <summary>Test whether the wildcard allows any namespace</summary>
		/// <returns>true if the wildcard allows any namespace</returns>
		public bool allowsAny()
		{
			return allowedNamespaces == null && disallowedNamespaces == null;
		}

		/// <summary>Test whether this namespace constraint is subsumed by another one, meaning that everything
		/// 	</summary>
		/// <remarks>
		/// Test whether this namespace constraint is subsumed by another one, meaning that everything
		/// permitted by this constraint is also permitted by the other one.
		/// </remarks>
		/// <param name="sup">the other wildcard (the superset)</param>
		/// <returns>
		/// true if the namespaces permitted by this wildcard are a subset of those permitted by the other
		/// </returns>
		private bool isNamespaceSubset(Wildcard sup)
		{
			// This checks only namespace coverage. Disallowed QNames and ##defined are checked by
			// isSubset.
			if (sup.allowedNamespaces == null && sup.disallowedNamespaces == null)
			{
				return true;
			}
			// superset allows all namespaces
			if (sup.allowedNamespaces != null && this.allowedNamespaces != null)
			{
				return sup.allowedNamespaces.containsAll(this.allowedNamespaces);
			}
			if (this.allowedNamespaces != null && sup.disallowedNamespaces != null)
			{
				return java.util.Collections.disjoint(this.allowedNamespaces, sup.disallowedNamespaces
					);
			}
			// A "not" constraint is a subset of another "not" only if it excludes at least
			// everything the other excludes. Any other combination, such as a "not" under an
			// enumeration, returns false, because an infinite set cannot fit in a finite one.
			return sup.disallowedNamespaces != null && this.disallowedNamespaces != null && this
				.disallowedNamespaces.containsAll(sup.disallowedNamespaces);
		}

		/// <summary>Determine whether a given namespace URI matches this wildcard constraint</summary>
		/// <param name="uri">the namespace URI to be matched. May not be null.</param>
		/// <returns>true if it matches, false if it does not match.</returns>
		public virtual bool matches(string uri)
		{
			// Test for namespace constraints
			if (allowedNamespaces != null)
			{
				return allowedNamespaces.contains(uri);
			}
			else
			{
				return !(disallowedNamespaces != null && disallowedNamespaces.contains(uri));
			}
		}

		/// <summary>Test whether this wildcard disallows the QName identified by the supplied fingerprint
		/// 	</summary>
		/// <param name="fingerprint">the name code of the QName (relative to a name pool)</param>
		/// <returns>true if the QName is explicitly disallowed by this wildcard</returns>
		public virtual bool disallowsQName(int fingerprint)
		{
			return disallowedQNames != null && disallowedQNames.contains(fingerprint);
		}

		/// <summary>Get the set of allowed namespaces</summary>
		/// <returns>the set of allowed namespaces. Return null if the constraint is not "enumeration"</returns>
		public virtual java.util.Set getAllowedNamespaces()
		{
			return allowedNamespaces;
		}

		/// <summary>Get the set of disallowed namespaces</summary>
		/// <returns>the set of disallowed namespaces. Return null if the constraint is not "not"
		/// 	</returns>
		public virtual java.util.Set getDisallowedNamespaces()
		{
			return disallowedNamespaces;
		}

		/// <summary>Perform intersection of two sets.</summary>
		/// <remarks>
		/// Perform intersection of two sets. Returns a newly created set of strings
		/// </remarks>
		/// <param name="one">the first set</param>
		/// <param name="other">the second set</param>
		/// <returns>the intersection</returns>
		private static java.util.Set intersection(java.util.Set one, java.util.Set other
			)
		{
			java.util.HashSet set = new java.util.HashSet();
			for (java.util.Iterator n = one.iterator(); n.hasNext(); )
			{
				string uri = (string)n.next();
				if (other.contains(uri))
				{
					set.add(uri);
				}
			}
			return set;
		}

		/// <summary>Perform union of two sets.</summary>
		/// <remarks>
		/// Perform union of two sets. Returns a newly created set of strings
		/// </remarks>
		/// <param name="one">the first set</param>
		/// <param name="other">the second set</param>
		/// <returns>the union</returns>
		private static java.util.Set union(java.util.Set one, java.util.Set other)
		{
			java.util.HashSet set = new java.util.HashSet(one.size() + other.size());
			for (java.util.Iterator n = one.iterator(); n.hasNext(); )
			{
				string uri = (string)n.next();
				set.add(uri);
			}
			for (java.util.Iterator n = other.iterator(); n.hasNext(); )
			{
				string uri = (string)n.next();
				set.add(uri);
			}
			return set;
		}

		/// <summary>Take difference of two sets.</summary>
		/// <remarks>
		/// Take difference of two sets. The result is the set of all items in the first set that
		/// are not present in the second. The result is always a newly created mutable set
		/// </remarks>
		/// <param name="one">the first set</param>
		/// <param name="other">the second set</param>
		/// <returns>returns one minus other</returns>
		private static java.util.Set difference(java.util.Set one, java.util.Set other)
		{
			java.util.HashSet set = new java.util.HashSet();
			for (java.util.Iterator n = one.iterator(); n.hasNext(); )
			{
				string uri = (string)n.next();
				if (!other.contains(uri))
				{
					set.add(uri);
				}
			}
			return set;
		}

		private string listOfNamespaces(java.util.Set set)
		{
			if (set == null)
			{
				return string.Empty;
			}
			else
			{
				FastStringBuffer fsb = new FastStringBuffer(64);
				appendNamespaces(set, fsb);
				return fsb.toString();
			}
		}

		private void appendNamespaces(java.util.Set set, FastStringBuffer fsb)
		{
			if (set == null)
			{
				return;
			}
			java.util.Iterator iter = set.iterator();
			bool first = true;
			while (iter.hasNext())
			{
				if (first)
				{
					first = false;
				}
				else
				{
					fsb.append(' ');
				}
				string uri = (string)iter.next();
				// The empty URI is written as ##local, as in schema syntax.
				fsb.append(uri.Length == 0 ? "##local" : uri);
			}
		}

		/// <summary>
		/// Answer the question why a given name was rejected by the wildcard, if it was
		/// </summary>
		/// <param name="nn">the name to be tested</param>
		/// <param name="isElement">true of testing an element name, false for an attribute</param>
		/// <param name="config">the Saxon configuration</param>
		/// <param name="parentType">the type containing the wildcard; used to check notQName defined-siblings</param>
		/// <returns>a message explaining why the name is not matched, or null if it is matched</returns>
		public virtual string reasonForNonMatch(NodeName nn, bool isElement, Configuration
			 config, UserComplexType parentType)
		{
			// Unlike matches, this always obtains the fingerprint up front. It checks in the same
			// order as matches, so the first failing rule is the one reported.
			int fingerprint = nn.obtainFingerprint(config.getNamePool());
			if (disallowedQNames != null && disallowedQNames.contains(fingerprint))
			{
				return "The name is in the list of disallowed QNames for the wildcard. ";
			}
			if (disallowsDefinedNames)
			{
				if (isElement ? config.getElementDeclaration(fingerprint) != null : config.getAttributeDeclaration
					(fingerprint) != null)
				{
					return "There is a global " + (isElement ? "element" : "attribute") + " declaration for the name, and the wildcard specifies notQName='##defined'. ";
				}
			}
			if (parentType != null && disallowsDefinedSiblings)
			{
				IntHashSet siblings = new IntHashSet();
				try
				{
					parentType.gatherAllPermittedChildren(siblings, true);
				}
				catch (SchemaException e)
				{
					throw new java.lang.IllegalStateException(e);
				}
				if (siblings.contains(nn.getFingerprint()))
				{
					return "The wildcard disallows defined siblings, and the name is a permitted sibling. ";
				}
			}
			// Test for namespace constraints
			string uri = nn.getURI();
			if (allowedNamespaces != null)
			{
				return allowedNamespaces.contains(uri) ? null : "The name is not in one of the permitted namespaces for the wildcard. "
					;
			}
			else
			{
				if (disallowedNamespaces != null && disallowedNamespaces.contains(uri))
				{
					return "The name is in " + (disallowedNamespaces.size() == 1 ? "the disallowed namespace" : "one of the disallowed namespaces") + " for the wildcard. ";
				}
			}
			// Null means the name is accepted, matching the result of matches.
			return null;
		}

		/// <summary>Ask whether the wildcard disallows names matching "##defined"</summary>
		/// <returns>true if the wildcard disallows names matching "##defined"</returns>
		public virtual bool isDisallowDefinedNames()
		{
			return disallowsDefinedNames;
		}

		/// <summary>Ask whether the wildcard disallows names matching "##definedSibling"</summary>
		/// <returns>true if the wildcard disallows names matching "##definedSibling"</returns>
		public virtual bool isDisallowDefinedSiblings()
		{
			return disallowsDefinedSiblings;
		}

		/// <summary>Ask whether a particular QName is disallowed specifically by the wildcard, rather than by being in a disallowed namespace</summary>
		/// <param name="fingerprint">the fingerprint of the QName, relative to the name pool for the configuration</param>
		/// <returns>true if this QName is in the set of disallowed QNames for the wildcard</returns>
		public virtual bool isDisallowedQName(int fingerprint)
		{
			return disallowedQNames != null && disallowedQNames.contains(fingerprint);
		}

		/// <returns>message identifying the wildcard's namespace constraint and disallowed names
		/// 	</returns>
		public override string toString()
		{
			FastStringBuffer buf = new FastStringBuffer(64);
			// The disallowed set is tested first, so if both sets were ever set, the text would
			// show "not" while matching would use the allowed set.
			if (disallowedNamespaces != null)
			{
				buf.append("not{");
				appendNamespaces(disallowedNamespaces, buf);
				buf.append("}");
			}
			else
			{
				if (allowedNamespaces != null)
				{
					buf.append("anyOf{");
					appendNamespaces(allowedNamespaces, buf);
					buf.append("}");
				}
				else
				{
					buf.append("any");
				}
			}
			if (disallowsDefinedSiblings && disallowedQNames != null)
			{
				buf.append(" except defined siblings and other specific names");
			}
			else
			{
				if (disallowsDefinedSiblings)
				{
					buf.append(" except defined siblings");
				}
				else
				{
					if (disallowedQNames != null)
					{
						int n = disallowedQNames.size();
						if (n == 1)
						{
							buf.append(" except one specific name");
						}
						else
						{
							buf.append(" except " + n + " specific names");
						}
					}
				}
			}
			return buf.toString();
		}

		/// <summary>
		/// Compare two processContents values to see which is stronger.
		/// </summary>
		/// <param name="str1">the first processContents value</param>
		/// <param name="str2">the second processContents value</param>
		/// <returns>true if the first value is not stronger than the second
		/// </returns>
		public static bool isNotStronger(string str1, string str2)
		{
			string order = "skip lax strict";
			int s1 = order.IndexOf(str1, StringComparison.Ordinal);
			int s2 = order.IndexOf(str2, StringComparison.Ordinal);
			// This uses the same ranking as compareStrength. Equal values count as not stronger.
			return s1 <= s2;
		}

		/// <summary>Serialize this Wildcard as XML</summary>
		/// <param name="serializer">Object that holds the finished XML document</param>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			serializer.startElement("wildcard");
			serializer.emitAttribute("id", serializer.getId(this, true));
			serializer.emitAttribute("processContents", getProcessContents());
			if (allowedNamespaces == null)
			{
				if (disallowedNamespaces == null)
				{
					serializer.emitAttribute("constraint", "any");
				}
				else
				{
					serializer.emitAttribute("constraint", "not");
					// The namespaces are space-separated, and the empty URI is written as ##local.
					serializer.emitAttribute("namespaces", listOfNamespaces(disallowedNamespaces));
				}
			}
			else
			{
				serializer.emitAttribute("constraint", "enumeration");
				serializer.emitAttribute("namespaces", listOfNamespaces(allowedNamespaces));
			}
			FastStringBuffer buff = new FastStringBuffer(100);
			if (disallowsDefinedNames)
			{
				buff.append("##defined ");
			}
			if (disallowsDefinedSiblings)
			{
				buff.append("##definedSibling ");
			}
			if (disallowedQNames != null && !disallowedQNames.isEmpty())
			{
				NamePool pool = getConfiguration().getNamePool();
				for (IntIterator it = disallowedQNames.iterator(); it.hasNext(); )
				{
					int fingerprint = it.next();
					// Disallowed names are written in Clark notation ({uri}local) so they keep
					// their namespace without needing a prefix.
					string eqName = pool.getClarkName(fingerprint);
					buff.append(eqName);
					buff.append(' ');
				}
			}
			if (buff.length() > 0)
			{
				// Each token was appended with a trailing space, so one character is removed
				// before the value is emitted. The attribute is omitted entirely when no name
				// restriction applies.
				buff.setLength(buff.length() - 1);
				// drop trailing blank
				serializer.emitAttribute("notQName", buff.toString());
			}
			serializer.endElement();
		}
	}
}
