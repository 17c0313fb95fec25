using System;
namespace com.weldelia.update
{
	using Configuration = net.sf.saxon.Configuration;
	using PendingUpdateList = net.sf.saxon.expr.PendingUpdateList;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Validation = net.sf.saxon.lib.Validation;
	using Axis = net.sf.saxon.om.Axis;
	using DocumentInfo = net.sf.saxon.om.DocumentInfo;
	using FingerprintedQName = net.sf.saxon.om.FingerprintedQName;
	using MutableDocumentInfo = net.sf.saxon.om.MutableDocumentInfo;
	using MutableNodeInfo = net.sf.saxon.om.MutableNodeInfo;
	using NamePool = net.sf.saxon.om.NamePool;
	using NamespaceBinding = net.sf.saxon.om.NamespaceBinding;
	using NameOfNode = net.sf.saxon.om.NameOfNode;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NodeName = net.sf.saxon.om.NodeName;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
	using NamespaceIterator = net.sf.saxon.tree.util.NamespaceIterator;
	using Navigator = net.sf.saxon.tree.util.Navigator;
	using Err = net.sf.saxon.trans.Err;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Type = net.sf.saxon.type.Type;
	using InSituValidator = com.weldelia.validate.InSituValidator;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// This class represents a collection of pending update actions
	/// </summary>

	public class PendingUpdateListImpl : PendingUpdateList
	{

		private Configuration config;
		private IList<object>[] lists = new IList<object>[7];
		private IDictionary<NodeInfo, IList<PendingUpdateAction>> attributeActions = new Dictionary<NodeInfo, IList<PendingUpdateAction>>();
		private ISet<MutableNodeInfo> affectedTrees = new HashSet<MutableNodeInfo>();

		// A map from nodes whose namespace bindings are changed to the bindings to be applied.
		private IDictionary<NodeInfo, IDictionary<string, string>> newNamespaceBindings = new Dictionary<NodeInfo, IDictionary<string, string>>();

		// Set of nodes whose name is to be changed
		private ISet<NodeInfo> renamedNodes = new HashSet<NodeInfo>();

		// Set of nodes that are to be replaced wholesale
		private ISet<NodeInfo> replacedNodes = new HashSet<NodeInfo>();

		// Set of nodes whose value is to be replaced
		private ISet<NodeInfo> replacedValueNodes = new HashSet<NodeInfo>();

		// Set of all URIs referenced in a put operation
		private ISet<string> putURIs = new HashSet<string>();

		/// <summary>
		/// Create a pending update list </summary>
		/// <param name="config"> the Saxon configuration </param>

		public PendingUpdateListImpl(Configuration config)
		{
			this.config = config;
		}

        /// <summary>
        /// Add an update action to the list</summary>
        /// <exception cref="XPathException">when a conflict is detected</exception>
		/// 

