/*
 * Runs schema validation over an existing mutable tree and writes the resulting type annotations
 * back onto its nodes rather than building a new tree. validate streams the tree through a
 * validator; a NodeCounter, registered on the pipeline, records each copied element in the shared
 * nodeBuffer and stamps its location with a sequence number. NodeUpdater, the last stage, uses
 * that number to find the node again and annotate it.
 */
using System;
using System.Runtime.CompilerServices;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;

namespace com.weldelia.ee.validate
{
    public partial class InSituValidator : Object
    {
        /// <summary>
        /// Ring of 16 slots written by NodeCounter and read by NodeUpdater; the slot is the
        /// element's sequence number mod 16, so an entry stays valid only until 16 more elements
        /// have been copied.
        /// </summary>
        private MutableNodeInfo[] nodeBuffer;
        private MutableNodeInfo root;
        private int validationMode;

        [LineNumberTable(new byte[] {159, 184, 232, 52, 237, 77, 103, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InSituValidator(MutableNodeInfo root, int validationMode)
        {
          this.nodeBuffer = new MutableNodeInfo[16];
          this.root = root;
          this.validationMode = validationMode;
        }

        [LineNumberTable(new byte[] {4, 108, 103, 104, 136, 102, 108, 135, 111, 152, 118, 143, 152, 117})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
        public virtual void validate()
        {
          Configuration configuration = this.root.getConfiguration();
          PipelineConfiguration makePipelineConfiguration = configuration.makePipelineConfiguration();
          makePipelineConfiguration.setHostLanguage(52);
          InSituValidator.NodeUpdater nodeUpdater = new InSituValidator.NodeUpdater(this, makePipelineConfiguration);
          ParseOptions parseOptions = new ParseOptions();
          parseOptions.setSchemaValidationMode(this.validationMode);
          parseOptions.setSpaceStrippingRule(null);
          Receiver receiver;
          // Node kind 9 is a document node and gets a document validator; any other root is
          // validated as an element whose own name is set as the expected top-level element.
          if (this.root.getNodeKind() == 9)
            receiver = configuration.getDocumentValidator(nodeUpdater, this.root.getSystemId(), parseOptions, null);
          else {
            parseOptions.setTopLevelElement(NameOfNode.makeName(this.root).getStructuredQName());
            receiver = configuration.getElementValidator(nodeUpdater, parseOptions, ExplicitLocation.UNKNOWN_LOCATION);
          }
          // Must be registered before the copy so each copied element is reported to NodeCounter,
          // whose returned location travels with that element's events down to NodeUpdater.
          makePipelineConfiguration.setComponent(ClassLiteral<CopyInformee>.Value.getName(), (object) new InSituValidator.NodeCounter(this, receiver));
          this.root.copy(receiver, 2, ExplicitLocation.UNKNOWN_LOCATION);
        }

        [LineNumberTable(26)]
        [ModifiersAttribute(Modifiers.Static | Modifiers.Synthetic)]
        internal static MutableNodeInfo[] accessNodeBuffer(InSituValidator validator) => validator.nodeBuffer;
    }
}
