using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
namespace com.weldelia.ee.update
{
	using Configuration = net.sf.saxon.Configuration;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using SameNameTest = net.sf.saxon.pattern.SameNameTest;
	using PackageData = net.sf.saxon.expr.PackageData;
	using Expression = net.sf.saxon.expr.Expression;
	using PendingUpdateList = net.sf.saxon.expr.PendingUpdateList;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	using FingerprintedQName = net.sf.saxon.om.FingerprintedQName;
	using MutableDocumentInfo = net.sf.saxon.om.MutableDocumentInfo;
	using MutableNodeInfo = net.sf.saxon.om.MutableNodeInfo;
	using NameOfNode = net.sf.saxon.om.NameOfNode;
	using NamespaceBinding = net.sf.saxon.om.NamespaceBinding;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NodeName = net.sf.saxon.om.NodeName;
	using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
	using NamespaceIterator = net.sf.saxon.tree.util.NamespaceIterator;
	using Navigator = net.sf.saxon.tree.util.Navigator;
	using Err = net.sf.saxon.trans.Err;
	using XPathException = net.sf.saxon.trans.XPathException;
	using IntHashMap = net.sf.saxon.z.IntHashMap;

	/// <summary>
	/// A list of pending updates
	/// </summary>
	public class PendingUpdateListImpl
        : PendingUpdateList 
	{
		private Configuration config;

		/* Pending updates are stored primarily in an IntHashMap whose key is the value
		 * returned by the <code>getApplyPhase</code> method for each action, and whose
		 * value is the list of actions for that phase.
		 * Updates affecting attributes (renames, inserts, replacements and deletions of attributes)
		 * are held separately in attributeActions, keyed by the owning element.
		 */
		[Signature("Lnet/sf/saxon/z/IntHashMap<Ljava/util/List<Lcom/weldelia/ee/update/PendingUpdateAction;>;>;")]
		private IntHashMap lists = new IntHashMap(7);

		[Signature("Ljava/util/Set<Lnet/sf/saxon/om/MutableNodeInfo;>;")]
		private java.util.Set affectedTrees = new java.util.HashSet();    // each item is a root MutableNodeInfo

		[Signature("Ljava/util/Set<Lnet/sf/saxon/om/NodeInfo;>;")]
		private java.util.Set targetTrees = new java.util.HashSet();    // the root of each target but a put's

		// Track nodes that are to be renamed, replaced
		// Error if the same node is to be renamed or replaced twice
		[Signature("Ljava/util/Set<Lnet/sf/saxon/om/NodeInfo;>;")]
		private java.util.Set renamedNodes = new java.util.HashSet();

		[Signature("Ljava/util/Set<Lnet/sf/saxon/om/NodeInfo;>;")]
		private java.util.Set replacedNodes = new java.util.HashSet();

		[Signature("Ljava/util/Set<Lnet/sf/saxon/om/NodeInfo;>;")]
		private java.util.Set replacedValueNodes = new java.util.HashSet();

		// Track namespaces that are created, and check for clashes
		// Create a mapping from node to prefix-uri pairs to track namespaces
		[Signature("Ljava/util/Map<Lnet/sf/saxon/om/NodeInfo;Ljava/util/Map<Ljava/lang/String;Ljava/lang/String;>;>;")]
		private java.util.Map newNamespaceBindings = new java.util.HashMap();

		// Track URIs used in put operations, error if two puts use the same URI
		[Signature("Ljava/util/Set<Ljava/lang/String;>;")]
		private java.util.Set putURIs = new java.util.HashSet();

		// Track attribute updates
		[Signature("Ljava/util/Map<Lnet/sf/saxon/om/NodeInfo;Ljava/util/List<Lcom/weldelia/ee/update/PendingUpdateAction;>;>;")]
		private java.util.Map attributeActions = new java.util.HashMap();


		/// <summary>
		/// Store the packages involved in the pending updates
		/// </summary>
		[Signature("Ljava/util/Set<Lnet/sf/saxon/expr/PackageData;>;")]
		private java.util.Set packages = new java.util.HashSet();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{5, 232, 39, 108, 139, 
107, 107, 139, 203, 203, 139, 235, 73, 103})]
		public PendingUpdateListImpl(Configuration config)
		{ 
			this.config = config;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{17, 108, 103, 110, 179, 
107, 114, 99, 156, 108, 119, 104, 105, 101, 105, 
105, 100, 103, 131, 108, 101, 152, 109, 114, 99, 
156, 120, 112, 104, 109, 111, 100, 152, 105, 105, 
109, 110, 119, 126, 236, 61, 232, 70, 109, 114, 
99, 156, 120, 109, 109, 122, 104, 105, 108, 109, 
125, 104, 136, 106, 105, 100, 137, 98, 152, 106, 
152, 119})]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		public virtual void  add(PendingUpdateAction action)
		{
			Configuration config = this.config;
            config.getNamePool();
			// The phase list is created before the conflict checks. A rejected action can leave an
			// empty list behind, which apply treats the same as a missing one.
			int phase = action.getApplyPhase();
			if (lists.get(phase) == null)
			{
				lists.put(phase, new java.util.ArrayList(4));
			}

			// Perform conflict checking
			if (action is RenameAction)
			{
				// Set.add returns false on a duplicate, so a second rename of the same node raises
				// XUDY0015.
				bool notAlreadySeen = renamedNodes.add(action.getTargetNode());
				if (!notAlreadySeen)
				{
					throw conflict("rename", "XUDY0015", action.getTargetNode());
				}

				// Register new namespace bindings with pending updates
				NodeName newName = ((RenameAction)action).getNewName();
				NamespaceBinding ns = new NamespaceBinding(newName.getPrefix(), newName.getURI());

				NodeInfo owner = action.getTargetNode();
				int kind = owner.getNodeKind();
				// An attribute rename with a parent element is checked against that element's namespaces and is
				// queued in attributeActions rather than in the phase lists. All attribute changes
				// on one element are applied together in applyAttributeActions, which avoids
				// removing and reinserting attributes one at a time.
				if (kind == net.sf.saxon.type.Type.ATTRIBUTE)
				{
					NodeInfo attributesOwner = owner.getParent();
					if (attributesOwner != null)
					{
						addAttributeAction(attributesOwner, action);
					}
					else
					{
						((java.util.List)lists.get(phase)).add(action);
					}
					owner = attributesOwner;
				}
				else if (kind == net.sf.saxon.type.Type.PROCESSING_INSTRUCTION)
				{
					// A processing instruction name has no namespace, so the namespace check is
					// skipped.
					owner = null;
				}
				checkForNamespaceConflict(owner, kind, ns, action);

				// Everything checks out. Add the rename to the appropriate phase list
				// Only namebased updates, not rename attributes
				// These will be applied later in bulk for efficiency.
				// We could remove and reinsert the attributes with a new names
				// separately for each, but this causes quadratic behaviour.
				// Maintenance of attribute order or hash table is not an issue b/c
				// rename on an attribute does not affect order or hash tables
				// at the parents level
				if (kind != net.sf.saxon.type.Type.ATTRIBUTE)
				{
					((java.util.List)lists.get(phase)).add(action);
				}
			}
			else if (action is ReplaceNodeAction)
			{
				bool notAlreadySeen = replacedNodes.add(action.getTargetNode());
				if (!notAlreadySeen)
				{
					throw conflict("replace", "XUDY0016", action.getTargetNode());
				}

				((java.util.List)lists.get(phase)).add(action);

			}
			else if (action is ReplaceAttributeAction)
			{
				NodeInfo owner = action.getTargetNode();
				NodeInfo attributeBeingReplaced = ((ReplaceAttributeAction) action).getOldAttribute();
				// Conflicts for this attribute being replaced
				bool notAlreadySeen = replacedNodes.add(attributeBeingReplaced);
				if (!notAlreadySeen)
				{
					throw conflict("replace", "XUDY0016", attributeBeingReplaced);
				}

				// Since attribute updates are moved to a special list, add it to that list
				addAttributeAction(owner, action);

				// There may be replacement attributes being added that don't share the name of the attribute
				// being deleted. In that case we must check if they conflict with existing namespaces
				// on the parent.
				SameNameTest filter = new SameNameTest(attributeBeingReplaced);
				AttributeCollection newAtts = ((ReplaceAttributeAction) action).getNewAttributes();
				for (int i = 0; i < newAtts.getLength(); i++)
				{
					// A new attribute with the same name as the replaced one reuses that name's
					// namespace, so only names that differ are checked for a clash.
					if (!filter.matches(newAtts.getNodeName(i).getStructuredQName()))
					{
						NamespaceBinding ns = new NamespaceBinding(newAtts.getPrefix(i), newAtts.getURI(i));
						checkForNamespaceConflict(owner, net.sf.saxon.type.Type.ATTRIBUTE, ns, action);
					}
				}
			}
			else if (action is ReplaceValueAction)
			{
				bool notAlreadySeen = replacedValueNodes.add(action.getTargetNode());
				if (!notAlreadySeen)
				{
					throw conflict("replace the value of", "XUDY0017", action.getTargetNode());
				}
				else
				{
					((java.util.List)lists.get(phase)).add(action);
				}
			}
			else if (action is InsertAttributeAction)
			{
				// Since,attribute updates are moved to a special list add it to that list
				// Register attribute name with pending updates
				NodeName name = ((InsertAttributeAction) action).getAttributeName();
				NamespaceBinding ns = new NamespaceBinding(name.getPrefix(), name.getURI());

				NodeInfo owner = action.getTargetNode();
				addAttributeAction(owner, action);
				checkForNamespaceConflict(owner, net.sf.saxon.type.Type.ATTRIBUTE, ns, action);

			}
			else if (action is InsertAction)
			{
				((java.util.List)lists.get(phase)).add(action);
			}
			else if (action is DeleteAction)
			{
				NodeInfo node = action.getTargetNode();
				if (node.getNodeKind() == net.sf.saxon.type.Type.ATTRIBUTE)
				{
					NodeInfo attributesOwner = node.getParent();
					// A deleted attribute with no parent is not recorded in any list, so the
					// delete does nothing.
					if (attributesOwner != null)
					{
						addAttributeAction(attributesOwner, action);
					}
				}
				else
				{
					((java.util.List)lists.get(phase)).add(action);
				}
			}
			else if (action is PutAction)
			{
				((java.util.List)lists.get(phase)).add(action);
			}

			// Every action's package is recorded so that apply can clear that package's key
			// indexes on each changed document.
			packages.add(action.getOriginator().getPackageData());
			if (!(action is PutAction))
			{
				targetTrees.add(action.getTargetNode().getRoot());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{160, 123, 103, 103, 100, 
127, 33, 100, 159, 31, 159, 23, 105, 159, 30})]
		private XPathException conflict(string conflictingAction, string errorCode, NodeInfo node)
		{
			int nodeKind = node.getNodeKind();
			string nodeType = NodeKindTest.toString(nodeKind);
			if (nodeKind == net.sf.saxon.type.Type.ELEMENT)
			{
				// Element and attribute names are quoted differently in the message. Other node
				// kinds are reported by kind only.
				nodeType = new java.lang.StringBuilder().append(Err.wrap(node.getDisplayName(), 1)).append(" ").append(nodeType).toString();
			}
			else if (nodeKind == net.sf.saxon.type.Type.ATTRIBUTE)
			{
				nodeType = new java.lang.StringBuilder().append(Err.wrap(node.getDisplayName(), 2)).append(" ").append(nodeType).toString();
			}
			string message = "Update conflict: two attempts to " + conflictingAction + " the same " + nodeType + " node";
			// A line number of -1 means none is known, so no location is appended.
			if (node.getLineNumber() != -1)
			{
				message = new java.lang.StringBuilder().append(message).append(". Node at line ").append(node.getLineNumber()).append(" of ").append(node.getSystemId()).toString();
			}
			return new XPathException(message, errorCode);
		}

		/// <summary>
		/// Adds an attribute update to the map of PUL's, with NodeInfo(which represents
		/// the object of the update ) as key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="action"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{97, 113, 107, 104, 119})]
		private void  addAttributeAction(NodeInfo key, PendingUpdateAction action)
		{
			// computeIfAbsent creates the per-element list on first use. Actions keep the order in
			// which they were added.
			java.util.List list = (java.util.List)attributeActions.computeIfAbsent(key, new PendingUpdateListImpl.ActionListFactory());
			list.add(action);
			packages.add(action.getOriginator().getPackageData());
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{160, 72, 122, 103, 231, 
69, 103, 107, 108, 127, 10, 172, 108, 104, 115, 
136, 133, 115, 100, 103, 111, 140, 111, 100, 108, 
106, 140, 108, 104, 200})]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		private void  checkForNamespaceConflict(NodeInfo owner, int nodeKind, NamespaceBinding nsBinding, PendingUpdateAction action)
		{
			// A null owner comes from processing-instruction renames, which create no namespace
			// binding.
			if (owner == null)
			{
				// No need to check root nodes.
				return ;
			}
			// An unprefixed attribute name puts no namespace binding on its element, so only
			// element names and prefixed attribute names can clash.
			if (nodeKind == net.sf.saxon.type.Type.ELEMENT || nsBinding.getPrefix().Length != 0)
			{
				string prefix = nsBinding.getPrefix();
				string uri = nsBinding.getURI();

				// Check existing namespaces
				java.util.Iterator iter = NamespaceIterator.iterateNamespaces(owner);
				while (iter.hasNext()){
					NamespaceBinding existingBinding = (NamespaceBinding)iter.next();
					// An existing binding with an empty URI is not treated as a clash, so only a
					// prefix bound to a different non-empty URI raises XUDY0023.
					if (existingBinding.getPrefix().Equals(prefix) &&
							existingBinding.getURI().Length != 0 &&
							!existingBinding.getURI().Equals(uri))
					{
						XPathException e = new XPathException("An update action creates a namespace binding that conflicts " + "with an existing namespace binding on the same target element");
						e.setErrorCode("XUDY0023");
						e.setIsTypeError(false);
						e.setLocation(action.getOriginator().getLocation());
						throw e;
					}
				}

				// Check namespaces created by the action being registered
				java.util.Map nsMappings = (java.util.Map)newNamespaceBindings.get(owner);
				if (nsMappings == null)
				{
					java.util.HashMap map = new java.util.HashMap();
					newNamespaceBindings.put(owner, map);
					map.put(prefix, uri);
				}
				else
				{
					string oldURIBinding = (string)nsMappings.get(prefix);
					if (oldURIBinding == null)
					{
						nsMappings.put(prefix, uri);
					}
					else if (!oldURIBinding.Equals(uri))
					{
						XPathException e = new XPathException("Two updates create conflicting namespace bindings on the same target node");
						e.setErrorCode("XUDY0024");
						e.setIsTypeError(false);
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// Check attribute updates for a specified node
		/// An update list on a node can have atmost one delete action so there
		/// can only be atmost two actions that can cause a name conflict, an insert/replace attribute
		/// for an attribute name and a rename action to the same name
		/// </summary>
		/// <param name="node"></param>
		/// <param name="actions"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{160, 233, 166, 136, 106, 
181, 127, 0, 105, 110, 111, 112, 101, 146, 113, 
110, 111, 112, 101, 178, 110, 111, 112, 114, 113, 
110, 105, 111, 112, 101, 146, 110, 110, 107, 111, 
112, 242, 60, 232, 70, 107, 110, 111, 112, 146, 
133, 127, 5, 116, 101, 112, 127, 3, 118, 159, 
5, 133})]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[Signature("(Lnet/sf/saxon/om/MutableNodeInfo;Ljava/util/List<Lcom/weldelia/ee/update/PendingUpdateAction;>;)V")]
		private void checkAttributeActions(MutableNodeInfo node, java.util.List actions)
		{
			java.util.HashMap names = new java.util.HashMap();
			AxisIterator iter = node.iterateAxis(net.sf.saxon.om.AxisInfo.ATTRIBUTE);
			NodeInfo att;
			while ((att = iter.next()) != null)
			{
				names.put(NameOfNode.makeName(att), java.lang.Integer.valueOf(1));
			}
			// Each existing attribute starts with a count of 1. A delete, or the old side of a
			// rename or replace, decrements the count, never below 0. A new name from a rename,
			// replace or insert increments it. A count above 1 means a duplicate after the update.
			// For example, existing "a" plus an insert of "a" gives 2, which is rejected, while
			// deleting "a" and then inserting "a" gives 1, which is allowed.
			foreach (PendingUpdateAction action in actions)
			{
				int current;
				if (action is DeleteAction)
				{
					NodeName attName = NameOfNode.makeName(action.getTargetNode());
					java.lang.Integer currentCount = (java.lang.Integer)names.get(attName);
					current = (currentCount != null ? currentCount.intValue() : 0);
					if (current > 0)
					{
						names.put(attName, java.lang.Integer.valueOf(current - 1));
					}
				}
				else if (action is RenameAction)
				{
					NodeName oldAttName = NameOfNode.makeName(action.getTargetNode());
					java.lang.Integer currentOldCount = (java.lang.Integer)names.get(oldAttName);
					int oldCount = (currentOldCount != null ? currentOldCount.intValue() : 0);
					if (oldCount > 0)
					{
						names.put(oldAttName, java.lang.Integer.valueOf(oldCount - 1));
					}

					NodeName newAttName = ((RenameAction)action).getNewName();
					java.lang.Integer currentNewCount = (java.lang.Integer)names.get(newAttName);
					current = (currentNewCount != null ? currentNewCount.intValue() : 0);
					names.put(newAttName, java.lang.Integer.valueOf(current + 1));
				}
				else if (action is ReplaceAttributeAction)
				{
					NodeInfo deleted = ((ReplaceAttributeAction)action).getOldAttribute();
					NodeName deletedName = NameOfNode.makeName(deleted);
					java.lang.Integer currentDeletedCount = (java.lang.Integer)names.get(deletedName);
					int deletedCount = (currentDeletedCount != null ? currentDeletedCount.intValue() : 0);
					if (deletedCount > 0)
					{
						names.put(deletedName, java.lang.Integer.valueOf(deletedCount - 1));
					}

					AttributeCollection added = ((ReplaceAttributeAction) action).getNewAttributes();
					for (int i = 0; i < added.getLength(); i++)
					{
						NodeName inserted = added.getNodeName(i);
						java.lang.Integer currentInsertedCount = (java.lang.Integer)names.get(inserted);
						current = (currentInsertedCount != null ? currentInsertedCount.intValue() : 0);
						names.put(inserted, java.lang.Integer.valueOf(current + 1));
					}
				}
				else if (action is InsertAttributeAction)
				{
					NodeName inserted = ((InsertAttributeAction) action).getAttributeName();
					java.lang.Integer currentCount = (java.lang.Integer)names.get(inserted);
					current = (currentCount != null ? currentCount.intValue() : 0);
					names.put(inserted, java.lang.Integer.valueOf(current + 1));
				}
			}
			foreach (NodeName name in names.keySet())
			{
				int count = ((java.lang.Integer)names.get(name)).intValue();
				// Only the first duplicate found is reported. The order follows HashMap iteration
				// and is not fixed.
				if (count > 1)
				{
					string attributeCount = (count == 2 ? "two" : count.ToString());
					throw new XPathException("After applying all updates, the element at " + Navigator.getPath(node) + " would have " + attributeCount + " attributes named " + name.getStructuredQName().getEQName(), "XUDY0021");
				}
			}
		}

		/// <summary>
		/// Check if PUL is consistent
		/// </summary>
		/// <exception cref="net.sf.saxon.trans.XPathException">if consistency checks fails</exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{160, 150, 127, 6, 108, 114, 119, 98})]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		private void finalCheck()
		{
			// check attribute updates
			foreach (java.util.Map.Entry entry in attributeActions.entrySet())
			{
				MutableNodeInfo key = (MutableNodeInfo)entry.getKey();
				checkAttributeActions(key, (java.util.List)entry.getValue());
				// The root is recorded at check time so the tree is counted as affected even if
				// the element is later deleted.
				affectedTrees.add((MutableNodeInfo)(key).getRoot());
			}
		}


		/// <summary>
		/// Apply the attribute deletes, renames, insertions and replacements in a proper order.
		/// Note: all attribute actions on the same element are applied at once.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="actions"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{161, 51, 123, 104, 144, 130, 
123, 104, 108, 139, 130, 98, 127, 3, 108, 110, 
98, 159, 4, 99, 127, 5, 118, 127, 2, 226, 60, 
235, 71, 99, 134, 122, 132, 159, 7, 133, 99, 127, 
5, 125, 162, 127, 3, 108, 110, 110, 101, 105, 105, 
230, 61, 59, 232, 72, 165, 127, 3, 105, 105, 99, 
103, 103, 239, 61, 251, 70, 101, 136})]
		[Signature("(Lnet/sf/saxon/om/MutableNodeInfo;Ljava/util/List<Lcom/weldelia/ee/update/PendingUpdateAction;>;)V")]
		private void applyAttributeActions(MutableNodeInfo node, java.util.List actions)
		{
			
			// (Assuming node hasn't been deleted already) apply the delete actions

			foreach (PendingUpdateAction action in actions)
			{
				// Deletes run first so that names they free are available to the renames, replaces
				// and inserts that follow.
				if (action is DeleteAction)
				{
					((MutableNodeInfo)action.getTargetNode()).delete();
				}
			}

			foreach (PendingUpdateAction action in actions)
			{
				if (action is ReplaceAttributeAction)
				{
					NodeInfo delete = ((ReplaceAttributeAction) action).getOldAttribute();
					((MutableNodeInfo)delete).delete();
				}
			}
			// Do the rename operations, but if the new name is already in use, rename to a name
			// "<original_name><l>" where <l> is the first positive integer starting with 1 that
			// produces a name that is not already in use by an attribute.
			// Reverse the renames later.
			java.util.HashMap unique = null;

			foreach (PendingUpdateAction action in actions)
			{

				if (action is RenameAction)
				{
					NodeName newName = ((RenameAction)action).getNewName();
					// A rename may target a name still held by another attribute that a later
					// rename in this list will move away. Such a rename first goes to a temporary
					// free name, and the second pass below completes it.
					if (node.getAttributeValue(newName.getURI(), newName.getLocalPart()) != null)
					{
						// The loop tries localPart+1, localPart+2 and so on until the
						// URI/local-name pair is unused. For example, if "a" and "a1" are taken,
						// the attribute is first renamed to "a2". The loop has no upper bound and
						// ends only when a free name is found.
						for (int count = 1; ; count++)
						{
							string s = newName.getLocalPart() + count;
							if (node.getAttributeValue(newName.getURI(), s) == null)
							{
								FingerprintedQName temporaryName = new FingerprintedQName(newName.getPrefix(), newName.getURI(), s);
								// Remember the intended name so that the rename can be completed later
								if (unique == null)
								{
									unique = new java.util.HashMap();
								}
								// The key is the attribute being renamed and the value is its
								// final name, which is applied after all first-pass renames have
								// run.
								unique.put((MutableNodeInfo)action.getTargetNode(), newName);
								newName = temporaryName;
								break;
							}
						}
					}
					((MutableNodeInfo)action.getTargetNode()).rename(newName);
				}
			}

			// By now every first-pass rename has run, so the final names are expected to be free.
			// finalCheck guarantees no final duplicates.
			if (unique != null)
			{
				foreach (java.util.Map.Entry entry in unique.entrySet())
				{
					((MutableNodeInfo)entry.getKey()).rename((NodeName)entry.getValue());
				}
			}
			// Finally, do the replaces and then the inserts
			foreach (PendingUpdateAction action in actions)
			{
				if (action is ReplaceAttributeAction)
				{
					AttributeCollection added = ((ReplaceAttributeAction) action).getNewAttributes();
					for (int i = 0; i < added.getLength(); i++)
					{
						// Replacement attributes are added only after every delete, the old
						// attribute of each replace, and every rename have run, so a new attribute
						// may reuse a name that one of those steps freed.
						node.addAttribute(added.getNodeName(i), added.getTypeAnnotation(i), added.getValue(i), 0);
					}
				}
			}
			
			foreach (PendingUpdateAction action in actions)
			{
				if (action is InsertAttributeAction)
				{
					InsertAttributeAction insert = (InsertAttributeAction)action;
					// Inserts run after replaces, in list order. finalCheck has already rejected
					// any set of actions that would leave two attributes with the same name, so
					// these adds cannot collide.
					node.addAttribute(insert.getAttributeName(), insert.getNewTypeCode(), insert.getNewStringValue(), 0);
				}
			}

			// this element has been modified by this pending update, so remove any type annotation
			node.removeTypeAnnotation();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(148)]
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
		private static java.util.List newActionList(NodeInfo node)
		{
			// A small list is created because an element usually receives only a few attribute
			// actions.
			return new java.util.ArrayList(2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{111, 110, 159, 11, 107, 
103, 108, 135, 104, 103, 105})]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		public virtual void  addPutAction(NodeInfo node, string uri, Expression originator)
		{
			// Check for two puts to the same URI
			bool notAlreadySeen = putURIs.add(uri);
			if (!notAlreadySeen)
			{
				XPathException e = new XPathException("Cannot put() two documents to the same URI (" + uri + ")");
				e.setErrorCode("XUDY0031");
				e.setIsTypeError(false);
				e.setLocation(originator.getLocation());
				throw e;
			}
			PutAction putAction = new PutAction(node, uri);
			putAction.setOriginator(originator);
			this.add(putAction);
		}

		/// <summary>
		/// Apply the pending updates
		/// </summary>
		/// <param name="context">the dynamic evaluation context</param>
		/// <param name="validationMode">Validation mode that has been selected
		/// for the application of all the updates in the PUL.
		/// Values are same as those for other validate operations.</param>
		/// <exception cref="net.sf.saxon.trans.XPathException">if dynamic errors are detected</exception>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[]{160, 165, 134, 102, 114, 