		public virtual void add(PendingUpdateAction action)
		{
			NamePool pool = config.NamePool;
			int applyPhase = action.ApplyPhase;
			// Phase lists are created on first use. They stay null for phases that have no
			// actions, and apply() skips null lists.
			if (lists[applyPhase] == null)
			{
				lists[applyPhase] = new List<object>(4);
			}
			// Each node may be renamed only once, which is checked by renamedNodes, replaced only
			// once (replacedNodes) and have its value replaced only once (replacedValueNodes). A
			// duplicate raises the matching XUDY error code straight away, before the action is
			// queued.
			if (action is RenameAction)
			{
				bool added = renamedNodes.Add(action.TargetNode);
				if (!added)
				{
					throw conflict("rename", "XUDY0015", action.TargetNode);
				}
				NamespaceBinding newNamespaceBinding = new NamespaceBinding((((RenameAction)action).NewName).Prefix, (((RenameAction)action).NewName).URI);
				NodeInfo parent = action.TargetNode;
				int kind = parent.NodeKind;
				// Renaming an attribute that has a parent element is an attribute action on it, so the
				// namespace check runs against the element. Such renames are not put in a phase
				// list, because applyAttributeActions performs them.
				if (kind == Type.ATTRIBUTE)
				{
					NodeInfo element = parent.Parent;
					if (element != null)
					{
						addAttributeAction(element, action);
					}
					else
					{
						lists[applyPhase].Add(action);
					}
					parent = element;
				}
				else if (kind == Type.PROCESSING_INSTRUCTION)
				{
					// A processing instruction name has no namespace, so passing null skips the
					// namespace check.
					parent = null;
				}
				checkForNamespaceConflict(parent, kind, newNamespaceBinding, action);

				if (kind != Type.ATTRIBUTE)
				{
					lists[applyPhase].Add(action);
				}
			}
			else if (action is ReplaceNodeAction)
			{
				bool added = replacedNodes.Add(action.TargetNode);
				if (!added)
				{
					throw conflict("replace", "XUDY0016", action.TargetNode);
				}
				lists[applyPhase].Add(action);
			}
			else if (action is ReplaceAttributeAction)
			{
				NodeInfo target = action.TargetNode;
				NodeInfo oldAtt = ((ReplaceAttributeAction)action).OldAttribute;
				// The old attribute is recorded in replacedNodes, so replacing it twice, or
				// replacing it as a node, is reported as a conflict.
				bool added = replacedNodes.Add(oldAtt);
				if (!added)
				{
					throw conflict("replace", "XUDY0016", oldAtt);
				}
				addAttributeAction(target, action);
				int oldAttCode = oldAtt.NameCode & NamePool.FP_MASK;
				net.sf.saxon.om.AttributeCollection atts = ((ReplaceAttributeAction)action).NewAttributes;
				for (int i = 0; i < atts.Length; i++)
				{
					int name = atts.getNameCode(i);
					int fp = name & NamePool.FP_MASK;
					// A replacement attribute that keeps the old attribute's name adds no new
					// namespace binding, so it is not checked.
					if (fp != oldAttCode)
					{
						NamespaceBinding newNamespaceBinding = pool.getNamespaceBinding(name);
						checkForNamespaceConflict(target, Type.ATTRIBUTE, newNamespaceBinding, action);
					}
				}

			}
			else if (action is ReplaceValueAction)
			{
				bool added = replacedValueNodes.Add(action.TargetNode);
				if (!added)
				{
					throw conflict("replace the value of", "XUDY0017", action.TargetNode);
				}
				lists[applyPhase].Add(action);
			}
			else if (action is InsertAttributeAction)
			{
				NodeName sqName = ((InsertAttributeAction)action).AttributeName;
				NamespaceBinding newNamespaceBinding = new NamespaceBinding((sqName).Prefix, (sqName).URI);
				NodeInfo target = action.TargetNode;
				addAttributeAction(target, action);
				checkForNamespaceConflict(target, Type.ATTRIBUTE, newNamespaceBinding, action);
			}
			else if (action is InsertAction)
			{
				lists[applyPhase].Add(action);
			}
			else if (action is DeleteAction)
			{
				NodeInfo target = action.TargetNode;
				if (target.NodeKind == Type.ATTRIBUTE)
				{
					NodeInfo element = target.Parent;
					// An attribute with no parent element gets no action recorded, so deleting it
					// does nothing.
					if (element != null)
					{
						addAttributeAction(element, action);
					}
				}
				else
				{
					lists[applyPhase].Add(action);
				}
			}
			else if (action is PutAction)
			{
				lists[applyPhase].Add(action);
			}
		}

