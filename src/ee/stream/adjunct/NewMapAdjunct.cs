/*
 * Supports streamed evaluation of a map constructor whose argument is a block of map:entry calls,
 * and otherwise defers to the inherited behaviour. computeStreamability classifies the block and
 * records the same result on the block itself. getWatchMaker then builds, once, an inversion for
 * each consuming entry, indexed like the block's operands. NewMapForkingFeed reads those
 * inversions by index in open, so getWatchMaker must already have run; it attaches one watch per
 * consuming entry and merges the other entries at once. NewMapSimpleFeed instead merges maps that
 * arrive one item at a time, and both feeds emit the finished map on close unless a failure was
 * recorded.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using java.lang;
using java.util;

namespace com.weldelia.ee.stream.adjunct
{
	public class NewMapAdjunct : StreamingAdjunct, FeedMaker
	{
			
		/// <summary>
		/// One slot per block operand, at the same index; null where the entry is not consuming.
		/// Filled lazily by getWatchMaker and kept for later calls.
		/// </summary>
		private Inversion[] actionInversions;
		
		public NewMapAdjunct() : base()
		{
		}
		
		//
		// <p>Analyze an expression to see how it consumes and returns nodes.</p>
		// <p>This method has the side-effect of calling setPostureAndSweep on the
		// argument of the map constructor.</p>
		//
		// @param allowExtensions true if saxon extensions are allowed, such as the ability
		// to deliver different output from different
		// parts of a mixed-content element. Not all extensions are under the control of
		// this switch.
		// @return an object defining the streamability properties.
		//
		public override  PostureAndSweep computeStreamability(bool allowExtensions, ContextItemStaticInfo contextInfo, List reasons)
		{
			IntegratedFunctionCall ifc = (IntegratedFunctionCall) getExpression();
			Expression bl = ifc.getArg(0);
			// Only a literal block of entries gets the special analysis below; any other argument
			// uses the inherited analysis.
			bool deliversNodes = bl is Block;
			if (!deliversNodes)
			{
				return base.computeStreamability(allowExtensions, contextInfo, reasons);
			}
			Operand[] operands = ((Block) bl).getOperanda();
			// An empty block builds an empty map without touching the streamed input.
			if (operands.Length == 0)
			{
				return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
			}
			// Holds the one entry allowed to consume streamed nodes; finding a second such entry
			// makes the whole constructor roaming.
			PostureAndSweep sweepPostureAndSweep = null;
			foreach (Operand op in operands)
			{
				Expression subExp = op.getChildExpression();
				// A single operand that is not a map:entry call sends the whole block back to the
				// inherited analysis.
				if (!(subExp is IntegratedFunctionCall && ((IntegratedFunctionCall) subExp).getFunctionName().equals(MapEntry.NAME)))
				{
					return base.computeStreamability(allowExtensions, contextInfo, reasons);
				}
				PostureAndSweep entryPAS = subExp.getStreamability(allowExtensions, contextInfo, reasons);
				if (entryPAS.getPosture() == Posture.ROAMING || entryPAS.getSweep() == Sweep.FREE_RANGING)
				{
					bl.setPostureAndSweep(PostureAndSweep.ROAMING_AND_FREE_RANGING);
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
				// Grounded entries skip both branches and add nothing to the result. Example:
				// entries grounded, striding-consuming and grounded yield the striding-consuming
				// result, while two striding-consuming entries stop here and add a reason.
				if (entryPAS.getPosture() != Posture.GROUNDED && entryPAS.getSweep() != Sweep.MOTIONLESS)
				{
					if (sweepPostureAndSweep != null)
					{
						if (reasons != null)
							reasons.@add("At most one branch of the map constructor may return streamed nodes");
						bl.setPostureAndSweep(PostureAndSweep.ROAMING_AND_FREE_RANGING);
						return PostureAndSweep.ROAMING_AND_FREE_RANGING;
					}
					sweepPostureAndSweep = entryPAS;
				}
				else if (entryPAS.getPosture() != Posture.GROUNDED)
				{
					bl.setPostureAndSweep(PostureAndSweep.ROAMING_AND_FREE_RANGING);
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
			}
					
			if (sweepPostureAndSweep != null)
			{
				bl.setPostureAndSweep(sweepPostureAndSweep);
				return sweepPostureAndSweep;
			}
							
			// No entry consumes streamed nodes, so the result is grounded but still marked
			// consuming.
			PostureAndSweep result = new PostureAndSweep(Posture.GROUNDED, Sweep.CONSUMING);
			bl.setPostureAndSweep(result);
			return result;
		}
		
		public override  WatchMaker getWatchMaker(bool forGrouping)
		{
			IntegratedFunctionCall ifc = (IntegratedFunctionCall) getExpression();
			Expression bl = ifc.getArg(0);
			bool deliversNodes = bl is Block;
			if (!deliversNodes)
			{
				return base.getWatchMaker(forGrouping);
			}
			else
			{
				Operand[] operands = getChildren();
				// Built on the first call only, so the forGrouping value of that call decides
				// every cached inversion.
				if (actionInversions == null)
				{
					actionInversions = new Inversion[operands.Length];
					int i = 0;
					while (i < operands.Length)
					{
						Expression action = operands[i].getChildExpression();
						// Only consuming entries get an inversion; the others are evaluated
						// directly when a feed opens.
						if (action.getSweep() == Sweep.CONSUMING)
						{
							actionInversions[i] = Inversion.invertExpression(action, forGrouping);
						}
						else
						{
							actionInversions[i] = null;
						}
						i++;
					}
				}
				return new NewMapWatchMaker(this);
			}
		}
		
		public virtual  Feed makeItemFeed(WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new NewMapSimpleFeed(this, getExpression(), @out, context);
		}
		
		internal static Operand[] getChildren(NewMapAdjunct newMapAdjunct)
		{
			return newMapAdjunct.getChildren();
		}
		
		internal static Inversion[] getActionInversions(NewMapAdjunct newMapAdjunct)
		{
			return newMapAdjunct.actionInversions;
		}
		
		//
		// Get the child expressions
		//
		private  Operand[] getChildren()
		{
			IntegratedFunctionCall ifc = (IntegratedFunctionCall) getExpression();
			Expression mcr = ifc.getArg(0);
			// The cast requires the argument to be a Block, which callers check first.
			Block bl = (Block) mcr;
			return bl.getOperanda();
		}
		
		internal sealed class NewMapForkingFeed : ItemFeed
		{
			internal WatchManager watchManager;
			internal HashTrieMap resultMap;
			internal NewMapAdjunct enclosing;
			
			//
			// Constructor
			//
			// @param out the Destination for the result
			//
			public NewMapForkingFeed(NewMapAdjunct enclosing_, Expression parent, Feed @out, net.sf.saxon.expr.XPathContext context, WatchManager watchManager) : base(parent, @out, context)
			{
				this.enclosing = enclosing_;
				this.watchManager = watchManager;
			}
			
			public override  void open(Terminator terminator)
			{
				base.open(terminator);
				// A new empty map on every open, so a reopened feed starts without entries from an
				// earlier run.
				this.resultMap = new HashTrieMap(getContext());
				Operand[] operands = NewMapAdjunct.getChildren(enclosing);
				int i = 0;
				while (i < operands.Length)
				{
					Expression action = operands[i].getChildExpression();
					if (action.getSweep() == Sweep.CONSUMING)
					{
						ItemFeed out2 = new NewMapBranchFeed(this, getResult(), getContext());
						if (action.getPosture() != Posture.GROUNDED)
						{
							out2 = new CopyOfFeed(watchManager, out2, getContext());
						}
						// Uses the inversion cached by getWatchMaker at the same index as this
						// operand.
						Watch watch = NewMapAdjunct.getActionInversions(enclosing)[i].getWatch(watchManager, out2, getContext());
						watchManager.addWatch(watch);
					}
					else
					{
						// A non-consuming entry is evaluated immediately and must yield a map,
						// whose entries are merged now.
						MapItem map = (MapItem) action.evaluateItem(getContext());
						Iterator iter = map.iterator();
						while (iter.hasNext())
						{
							KeyValuePair entry = (KeyValuePair) iter.next();
							// A key already present raises XTDE3365 and the first value stays;
							// addEntry returns a new map, hence the reassignment.
							if (resultMap.@get(entry.key) != null)
							{
								XPathException err = new XPathException((new StringBuilder()).append("Duplicate key value in map: ").append(Err.depict(entry.key)).toString(), "XTDE3365");
								this.dynamicError(err);
							}
							else
							{
								resultMap = resultMap.addEntry(entry.key, entry.value);
							}
						}
					}
					i++;
				}
			}
			
			/// <summary>
			/// This feed neither starts a receiver for selected nodes nor accepts items directly;
			/// consuming entries are routed through the watches registered in open.
			/// </summary>
			public override  net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingParentNode node, net.sf.saxon.expr.parser.Location locator)
			{
				return null;
			}
			
			public override  void processItem(Item item)
			{
				throw new UnsupportedOperationException();
			}
			
			public override  void endSelectedParentNode(net.sf.saxon.expr.parser.Location locator)
			{
			}
			
			public override  void close()
			{
				// The map is delivered and the output closed only when no error was recorded; the
				// map reference is cleared in either case.
				if (!hasFailed())
				{
					Feed finalOut = getResult();
					finalOut.processItem(resultMap);
					finalOut.close();
				}
				this.resultMap = null;
			}
		}
		
		internal sealed class NewMapSimpleFeed : ItemFeed
		{
			internal HashTrieMap resultMap;
			internal NewMapAdjunct enclosing;
			
			//
			// Constructor
			//
			// @param out the Destination for the result
			//
			public NewMapSimpleFeed(NewMapAdjunct enclosing_, Expression parent, Feed @out, net.sf.saxon.expr.XPathContext context) : base(parent, @out, context)
			{
				this.enclosing = enclosing_;
			}
			
			public override  void open(Terminator terminator)
			{
				base.open(terminator);
				this.resultMap = new HashTrieMap(getContext());
			}
			
			public override  void processItem(Item item)
			{
				if (item is MapItem)
				{
					Iterator iter = ((MapItem) item).iterator();
					while (iter.hasNext())
					{
						KeyValuePair entry = (KeyValuePair) iter.next();
						// initialPut reports whether the key was already present; a repeated key
						// raises XTDE3365.
						bool collision = resultMap.initialPut(entry.key, entry.value);
						if (collision)
						{
							XPathException err = new XPathException((new StringBuilder()).append("Duplicate key value in map: ").append(Err.depict(entry.key)).toString(), "XTDE3365");
							this.dynamicError(err);
						}
					}
				}
				else
				{
					// Every input item must be a map; anything else is reported as type error
					// XPTY0004.
					XPathException err = new XPathException("Argument to map constructor contains an item that is not a map", "XPTY0004");
					err.setIsTypeError(true);
					this.dynamicError(err);
				}
			}
			
			public override  void close()
			{
				if (!hasFailed())
				{
					Feed finalOut = getResult();
					finalOut.processItem(resultMap);
					finalOut.close();
				}
				this.resultMap = null;
			}
		}
	}
}
