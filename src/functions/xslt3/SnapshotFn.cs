using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream.adjunct;
using java.lang;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.tree.wrapper;
using net.sf.saxon.type;

namespace com.weldelia.functions.xslt3
{
    public class SnapshotFn : SystemFunction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {32, 104, 136, 106, 138})]
        [Signature("(Lnet/sf/saxon/om/NodeInfo;)Ljava/util/List<Lnet/sf/saxon/om/NodeInfo;>;")]
        public static List makeAncestorList(NodeInfo origin)
        {
            ArrayList arrayList = new ArrayList(20);
            AxisIterator p1 = origin.iterateAxis((byte) 0);
            while (true)
            {
                NodeInfo nodeInfo;
                if ((nodeInfo = (NodeInfo) p1.next()) != null)
                    ((List) arrayList).add((object) nodeInfo);
                else
                    break;
            }
            return (List) arrayList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {42, 103, 118, 107, 108, 103, 103, 134, 114, 109, 114, 111, 105, 186,
             127, 16, 106, 106, 109, 100, 130, 105, 98, 138, 108, 144, 102, 194, 103, 162, byte.MaxValue, 12,
             35, 235, 97})]
        [Signature("(Lnet/sf/saxon/om/NodeInfo;Ljava/util/List<Lnet/sf/saxon/om/NodeInfo;>;Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/event/BuilderMonitor;")]
        [ThrowsAttribute(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public static BuilderMonitor openAncestors(NodeInfo origin, List ancestors, XPathContext context)
        {
            NodeInfo root = origin.getRoot();
            TinyBuilder builder = new TinyBuilder(context.getController().makePipelineConfiguration());
            builder.setStatistics(Statistics.TEMPORARY_TREE_STATISTICS);
            builder.setSystemId(root.getSystemId());
            builder.setTiming(false);
            BuilderMonitor builderMonitor = builder.getBuilderMonitor();
            ((ProxyReceiver)builderMonitor).open();
            SchemaType item;
            
            if (context.getController().getExecutable().isSchemaAware())
                item = AnyType.getInstance();
            else
                item = Untyped.getInstance();
            SchemaType elementType = item;
            for (int index = ancestors.size() - 1; index >= 0; --index)
            {
                switch (((NodeInfo) ancestors.get(index)).getNodeKind())
                {
                    case 1:
                        NodeName nodeName = NameOfNode.makeName((NodeInfo) ancestors.get(index));
                        ((ProxyReceiver)builderMonitor).startElement(nodeName, elementType, ExplicitLocation.UNKNOWN_LOCATION, 0);
                        NamespaceBinding[] declaredNamespaces = ((NodeInfo) ancestors.get(index)).getDeclaredNamespaces(null);
                        int length = declaredNamespaces.Length;
                        for (int index1 = 0; index1 < length; ++index1)
                        {
                            NamespaceBinding binding = declaredNamespaces[index1];
                            if ((object) binding == null)
                                break;
                            ((ProxyReceiver)builderMonitor).@namespace(binding, 0);
                        }
                        AxisIterator iter = ((NodeInfo) ancestors.get(index)).iterateAxis((byte) 2);
                        NodeInfo attribute;
                        while ((attribute = (NodeInfo) iter.next()) != null)
                            attribute.copy(builderMonitor, 0, ExplicitLocation.UNKNOWN_LOCATION);
                        ((ProxyReceiver)builderMonitor).startContent();
                        continue;
                    case 9:
                        ((ProxyReceiver)builderMonitor).startDocument(0);
                        continue;
                    default:
                        throw new IllegalStateException("Unknown ancestor node kind " + ((NodeInfo) ancestors.get(index)).getNodeKind());
                }
            }
            return builderMonitor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        [LineNumberTable(new byte[] {89, 126, 152, 102, 162, 102, 162, 191, 11, 101, 104})]
        [Signature("(Ljava/util/List<Lnet/sf/saxon/om/NodeInfo;>;Lnet/sf/saxon/event/Receiver;)V")]
        public static void closeAncestors(List ancestors, Receiver bm)
        {
            Iterator iterator = ancestors.iterator();
            while (iterator.hasNext())
            {
                NodeInfo nodeInfo = (NodeInfo) iterator.next();
                switch (nodeInfo.getNodeKind())
                {
                    case 1:
                        bm.endElement();
                        continue;
                    case 9:
                        bm.endDocument();
                        continue;
                    default:
                        throw new IllegalStateException("Unknown ancestor node kind " + nodeInfo.getNodeKind());
                }
            }
            bm.close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {17, 104, 109, 108, 108, 130, 174})]
        [ThrowsAttribute(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public static Item snapshotSingle(Item origin)
        {
            if (!(origin is NodeInfo))
                return origin;
            if (((NodeInfo) origin).getParent() == null)
            {
                VirtualCopy virtualCopy = VirtualCopy.makeVirtualCopy((NodeInfo) origin);
                virtualCopy.getTreeInfo().setCopyAccumulators(true);
                return virtualCopy;
            }
            return SnapshotNode.makeSnapshot((NodeInfo) origin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort) 54)]
        [ThrowsAttribute(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public static SequenceIterator snapshotSequence(SequenceIterator nodes, XPathContext context)
        {
            return (SequenceIterator) new ItemMappingIterator(nodes, SnapshotFn.getMappingFunction(context));
        }

        [Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/expr/ItemMappingFunction<Lnet/sf/saxon/om/Item;Lnet/sf/saxon/om/Item;>;")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort) 58)]
        public static ItemMappingFunction getMappingFunction(XPathContext context)
        {
            return (ItemMappingFunction) new SnapshotFn.SnapshotMappingFunction();
        }

        [LineNumberTable((ushort) 31)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SnapshotFn()
        {
        }

        [LineNumberTable((ushort) 34)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int getCardinality(Expression[] arguments)
        {
            return arguments[0].getCardinality();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {159, 189, 112, 127, 1})]
        [ThrowsAttribute(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override Sequence call(XPathContext context, Sequence[] arguments)
        {
            SequenceIterator iterator = SnapshotFn.snapshotSequence((arguments.Length != 0 ? arguments[0] : context.getContextItem()).iterate(), context);
            return (Sequence) new LazySequence(iterator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort) 165)]
        public override StreamingAdjunct getStreamingAdjunct()
        {
            return (StreamingAdjunct) new SnapshotFnAdjunct();
        }

        internal sealed class SnapshotMappingFunction : ItemMappingFunction
        {
            public Item mapItem(Item item)
            {
                return SnapshotFn.snapshotSingle(item);
            }
        }
    }
}
