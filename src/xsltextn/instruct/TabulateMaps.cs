/*
 * Flattens nested maps into rows. Each item from the root expression is passed through
 * WithPedigree so that maps selected inside it can report where they sit, and maps without a
 * pedigree are rejected. The select expression is evaluated with that wrapped root as context.
 * Each selected map is written out with the entries of its enclosing maps added, plus an array of
 * the keys and array positions leading to it from the root. typeCheck must check the root before
 * the select, because the select's context type comes from the root's item type.
 */
using com.weldelia.functions.extfn;
using com.weldelia.xsltextn.pedigree;
using ikvm.@internal;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.xsltextn.instruct
{
	public class TabulateMaps : Instruction
	{
		/// <summary>
		/// Turns each root item into a one-item iterator over its pedigree-carrying wrapper; an
		/// item that is not a Function fails the cast.
		/// </summary>
		private sealed class RootMapper : MappingFunction
		{
			internal RootMapper()
			{
			}

			public SequenceIterator map(Item item)
			{
				return makeRootIterator((Function)item);
			}
		}

		private Operand rootOp;

		private Operand selectOp;

		/// <summary>
		/// Set once by the static constructor; when it is false, a pedigree container that is
		/// neither an array nor a map raises AssertionError.
		/// </summary>
		internal static bool assertionsDisabled;

		public virtual Expression getRootExpression()
		{
			return rootOp.getChildExpression();
		}

		public virtual void setRootExpression(Expression expr)
		{
			rootOp.setChildExpression(expr);
		}

		public virtual Expression getSelectExpression()
		{
			return selectOp.getChildExpression();
		}

		public virtual void setSelectExpression(Expression expr)
		{
			selectOp.setChildExpression(expr);
		}

		/// <summary>
		/// The root operand controls the focus, so the select operand is evaluated once for each
		/// root item.
		/// </summary>
		public TabulateMaps(Expression root, Expression select)
		{
			rootOp = new Operand(this, root, OperandRole.FOCUS_CONTROLLING_SELECT);
			selectOp = new Operand(this, select, OperandRole.FOCUS_CONTROLLED_ACTION);
		}

		private void processRootItem(Item item, XPathContext context)
		{
			FocusTrackingIterator focusTrackingIterator = new FocusTrackingIterator(getSelectExpression().iterate(context));
			Item next;
			while ((next = focusTrackingIterator.next()) != null)
			{
				// Any selected item without a pedigree stops processing with SXTM0001, whether it
				// is a plain map or not a map at all.
				if (!(next is PedigreeMapItem))
				{
					if (next is MapItem)
					{
						string msg = "saxon:tabulate: selected item is a map with no pedigree";
						string errorCodeLocalPart = "SXTM0001";
						throw new XPathException(msg, errorCodeLocalPart);
					}
					string msg2 = "saxon:tabulate: selected item is not a map";
					string errorCodeLocalPart2 = "SXTM0001";
					throw new XPathException(msg2, errorCodeLocalPart2);
				}
				MapItem mapItem = (MapItem)next;
				Pedigree pedigree = ((PedigreeValue)next).getPedigree();
				PedigreeValue container = pedigree.getContainer();
				// Walking upward meets the innermost step first, so each step is prepended: a map
				// reached by root key "a" and then array member 3 yields ["a", 3].
				LinkedList linkedList = new LinkedList();
				while (container != null)
				{
					Item containerItem = (Item)container;
					if (containerItem is ArrayItem)
					{
						// One is added to the stored index, so a stored 2 is recorded as position
						// 3.
						linkedList.add(0, new Int64Value((long)(pedigree.getIndex() + 1)));
					}
					else if (containerItem is MapItem)
					{
						linkedList.add(0, pedigree.getKey());
						// Copies each other entry of the enclosing map into the selected map,
						// skipping the key that leads down toward it.
						Iterator iterator = ((MapItem)containerItem).keyValuePairs().iterator();
						while (iterator.hasNext())
						{
							KeyValuePair keyValuePair = (KeyValuePair)iterator.next();
							AtomicValue key = keyValuePair.key;
							if (!key.isIdentical(pedigree.getKey()))
							{
								GroundedValue value = mapItem.get(key);
								// An absent key is added as it is; a colliding string key is
								// renamed, and a colliding non-string key is dropped.
								if (value == null)
								{
									mapItem = mapItem.addEntry(key, keyValuePair.value);
								}
								else if (key is StringValue)
								{
									string text = key.getStringValue();
									// Appends the counter to the text built so far until the name
									// is unused: "id" tries "id1", then "id12", then "id123".
									for (int i = 1; i < 2147483647; i++)
									{
										text = new StringBuilder().append(text).append(i).append("")
											.toString();
										StringValue suffixedKey = new StringValue((CharSequence)text);
										if (mapItem.get(suffixedKey) == null)
										{
											mapItem = mapItem.addEntry(suffixedKey, keyValuePair.value);
											break;
										}
									}
								}
							}
						}
					}
					else if (!assertionsDisabled)
					{
						throw new AssertionError();
					}
					// Moves up one level; the loop stops at the first pedigree that has no
					// container.
					pedigree = container.getPedigree();
					container = pedigree.getContainer();
				}
				// Picks an unused name for the path entry: "_keys", then "_keys_", "_keys__" and
				// so on.
				string keysName = "_keys";
				while (mapItem.get(new StringValue((CharSequence)keysName)) != null)
					keysName = new StringBuilder().append(keysName).append("_").toString();
				ArrayList arrayList = new ArrayList(linkedList);
				mapItem = mapItem.addEntry(new StringValue((CharSequence)keysName), new SimpleArrayItem(arrayList));
				// The enriched map is written to the current receiver and is not returned.
				context.getReceiver().append(mapItem);
			}
		}

		private static SequenceIterator makeRootIterator(Function root)
		{
			return SingletonIterator.makeIterator(WithPedigree.makeRootWithPedigree(root));
		}

		public override Iterable operands()
		{
			return operandList(new Operand[2] { rootOp, selectOp });
		}

		public override int getInstructionNameCode()
		{
			return 265;
		}

		public override Expression typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo)
		{
			rootOp.typeCheck(visitor, contextInfo);
			// The select is checked with the root's item type as its context item, which is why
			// the root is checked first.
			ContextItemStaticInfo contextItemStaticInfo = new ContextItemStaticInfo(getRootExpression().getItemType(), false);
			selectOp.typeCheck(visitor, contextItemStaticInfo);
			TypeChecker typeChecker = visitor.getConfiguration().getTypeChecker(false);
			RoleDiagnostic role = new RoleDiagnostic(4, "saxon:tabulate-maps/root", 0);
			SequenceType requiredType = SequenceType.makeSequenceType(AnyFunctionType.getInstance(), StaticProperty.ALLOWS_ZERO_OR_MORE);
			// The root must be zero or more function items and the select a sequence of maps; the
			// checked expressions replace the originals through the setters.
			setRootExpression(typeChecker.staticTypeCheck(getRootExpression(), requiredType, role, visitor));
			requiredType = MapType.SEQUENCE_OF_MAPS;
			role = new RoleDiagnostic(4, "saxon:tabulate-maps/select", 0);
			setSelectExpression(typeChecker.staticTypeCheck(getSelectExpression(), requiredType, role, visitor));
			return this;
		}

		public override Expression copy(RebindingMap rebindings)
		{
			TabulateMaps tabulateMaps = new TabulateMaps(getRootExpression().copy(rebindings), getSelectExpression().copy(rebindings));
			ExpressionTool.copyLocationInfo(this, tabulateMaps);
			return tabulateMaps;
		}

		public override ItemType getItemType()
		{
			return MapType.ANY_MAP_TYPE;
		}

		/// <summary>
		/// A minor context tracks focus over the wrapped roots, so each root becomes the context
		/// item while processRootItem evaluates the select; output goes to the receiver and no tail
		/// call is returned.
		/// </summary>
		public override TailCall processLeavingTail(XPathContext context)
		{
			SequenceIterator iterator = getRootExpression().iterate(context);
			MappingFunction action = new RootMapper();
			MappingIterator wrappedRoots = new MappingIterator(iterator, action);
			XPathContextMinor minorContext = context.newMinorContext();
			FocusIterator val = minorContext.trackFocus(wrappedRoots);
			Item item;
			while ((item = val.next()) != null)
			{
				processRootItem(item, minorContext);
			}
			return null;
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("tabulate", this);
			getRootExpression().export(@out);
			getSelectExpression().export(@out);
			@out.endElement();
		}

		static TabulateMaps()
		{
			assertionsDisabled = !ClassLiteral<TabulateMaps>.Value.desiredAssertionStatus();
		}
	}
}