		private XPathException conflict(string action, string err, NodeInfo node)
		{
			int kind = node.NodeKind;
			string typeName = NodeKindTest.ToString(kind);
			if (kind == Type.ELEMENT)
			{
				typeName = Err.wrap(node.DisplayName, Err.ELEMENT) + " " + typeName;
			}
			else if (kind == Type.ATTRIBUTE)
			{
				typeName = Err.wrap(node.DisplayName, Err.ATTRIBUTE) + " " + typeName;
			}

			string msg = "Update conflict: two attempts to " + action + " the same " + typeName + " node";
			// A line number of -1 means no location is known, so that part of the message is left
			// out.
			if (node.LineNumber != -1)
			{
				msg += ". Node at line " + node.LineNumber + " of " + node.SystemId;
			}
			return new XPathException(msg, err);
		}

		/// <summary>
		/// Add a compound update action to the list that the target node is an element and the action is either
		/// a rename action, an insert attribute action, a replace attribute action, or a delete action on an attribute
		/// </summary>
		/// <param name="element">the target element</param>
		/// <param name="action">the update action requested on one of its attributes</param>

		private void addAttributeAction(NodeInfo element, PendingUpdateAction action)
		{
			IList<PendingUpdateAction> attList;
			if (!attributeActions.TryGetValue(element, out attList) || attList == null)
			{
				attList = new List<PendingUpdateAction>(2);
                attributeActions[element] = attList;
			}
            attList.Add(action);
		}

		/// <summary>
		/// Check that a namespace that is being added to a node does not conflict with an existing namespace binding
		/// </summary>
		/// <param name="element">the node to receive the additional namespace binding</param>
        /// <param name="nodeKind">The kind of node to which the namespace binding is to be added: elements and attributes are valid; other nodes are ignored</param>
		/// <param name="newBinding">the additional namespace binding</param>
		/// <param name="action">the update action that will add the new namespace binding</param>
		/// <exception cref="XPathException">if the new namespace binding conflicts with another action that adds another binding for the same prefix to the same node</exception>

		private void checkForNamespaceConflict(NodeInfo element, int nodeKind, NamespaceBinding newBinding, PendingUpdateAction action)
		{
            // A binding is checked for an element, and for an attribute only when it has a prefix.
            // An unprefixed attribute name is in no namespace and binds no default namespace. A
            // null element, as passed for a processing instruction, is never checked.
            if (element != null && (nodeKind == Type.ELEMENT || newBinding.Prefix.Length != 0))
            {
                string prefix = newBinding.Prefix;
				string uri = newBinding.URI;
				IEnumerator iter = NamespaceIterator.iterateNamespaces(element);
				while (iter.MoveNext())
				{
					NamespaceBinding existing = (NamespaceBinding)iter.Current;
					// An existing binding for the same prefix conflicts only when its URI is
					// non-empty and differs. An empty URI, which means an undeclaration, never
					// conflicts.
					if (existing.Prefix.Equals(prefix) && existing.URI.Length != 0 && !existing.URI.Equals(uri))
					{
						XPathException err = new XPathException("An update action creates a namespace binding that conflicts with an existing namespace binding on the same target element");
						err.ErrorCode = "XUDY0023";
						err.IsTypeError = false;
						err.Locator = action.Originator;
                        throw err;
					}
				}
				IDictionary<string, string> existingBindings;
				// Every binding added by this list is remembered per node, so that two actions
				// binding one prefix to different URIs on the same node raise XUDY0024 even when
				// the node has no existing binding for that prefix.
				if (!newNamespaceBindings.TryGetValue(element, out existingBindings) || existingBindings == null)
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					newNamespaceBindings[element] = dic;
					dic[prefix] = uri;
				}
				else
				{
					string existing;
					if (!existingBindings.TryGetValue(prefix, out existing) || existing == null)
					{
						existingBindings[prefix] = uri;
					}
					else
					{
						if (!existing.Equals(uri))
						{
							XPathException err = new XPathException("Two updates create conflicting namespace bindings on the same target node");
							err.ErrorCode = "XUDY0024";
							err.IsTypeError = false;
                            throw err;
						}
					}
				}
			}
		}

