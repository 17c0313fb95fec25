/*
 * Builds identity-constraint watches for an element declaration and links each key or unique watch
 * to the keyref watches that refer to it by name. setElementDeclaration queues the new watches in
 * prearrangedWatches. addPrearrangedWatches later registers them and empties the queue.
 * setPipelineConfiguration makes sure a controller and an XPath context exist.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.schema;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.validate
{
	public class ConstraintChecker : WatchManager
	{
		private ValidationContext validationContext;

		/// <summary>
		/// Watches built for the current declaration but not yet registered; the list is emptied
		/// each time it is drained.
		/// </summary>
		[Signature("Ljava/util/List<Lcom/weldelia/ee/stream/watch/Watch;>;")]
		private List prearrangedWatches;

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setElementDeclaration(ElementDecl decl)
		{
			// All keyref watches are queued in a first pass, so the second pass can link keyrefs
			// on this same element as well as those already in the inherited watchList.
			Iterator iterator;
			IdentityConstraintReference reference;
			IdentityConstraint constraint;
			iterator = decl.getIdentityConstraints().iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				reference = (IdentityConstraintReference)iterator.next();
				constraint = reference.getTarget();
				if (constraint is KeyRef)
				{
					RefSelectorWatch.ClassInit();
					RefSelectorWatch watch = new RefSelectorWatch(this, (KeyRef)constraint);
					prearrangedWatches.add(watch);
				}
			}
			iterator = decl.getIdentityConstraints().iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				reference = (IdentityConstraintReference)iterator.next();
				constraint = reference.getTarget();
				// The scan also reaches the KeySelectorWatch just queued, but only
				// RefSelectorWatch candidates are linked.
				if (constraint is Unique || constraint is Key)
				{
					KeySelectorWatch watch = new KeySelectorWatch(this, constraint);
					prearrangedWatches.add(watch);
					List iterators = Arrays.asList(new Iterator[]
					{
						watchList.iterator(),
						prearrangedWatches.iterator()
					});
					MultiIterator all = new MultiIterator(iterators);
					while (all.hasNext())
					{
						Watch candidate = (Watch)all.next();
						if (candidate is RefSelectorWatch)
						{
							KeyRef keyref = (KeyRef)((RefSelectorWatch)candidate).getIdentityConstraint();
							StructuredQName name = keyref.getTargetComponentName();
							// Linking needs an exact name match: a keyref whose target is key "k"
							// attaches only to the watch for "k".
							if (name.equals(constraint.getConstraintName()))
							{
								watch.addKeyRef((RefSelectorWatch)candidate);
							}
						}
					}
				}
			}
		}

		public virtual ValidationContext getValidationContext()
		{
			return validationContext;
		}

		public virtual void setValidationContext(ValidationContext vc)
		{
			validationContext = vc;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void addPrearrangedWatches()
		{
			Iterator iterator = prearrangedWatches.iterator();
			while (iterator.hasNext())
			{
				addWatch((Watch)iterator.next(), true);
			}
			// Clearing keeps queued watches from being added again on a later call.
			prearrangedWatches.clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConstraintChecker(net.sf.saxon.@event.PipelineConfiguration pipe) : base(pipe) 
		{
			prearrangedWatches = new ArrayList(4);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			Controller localController = pipe.getController();
			// With no controller, a schema-aware one is built from the pipeline's configuration
			// and stored back, so later calls reuse it.
			if (localController == null)
			{
				net.sf.saxon.Configuration knownConfiguration = getPipelineConfiguration().getConfiguration();
				localController = new Controller(knownConfiguration);
				localController.getExecutable().setSchemaAware(true);
				getPipelineConfiguration().setController(localController);
			}
			XPathContextMajor xPathContextMajor = localController.newXPathContext();
			setXPathContext(xPathContextMajor);
		}
	}
}