99, 123, 109, 226, 59, 230, 74, 127, 10, 110, 105, 
116, 152, 162, 115, 100, 127, 1, 110, 194, 127, 8, 
105, 127, 5, 115, 98, 140, 165, 104, 127, 5, 106, 
103, 130})]
		public virtual void  apply(XPathContext context, int validationMode)
		{
			// Do the final consistency check. Don't change anything if we find errors.
			finalCheck();

			// Execute each phase on the given order
			for (int i = 0; i < 6; i++)
			{
				java.util.Collection actions = (java.util.Collection)lists.get(i);
				if (actions != null)
				{
					foreach (PendingUpdateAction action in actions)
					{
						action.apply(context, affectedTrees);
					}
				}
			}

			// Apply attribute updates
			foreach (java.util.Map.Entry entry in attributeActions.entrySet())
			{
				MutableNodeInfo node = (MutableNodeInfo)entry.getKey();
				// An element deleted in an earlier phase has its attribute updates dropped.
				if (!node.isDeleted())
				{
					applyAttributeActions(node, (java.util.List)entry.getValue());
					affectedTrees.add((MutableNodeInfo)(node).getRoot());
				}
			}

			// Execute the put actions last
			java.util.Collection putActions = (java.util.Collection)lists.get(6);
			if (putActions != null)
			{
				foreach (PendingUpdateAction action in putActions)
				{
					action.apply(context, affectedTrees);
				}
			}

			// there may be edited trees whose keys need to be reBuilt
			foreach (MutableNodeInfo tree in affectedTrees)
			{
				if (tree is MutableDocumentInfo)
				{
                    foreach (PackageData pack in packages) {
    					pack.getKeyManager().clearDocumentIndexes(tree.getTreeInfo());
                    }

					((MutableDocumentInfo)tree).resetIndexes();

				}
			}
			// Only STRICT and LAX trigger revalidation, and every affected tree is then
			// revalidated in place.
			if (validationMode == net.sf.saxon.lib.Validation.STRICT ||
				validationMode == net.sf.saxon.lib.Validation.LAX)
			{
				foreach (MutableNodeInfo tree in affectedTrees)
				{
					com.weldelia.ee.validate.InSituValidator validator = new com.weldelia.ee.validate.InSituValidator(tree, validationMode);
					validator.validate();
				}
			}
		}

		/// <summary>
		/// Get the root nodes of the trees affected by the pending updates
		/// </summary>
		/// <returns>
		/// the root nodes of the trees affected by the pending updates
		/// </returns>
		[Signature("()Ljava/util/Set<Lnet/sf/saxon/om/MutableNodeInfo;>;")]
		public virtual java.util.Set getAffectedTrees()
		{
			return this.affectedTrees;
		}

		/// <summary>
		/// Get the root nodes of the trees that the pending updates, other than puts, target; known
		/// before the updates are applied
		/// </summary>
		[Signature("()Ljava/util/Set<Lnet/sf/saxon/om/NodeInfo;>;")]
		public virtual java.util.Set getTargetTrees()
		{
			return this.targetTrees;
		}

		private sealed class ActionListFactory : java.util.function.Function
		{
			internal ActionListFactory()
			{
			}

			public object apply(object node)
			{
				return PendingUpdateListImpl.newActionList((NodeInfo)node);
			}

			public java.util.function.Function compose(java.util.function.Function before)
			{
				return java.util.function.Function.__DefaultMethods.compose(this, before);
			}

			public java.util.function.Function andThen(java.util.function.Function after)
			{
				return java.util.function.Function.__DefaultMethods.andThen(this, after);
			}
		}
	}
}