		/// <summary>
		/// Check the attribute updates associated with each element to ensure that they make sense
		/// </summary>
		/// <param name="element">the target element</param>
		/// <param name="actions">the list of pending update actions, of which the target node is an attribute
		/// (the parent of the target node of each of the actions in the list will be the same element)</param>
		/// <exception cref="XPathException">if the updates conflict</exception>

		private void checkAttributeActions(MutableNodeInfo element, IList<PendingUpdateAction> actions)
		{
			// This counts how many attributes of each name the element would have once every
			// action is applied. It starts at 1 for each existing attribute, subtracts 1 for each
			// delete, rename source and replaced attribute, and adds 1 for each rename target,
			// replacement and insert. Any final count above 1 is a duplicate. For example,
			// existing @x plus an insert of @x gives 2, which raises XUDY0021. Counts never fall
			// below 0.
			IDictionary<NodeName, int?> finalAttributes = new Dictionary<NodeName, int?>();
			AxisIterator update = element.iterateAxis(Axis.ATTRIBUTE);
			while (true)
			{
				NodeInfo att = update.next();
				if (att == null)
				{
					break;
				}
				finalAttributes[new NameOfNode(att)] = Convert.ToInt32(1);
			}
			foreach (PendingUpdateAction action in actions)
			{
				if (action is DeleteAction)
				{
					NameOfNode fpEntry = new NameOfNode(action.TargetNode);
					int? n = finalAttributes.ContainsKey(fpEntry) ? finalAttributes[fpEntry] : null;
					int count = (n == null ? 0 : (int)n);
					if (count > 0)
					{
						finalAttributes[fpEntry] = Convert.ToInt32(count - 1);
					}
				}
				else if (action is RenameAction)
				{
					NameOfNode fpEntry = new NameOfNode(action.TargetNode);
					int? n = finalAttributes.ContainsKey(fpEntry) ? finalAttributes[fpEntry] : null;
					int count = (n == null ? 0 : (int)n);
					// this should always be >0
					if (count > 0)
					{
						finalAttributes[fpEntry] = Convert.ToInt32(count - 1);
					}
					NodeName newName = ((RenameAction)action).NewName;
					n = finalAttributes.ContainsKey(newName) ? finalAttributes[newName] : null;
					count = (n == null ? 0 : (int)n);
					finalAttributes[newName] = Convert.ToInt32(count + 1);
				}
				else if (action is ReplaceAttributeAction)
				{
					NodeInfo old = ((ReplaceAttributeAction)action).OldAttribute;
					NameOfNode fpOld = new NameOfNode(old);

					int? n = finalAttributes.ContainsKey(fpOld) ? finalAttributes[fpOld] : null;
					int count = (n == null ? 0 : (int)n);
					if (count > 0)
					{
						finalAttributes[fpOld] = Convert.ToInt32(count - 1);
					}

					net.sf.saxon.om.AttributeCollection @new = ((ReplaceAttributeAction)action).NewAttributes;
					for (int j = 0; j < @new.Length; j++)
					{
						NodeName name = @new.getNodeName(j);
						n = finalAttributes.ContainsKey(name) ? finalAttributes[name] : null;
						count = (n == null ? 0 : (int)n);
						finalAttributes[name] = Convert.ToInt32(count + 1);
					}
				}
				else if (action is InsertAttributeAction)
				{
					NodeName name = ((InsertAttributeAction)action).AttributeName;
					int? n = finalAttributes.ContainsKey(name) ? finalAttributes[name] : null;
					int count = (n == null ? 0 : (int)n);
					finalAttributes[name] = Convert.ToInt32(count + 1);
				}
			}
			foreach (NodeName name in finalAttributes.Keys)
			{
				int count = finalAttributes[name].Value;
				if (count > 1)
				{
					// Two is spelled out, and larger counts are shown as digits.
					throw new XPathException("After applying all updates, the element at " + Navigator.getPath(element) + " would have " + (count == 2 ? "two" : "" + count) + " attributes named " + name.StructuredQName.ClarkName, "XUDY0021");
				}
			}
		}

