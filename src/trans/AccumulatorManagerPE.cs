/*
 * Caches accumulator results per document tree and per accumulator, building each entry lazily on
 * first request. The outer map is a WeakHashMap keyed by TreeInfo, so a tree's entries become
 * collectable once the tree itself is no longer strongly reachable. For virtual-copy trees flagged
 * to copy accumulators, the data is not rebuilt; it is wrapped around the original tree's data.
 * copyAccumulatorData registers such wrappers ahead of time for a new virtual copy.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.xslt3.instruct;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.wrapper;

namespace com.weldelia.trans {
    [Implements(new string[] {
        "net.sf.saxon.trans.IAccumulatorManager"
    })]
    public class AccumulatorManagerPE : object, IAccumulatorManager {
        
        // Maps each tree to its own HashMap from accumulator to data.
        [NonSerialized]
        [Signature("Ljava/util/WeakHashMap<Lnet/sf/saxon/om/TreeInfo;Ljava/util/Map<Lcom/weldelia/xslt3/instruct/Accumulator;Lcom/weldelia/xslt3/instruct/IAccumulatorData;>;>;")]
        private WeakHashMap accumulatorDataIndex;
        
        [LineNumberTable(new byte[] {
            159, 181, 232, 61, 203
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccumulatorManagerPE() {
            this.accumulatorDataIndex = new WeakHashMap();
        }
        
        [LineNumberTable(new byte[] {
            5, 114, 104, 114, 99, 130, 98, 102, 
            147, 120, 113, 111, 104, 127, 6, 131, 
            104, 104, 109, 111, 127, 6
        })]
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public virtual IAccumulatorData getAccumulatorData(TreeInfo doc, Accumulator acc, XPathContext context) {
            // On a tree's first lookup, an empty inner map is created and stored before any data
            // exists, so both branches below can put into it.
            Map map = (Map)this.accumulatorDataIndex.get(doc);
            if (map != null) {
                IAccumulatorData accumulatorData = (IAccumulatorData)map.get(acc);
                if (accumulatorData != null)
                    return accumulatorData;
            }
            else {
                map = new HashMap();
                this.accumulatorDataIndex.put(doc, map);
            }
            // A new index is built unless the tree is a VirtualTreeInfo with accumulator copying
            // enabled.
            if (!(doc is VirtualTreeInfo) || !((VirtualTreeInfo)doc).isCopyAccumulators()) {
                AccumulatorData index = new AccumulatorData(acc);
                // A clean context whose current component is the accumulator's declaring
                // component, so the rules are evaluated in that component and not in the caller's.
                XPathContextMajor cleanContext = context.newCleanContext();
                cleanContext.setCurrentComponent(acc.getDeclaringComponent());
                index.buildIndex(doc.getRootNode(), cleanContext);
                map.put(acc, index);
                return index;
            }
            // Recurses onto the original tree, which also caches the original's data there. The
            // wrapper is cached under the virtual tree.
            NodeInfo rootNode = ((VirtualCopy)doc.getRootNode()).getOriginalNode();
            IAccumulatorData originalData = this.getAccumulatorData(rootNode.getTreeInfo(), acc, context);
            VirtualAccumulatorData virtualAccumulatorData = new VirtualAccumulatorData(originalData);
            map.put(acc, virtualAccumulatorData);
            return virtualAccumulatorData;
        }
        
        [LineNumberTable(new byte[] {
            39, 114, 104, 114, 99, 129, 98, 102, 
            147, 127, 1
        })]
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public virtual void addAccumulatorData(TreeInfo doc, Accumulator acc, IAccumulatorData accData) {
            // The first entry registered wins: if data already exists for this tree and
            // accumulator, accData is discarded.
            Map map = (Map)this.accumulatorDataIndex.get(doc);
            if (map != null) {
                IAccumulatorData accumulatorData = (IAccumulatorData)map.get(acc);
                if (accumulatorData != null)
                    return;
            }
            else {
                map = new HashMap();
                this.accumulatorDataIndex.put(doc, map);
            }
            map.put(acc, accData);
        }
        
        [LineNumberTable(new byte[] {
            62, 103, 114, 127, 1, 104, 116, 98
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public virtual void copyAccumulatorData(NodeInfo item, VirtualCopy vc) {
            TreeInfo treeInfo = item.getTreeInfo();
            Map map = (Map)this.accumulatorDataIndex.get(treeInfo);
            // Nothing is copied when no data has been cached for the item's tree.
            if (map == null)
                return;
            // Each cached entry of the source tree is wrapped and registered under the virtual
            // copy's tree. Entries already present for that tree are left in place by
            // addAccumulatorData.
            Iterator iterator = map.values().iterator();
            while (iterator.hasNext()) {
                IAccumulatorData accumulatorData = (IAccumulatorData)iterator.next();
                VirtualAccumulatorData virtualAccumulatorData = new VirtualAccumulatorData(accumulatorData);
                this.addAccumulatorData(vc.getTreeInfo(), accumulatorData.getAccumulator(), virtualAccumulatorData);
            }
        }
    }
}
