using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using java.util;
using com.weldelia.functions.hof;
using net.sf.saxon.functions;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.json;
using net.sf.saxon.ma.map;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.xslt3
{
    public class StandardFunctionsPE : java.lang.Object
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(22)]
        public StandardFunctionsPE()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {159, 179, 159, 7, 124, 230, 69, 190, 159, 7, 124, 230, 69, 191, 7, 159, 7, 113, 120, 198, 191, 7, 159, 7, 113, 120, 198, 190, 159, 7, 124, 230, 69, 191, 7, 159, 7, 117, 124, 198, 159, 3, 209, 223, 18, 113, 198, 159, 3, 241, 74, 159, 15, 230, 70, 159, 15, 230, 69, 159, 0, 213, 159, 15, 198, byte.MaxValue, 4, 69, byte.MaxValue, 4, 69, 159, 0, 124, 198, 159, 4, 159, 0, 213, 159, 15, 230, 74, 127, 18, 117, 198, 127, 18, 230, 70, 190, 127, 3, 113, 145, 127, 3, 124, 109, 198})]
        public static void init()
        {
            StandardFunction.register("apply", ClassLiteral<ApplyFn>.Value, 2, 2, AnyItemType.getInstance(), 57344, 256, 512).arg(0, AnyFunctionType.getInstance(), 16384, null).arg(1, ArrayItemType.ANY_ARRAY_TYPE, 16384, null);
            SpecificFunctionType functionItemType = new SpecificFunctionType(new SequenceType[1] { SequenceType.SINGLE_ITEM }, SequenceType.SINGLE_BOOLEAN);
            StandardFunction.register("filter", ClassLiteral<FilterFn>.Value, 2, 2, AnyItemType.getInstance(), 57344, 256, 513).arg(0, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(1, functionItemType, 16384, null);
            functionItemType = new SpecificFunctionType(new SequenceType[2] { SequenceType.ANY_SEQUENCE, SequenceType.SINGLE_ITEM }, SequenceType.ANY_SEQUENCE);
            StandardFunction.register("fold-left", ClassLiteral<FoldLeftFn>.Value, 3, 3, AnyItemType.getInstance(), 57344, 256, 512).arg(0, AnyItemType.getInstance(), 57344, null).arg(1, AnyItemType.getInstance(), 57344, null).arg(2, functionItemType, 16384, null);
            functionItemType = new SpecificFunctionType(new SequenceType[2] { SequenceType.SINGLE_ITEM, SequenceType.ANY_SEQUENCE }, SequenceType.ANY_SEQUENCE);
            StandardFunction.register("fold-right", ClassLiteral<FoldRightFn>.Value, 3, 3, AnyItemType.getInstance(), 57344, 256, 512).arg(0, AnyItemType.getInstance(), 57344, null).arg(1, AnyItemType.getInstance(), 57344, null).arg(2, functionItemType, 16384, null);
            functionItemType = new SpecificFunctionType(new SequenceType[1] { SequenceType.SINGLE_ITEM }, SequenceType.ANY_SEQUENCE);
            StandardFunction.register("for-each", ClassLiteral<ForEachFn>.Value, 2, 2, AnyItemType.getInstance(), 57344, 256, 512).arg(0, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(1, functionItemType, 16384, null);
            functionItemType = new SpecificFunctionType(new SequenceType[2] { SequenceType.SINGLE_ITEM, SequenceType.SINGLE_ITEM }, SequenceType.ANY_SEQUENCE);
            StandardFunction.register("for-each-pair", ClassLiteral<ForEachPairFn>.Value, 3, 3, AnyItemType.getInstance(), 57344, 256, 512).arg(0, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(1, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(2, functionItemType, 16384, null);
            StandardFunction.register("function-arity", ClassLiteral<FunctionArity>.Value, 1, 1, BuiltInAtomicType.INTEGER, 16384, 256, 0).arg(0, AnyFunctionType.getInstance(), 16384, null);
            StandardFunction.register("function-lookup", ClassLiteral<FunctionLookup>.Value, 2, 2, AnyFunctionType.getInstance(), 24576, 256, 6716).arg(0, BuiltInAtomicType.QNAME, 16384, null).arg(1, BuiltInAtomicType.INTEGER, 16384, null);
            StandardFunction.register("function-name", ClassLiteral<FunctionName>.Value, 1, 1, BuiltInAtomicType.QNAME, 24576, 256, 0).arg(0, AnyFunctionType.getInstance(), 16384, null);
            StandardFunction.register("accumulator-before", ClassLiteral<AccumulatorFn.AccumulatorBefore>.Value, 1, 1, AnyItemType.getInstance(), 57344, 64, 516).arg(0, BuiltInAtomicType.STRING, 16384, null);
            StandardFunction.register("accumulator-after", ClassLiteral<AccumulatorFn.AccumulatorAfter>.Value, 1, 1, AnyItemType.getInstance(), 57344, 64, 516).arg(0, BuiltInAtomicType.STRING, 16384, null);
            StandardFunction.register("copy-of", ClassLiteral<CopyOfFn>.Value, 0, 1, AnyItemType.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 33611776, StandardFunction.EMPTY);
            StandardFunction.register("current-merge-group", ClassLiteral<CurrentMergeGroup>.Value, 0, 1, AnyItemType.getInstance(), 57344, 64, 512).arg(0, BuiltInAtomicType.STRING, 16384, null);
            StandardFunction.register("current-merge-key", ClassLiteral<CurrentMergeKey>.Value, 0, 0, BuiltInAtomicType.ANY_ATOMIC, 57344, 64, 512);
            StandardFunction.register("current-output-uri", ClassLiteral<CurrentOutputUri>.Value, 0, 0, BuiltInAtomicType.ANY_URI, 24576, 64, 512);
            StandardFunction.register("serialize-json", ClassLiteral<SerializeJsonFn>.Value, 1, 2, BuiltInAtomicType.STRING, 16384, 16, 0).arg(0, AnyItemType.getInstance(), 57344, null).arg(1, MapType.ANY_MAP_TYPE, 16384, null);
            StandardFunction.register("snapshot#0", ClassLiteral<ContextItemAccessorFunction>.Value, 0, 0, AnyItemType.getInstance(), 57344, 16, 516);
            StandardFunction.register("snapshot#1", ClassLiteral<SnapshotFn>.Value, 1, 1, AnyNodeTest.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 33611776, StandardFunction.EMPTY);
            StandardFunction.register("stream-available", ClassLiteral<StreamAvailable>.Value, 1, 1, BuiltInAtomicType.BOOLEAN, 16384, 64, 512).arg(0, BuiltInAtomicType.STRING, 24576, null);
            StandardFunction.register("load-xquery-module", ClassLiteral<LoadXqueryModule>.Value, 1, 2, MapType.ANY_MAP_TYPE, 16384, 256, 512).arg(0, BuiltInAtomicType.STRING, 16384, null).arg(1, MapType.ANY_MAP_TYPE, 16384, StandardFunction.EMPTY);
            StandardFunction.register("random-number-generator", ClassLiteral<RandomNumberGenerator>.Value, 0, 1, RandomNumberGenerator.RESULT_RECORD, 16384, 256, 512).arg(0, BuiltInAtomicType.ANY_ATOMIC, 24576, null);
            functionItemType = new SpecificFunctionType(new SequenceType[1] { SequenceType.SINGLE_ITEM }, SequenceType.ATOMIC_SEQUENCE);
            StandardFunction.register("sort#2", ClassLiteral<SortTwo>.Value, 2, 2, AnyItemType.getInstance(), 57344, 256, 0).arg(0, AnyItemType.getInstance(), 57344, null).arg(1, AnyItemType.getInstance(), 24576, null);
            StandardFunction.register("sort#3", ClassLiteral<SortThree>.Value, 3, 3, AnyItemType.getInstance(), 57344, 256, 0).arg(0, AnyItemType.getInstance(), 57344, null).arg(1, BuiltInAtomicType.STRING, 24576, null).arg(2, functionItemType, 16384, null);
        }
    }
}