		/// <summary>
		/// Check the attribute actions on each element for conflicts, and record the trees containing those elements
		/// as affected by the update.
		/// </summary>

		private void finalCheck()
		{
			// Attribute conflicts are checked for every element before any change is made. A
			// conflict therefore leaves all documents unchanged.
			foreach (KeyValuePair<NodeInfo, IList<PendingUpdateAction>> entry in attributeActions)
			{
				MutableNodeInfo mm = (MutableNodeInfo)entry.Key;
				checkAttributeActions(mm, entry.Value);
				affectedTrees.Add((MutableNodeInfo)mm.Root);
			}
		}


		/// <summary>
		/// Apply all the pending update actions in the pending update list.
		/// The pending update actions are actually applied in a sequence of phases.
		/// </summary>
		/// <param name="context">the XPath dynamic context for the transformation. This is used to get at the Configuration,
		/// the controller, and the error reporter.</param>
		/// <param name="validationMode"> the action to take if the copied nodes are invalid. The options are
		/// <see cref="Validation#STRIP"/>, <see cref="Validation#PRESERVE"/>, <see cref="Validation#STRICT"/>, or <see cref="Validation#LAX"/> </param>
		/// @throws XPathException
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual void apply(XPathContext context, int validationMode)
		{
			finalCheck();
			// Phases 0 to 5 run first, then all attribute actions, then phase 6. Attribute actions
			// therefore see the tree after node-level inserts, replaces and deletes, and phase 6
			// sees the final attributes.
			for (int i = 0; i < 6; i++)
			{
                IList<object> ll = lists[i];
				if (ll != null)
				{
					foreach (object a in ll)
					{
						((PendingUpdateAction)a).apply(context, affectedTrees);
					}
				}
			}
			foreach (KeyValuePair<NodeInfo, IList<PendingUpdateAction>> entry in attributeActions)
			{
				MutableNodeInfo mm = (MutableNodeInfo)entry.Key;
				// An element removed by an earlier phase is skipped, so its attribute actions are
				// dropped and its tree is not added here.
				if (!mm.Deleted)
				{
					applyAttributeActions(mm, entry.Value);
					affectedTrees.Add((MutableNodeInfo)mm.Root);
				}
			}
            IList<object> actions = lists[6];
            if (actions != null)
            {
                foreach (object a in actions)
                {
                    ((PendingUpdateAction)a).apply(context, affectedTrees);
                }
            }
            // Key indexes built before the update would be out of date, so they are cleared for
            // every changed document.
            foreach (MutableNodeInfo mm in affectedTrees)
			{
				if (mm is MutableDocumentInfo)
				{
					context.Controller.KeyManager.clearDocumentIndexes((DocumentInfo)mm);
					((MutableDocumentInfo)mm).resetIndexes();
				}
			}
			// Revalidation runs only in STRICT or LAX mode. It covers every affected tree,
			// including trees that only had nodes deleted.
			if (validationMode == Validation.STRICT || validationMode == Validation.LAX)
			{
				foreach (MutableNodeInfo mm in affectedTrees)
				{
					InSituValidator validator = new InSituValidator(mm, validationMode);
					validator.validate();
				}
			}
		}

		/// <summary>
		/// Process the attribute actions on a given element, to determine the final content of the element.
		/// </summary>
		/// <param name="element">the element node whose attributes are to be updated</param>
		/// <param name="actions">the list of pending updates for the attributes of this element</param>
		/// @throws XPathException

