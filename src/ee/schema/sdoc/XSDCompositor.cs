using com.weldelia.config;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;

namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>
	/// Handles an xs:all, xs:choice or xs:sequence element: builds the model group and the
	/// particle that holds it, with the particles of its children in document order.
	/// </summary>
	public class XSDCompositor : SchemaElement
	{
		private ModelGroup modelGroup;
		private ModelGroupParticle modelGroupParticle;

		// Terms by fingerprint: 578 annotation, 591 element, 579 any, 596 group, 586 choice,
		// 619 sequence. An xs:all holds no choice or sequence. Every state is final.
		private static readonly int[][] groupTerms = new int[][]
		{
			new int[] {578, 591, 579, 596, 586, 619},
			new int[] {591, 579, 596, 586, 619},
			new int[] {591, 579, 596, 586, 619}
		};
		private static readonly int[][] groupTargets = new int[][]
		{
			new int[] {1, 2, 2, 2, 2, 2},
			new int[] {2, 2, 2, 2, 2},
			new int[] {2, 2, 2, 2, 2}
		};
		private static readonly int[][] allTerms = new int[][]
		{
			new int[] {578, 591, 579, 596},
			new int[] {591, 579, 596},
			new int[] {591, 579, 596}
		};
		private static readonly int[][] allTargets = new int[][]
		{
			new int[] {1, 2, 2, 2},
			new int[] {2, 2, 2},
			new int[] {2, 2, 2}
		};

		public XSDCompositor()
		{
		}

		public virtual ModelGroupParticle getModelGroupParticle()
		{
			return modelGroupParticle;
		}

		public override void prepareAttributes()
		{
			EnterpriseConfiguration config = (EnterpriseConfiguration) getConfiguration();
			switch (getFingerprint()) {
			case StandardNames.XS_ALL:
				modelGroup = new AllModelGroup();
				break;
			case StandardNames.XS_CHOICE:
				modelGroup = new ChoiceModelGroup();
				break;
			default:
				modelGroup = new SequenceModelGroup();
				break;
			}
			modelGroup.setConfiguration(config);
			modelGroup.setLocator(this);
			// The particle is made here, before validation, because the parent takes it in its own
			// validate; the group is filled in postValidate, once the children are done.
			modelGroupParticle = new ModelGroupParticle(config, this);
			modelGroupParticle.setTarget(modelGroup);
			AttributeCollection atts = getAttributeList();
			allowAttributes(atts, new string[] {"id", "maxOccurs", "minOccurs"});
			string v = atts.getValue("", "maxOccurs");
			if (v != null) {
				modelGroupParticle.setMaxOccurs(processMaxOccurs(v));
			}
			v = atts.getValue("", "minOccurs");
			if (v != null) {
				modelGroupParticle.setMinOccurs(processMinOccurs(v));
			}
			int max = modelGroupParticle.getMaxOccurs();
			if (max != -1 && modelGroupParticle.getMinOccurs() > max) {
				error("maxOccurs must not be less than minOccurs");
			}
			processId();
		}

		public override void validate(SchemaCompiler compiler)
		{
			if (getFingerprint() == StandardNames.XS_ALL) {
				checkContentModel(allTerms, allTargets, false);
			} else {
				checkContentModel(groupTerms, groupTargets, false);
			}
		}

		protected internal override bool isFinalState(int state)
		{
			return true;
		}

		public override void postValidate(SchemaCompiler compiler)
		{
			AxisIterator kids = iterateAxis(AxisInfo.CHILD);
			NodeInfo child;
			while ((child = kids.next()) != null) {
				if (child is XSDElement) {
					modelGroup.addParticle(((XSDElement) child).getElementParticle());
				} else if (child is XSDAny) {
					modelGroup.addParticle(((XSDAny) child).getElementWildcard());
				} else if (child is XSDGroup) {
					modelGroup.addParticle(((XSDGroup) child).getGroupReference());
				} else if (child is XSDCompositor) {
					modelGroup.addParticle(((XSDCompositor) child).getModelGroupParticle());
				}
			}
		}
	}
}
