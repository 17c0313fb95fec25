/*
 * Builds watches for an element declaration's identity constraints, holds them, then hands them to
 * the base watch manager. setElementDeclaration first queues a RefSelectorWatch for each keyref.
 * It then queues a KeySelectorWatch for each unique or key, linking it to every active or queued
 * keyref watch whose referenced fingerprint matches its own. addPrearrangedWatches moves the queue
 * into the base watch list. setPipelineConfiguration supplies the XPath context, creating a
 * schema-aware controller when the pipeline has none.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.stream.watch;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;


namespace com.weldelia.validate
{
	public class ConstraintChecker : WatchManager
	{
		private ValidationContext validationContext;

		[Signature("Ljava/util/List<Lcom/weldelia/stream/watch/Watch;>;")]
		private global::java.util.List prearrangedWatches;

		[LineNumberTable(new byte[]
		{
			159, 174, 233, 61, 
			204
		})]
		public ConstraintChecker(Receiver next) : base(next)
		{
			// Holds watches built for an element until they are installed; it is emptied after
			// each transfer.
			this.prearrangedWatches = new global::java.util.ArrayList(4);
		}

		public virtual void setValidationContext(ValidationContext vc)
		{
			this.validationContext = vc;
		}

		[LineNumberTable(new byte[]
		{
			16, 127, 1, 103, 104, 141, 141, 98, 
			127, 4, 103, 115, 137, 142, 127, 10, 
			105, 110, 105, 120, 106, 174, 130, 101
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void setElementDeclaration(ElementDecl decl)
		{
			// Keyref watches are queued in a first pass so that the second pass can find them when
			// linking keys.
			global::java.util.Iterator iterator = decl.getIdentityConstraints().iterator();
			IdentityConstraintReference identityConstraintReference;
			IdentityConstraint target;
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				identityConstraintReference = (IdentityConstraintReference)iterator.next();
				target = identityConstraintReference.getTarget();
				if (!(target is KeyRef))
				{
					continue;
				}
				RefSelectorWatch refSelectorWatch = new RefSelectorWatch(this, (KeyRef)target);
				this.prearrangedWatches.add(refSelectorWatch);
			}
			iterator = decl.getIdentityConstraints().iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				identityConstraintReference = (IdentityConstraintReference)iterator.next();
				target = identityConstraintReference.getTarget();
				if (!(target is Unique) && !(target is Key))
				{
					continue;
				}
				KeySelectorWatch keySelectorWatch = new KeySelectorWatch(this, target);
				this.prearrangedWatches.add(keySelectorWatch);
				// Searches both the base watch list and this queue, so a key can link to keyref
				// watches that are already active as well as ones just queued.
				MultiIterator multiIterator = new MultiIterator(new global::java.util.Iterator[]
				{
					base.watchList.iterator(),
					this.prearrangedWatches.iterator()
				});
				while (true)
				{
					if (!((global::java.util.Iterator)multiIterator).hasNext())
					{
						break;
					}
					Watch watch = (Watch)((global::java.util.Iterator)multiIterator).next();
					if (!(watch is RefSelectorWatch))
					{
						continue;
					}
					// A keyref watch is linked when the constraint it refers to has the same
					// fingerprint as this key or unique constraint.
					int referFingerprint = ((KeyRef)((RefSelectorWatch)watch).getIdentityConstraint()).getReferFingerprint();
					if (referFingerprint == target.getFingerprint())
					{
						keySelectorWatch.addKeyRef((RefSelectorWatch)watch);
					}
				}
			}
		}

		public virtual ValidationContext getValidationContext()
		{
			return this.validationContext;
		}

		[LineNumberTable(new byte[]
		{
			159, 186, 103, 103, 99, 108, 103, 108, 
			140, 103, 103
		})]
		public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			Controller controller = pipe.getController();
			// Without a controller, one is built from the configuration and marked schema-aware so
			// that an XPath context can still be created.
			if (controller == null)
			{
				Configuration configuration = base.getPipelineConfiguration().getConfiguration();
				controller = new Controller(configuration);
				controller.getExecutable().setSchemaAware(true);
				base.getPipelineConfiguration().setController(controller);
			}
			XPathContextMajor xpathContext = controller.newXPathContext();
			base.setXPathContext(xpathContext);
		}

		[LineNumberTable(new byte[]
		{
			46, 127, 1, 103, 98, 107
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		protected internal override void addPrearrangedWatches()
		{
			global::java.util.Iterator iterator = this.prearrangedWatches.iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				Watch watch = (Watch)iterator.next();
				base.addWatch(watch);
			}
			// Clearing the queue stops the same watches from being added again on a later call.
			this.prearrangedWatches.clear();
		}

	}
}