		private void applyAttributeActions(MutableNodeInfo element, IList<PendingUpdateAction> actions)
		{
			// apply the deletes first, so they don't delete an attribute that was added or renamed
			foreach (PendingUpdateAction act in actions)
			{
				if (act is DeleteAction)
				{
					((MutableNodeInfo)act.TargetNode).delete();
				}
			}
			// then remove the attributes that are being replaced
			foreach (PendingUpdateAction act in actions)
			{
				if (act is ReplaceAttributeAction)
				{
					NodeInfo oldAtt = ((ReplaceAttributeAction)act).OldAttribute;
					((MutableNodeInfo)oldAtt).delete();
				}
			}
			// Check for clashing renames - where new name is the same as the name of an attribute that's not deleted
			// we only check for matches against old names that aren't being deleted.
			Dictionary<MutableNodeInfo, NodeName> renamed = null;
			foreach (PendingUpdateAction act in actions)
			{
				if (act is RenameAction)
				{
					NodeName name = ((RenameAction)act).NewName;
					// When the new name is still held by an attribute that a later rename in this
					// list will move away, the rename goes to a temporary name first. The
					// temporary name is the local part with 1, 2, ... appended until it is free,
					// so "a" can become "a1". The second loop below then gives every such node its
					// real name, after all clashing names have been released.
					if (element.getAttributeValue(name.URI, name.LocalPart) != null)
					{
						// avoid collision
						int i = 1;
						string newLocalName;
						while (true)
						{
							newLocalName = name.LocalPart + i;
							if (element.getAttributeValue(name.URI, newLocalName) == null)
							{
								break;
							}
							i++;
						}
						NodeName altName = new FingerprintedQName(name.Prefix, name.URI, newLocalName);
						if (renamed == null)
						{
							renamed = new Dictionary<MutableNodeInfo, NodeName>();
						}
						// The map keeps the intended name, and altName is what is applied for now.
						renamed[(MutableNodeInfo)act.TargetNode] = name;
						name = altName;
					}
					((MutableNodeInfo)act.TargetNode).rename(name);
				}
			}
			if (renamed != null)
			{
				foreach (KeyValuePair<MutableNodeInfo, NodeName> entry in renamed)
				{
					((MutableNodeInfo)entry.Key).rename(entry.Value);
				}
			}
			// then the attributes added by a replace
			foreach (PendingUpdateAction act in actions)
			{
				if (act is ReplaceAttributeAction)
				{
					net.sf.saxon.om.AttributeCollection nsAtts = ((ReplaceAttributeAction)act).NewAttributes;
					for (int i = 0; i < nsAtts.Length; i++)
					{
						element.addAttribute(nsAtts.getNodeName(i), nsAtts.getTypeAnnotation(i), nsAtts.getValue(i), 0);
					}
				}
			}
			// then the attributes added by an insert
			foreach (PendingUpdateAction act in actions)
			{
				if (act is InsertAttributeAction)
				{
					InsertAttributeAction ins = (InsertAttributeAction)act;
					element.addAttribute(ins.AttributeName, ins.NewTypeCode, ins.NewStringValue, 0);
				}
			}
			// remove the type annotation because we have potentially added and renamed attributes
			element.removeTypeAnnotation();
		}

		/// <summary>Add an update action to the pending update list
		/// to perform a <code>put()</code> operation</summary>
		/// <exception cref="XPathException">if two put() operations are requested for the same URI</exception>
		/// <param name="node">the node to be written</param>
		/// <param name="uri"> the absolute URI to be associated with the resulting document</param>

		public virtual void addPutAction(NodeInfo node, string uri, net.sf.saxon.expr.Expression originator)
		{
			// The first put to a URI is recorded. A second put to the same URI raises XUDY0031
			// without adding an action.
			if (!putURIs.Add(uri))
			{
				XPathException err = new XPathException("Cannot put() two documents to the same URI (" + uri + ")");
				err.ErrorCode = "XUDY0031";
				err.IsTypeError = false;
				err.Locator = originator;
				throw err;
			}
			PutAction action = new PutAction(node, uri);
			action.Originator = originator;
			add(action);
		}


        /// <summary>
        /// Get a set of the trees affected by this update
        /// </summary>
        /// <returns> the affected trees, which can include non-updated trees, such as trees that had elements deleted from them.</returns>
        public virtual ISet<MutableNodeInfo> getAffectedTrees()
        {
            return affectedTrees;
        }

	}

}
