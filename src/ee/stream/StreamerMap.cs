/*
 * Maps short adjunct names to streamer class objects and creates a new instance of the registered
 * class on request. The static constructor fills a shared HashMap once, and after that it is only
 * read. getStreamingAdjunct looks a name up and instantiates the class reflectively, passing a
 * caller identity that getCallerID creates once and then reuses. A name with no entry yields null
 * rather than an error.
 */
using System;
using com.weldelia.ee.stream.adjunct;
using ikvm.runtime;
using Object = java.lang.Object;

namespace com.weldelia.ee.stream
{
    
public class StreamerMap : Object
{
    /// <summary>
    /// Keys are the plain names passed to getStreamingAdjunct, and values are java.lang.Class
    /// objects, not instances. Because the map holds classes, every lookup produces a fresh adjunct
    /// instead of a shared one.
    /// </summary>
    private static java.util.HashMap map;
    /// <summary>
    /// Created on first use by getCallerID and then reused for every reflective instantiation.
    /// </summary>
    private static ikvm.@internal.CallerID callerID;
    
    static StreamerMap()
    {
        map = new java.util.HashMap();
        map.put("AccumulatorAfter", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.AccumulatorAfterStreamer>.Value);
        map.put("BooleanFn", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.BooleanFnStreamer>.Value);
        map.put("CodepointsToString", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.CodepointsToStringStreamer>.Value);
        map.put("Count", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.CountStreamer>.Value);
        map.put("CurrentGroup", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.CurrentGroupStreamer>.Value);
        map.put("CurrentMergeGroup", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.CurrentMergeGroupStreamer>.Value);
        map.put("DeepEqual", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.DeepEqualStreamer>.Value);
        map.put("DistinctValues", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.DistinctValuesStreamer>.Value);
        map.put("Empty", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.EmptyStreamer>.Value);
        map.put("Exists", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.ExistsStreamer>.Value);
        map.put("FilterFn", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.FilterFnStreamer>.Value);
        map.put("Fold", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.FoldStreamer>.Value);
        map.put("IndexOf", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.IndexOfStreamer>.Value);
        map.put("InsertBefore", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.InsertBeforeStreamer>.Value);
        map.put("Last", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.LastStreamer>.Value);
        map.put("MapEntry", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.MapEntryStreamer>.Value);
        map.put("Minimax", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.MinimaxStreamer>.Value);
        map.put("NewMap", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.NewMapStreamer>.Value);
        map.put("NotFn", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.NotFnStreamer>.Value);
        map.put("Outermost", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.OutermostStreamer>.Value);
        map.put("Remove", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.RemoveStreamer>.Value);
        map.put("Reverse", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.ReverseStreamer>.Value);
        map.put("Root", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.RootStreamer>.Value);
        map.put("SnapshotFn", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.SnapshotFnStreamer>.Value);
        map.put("StringFn", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.StringFnStreamer>.Value);
        map.put("Subsequence", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.SubsequenceStreamer>.Value);
        map.put("Trace", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.TraceStreamer>.Value);
        map.put("TreatFn", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.TreatFnStreamer>.Value);
        map.put("XmlToJsonFn", ikvm.@internal.ClassLiteral<com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer>.Value);
    }
    
    /// <summary>
    /// For example, "Count" maps to CountStreamer and returns a new CountStreamer. A name with no
    /// entry, such as "Sum", makes map.get return null, and the method returns null without
    /// throwing.
    /// </summary>
    public static StreamingAdjunct getStreamingAdjunct(String name)
    {
        try
        {
            java.lang.Class adjunctClass = (java.lang.Class)map.get(name);
            // The cast to StreamingAdjunct is outside the catch clauses, so a registered class
            // that does not implement it throws ClassCastException directly.
            return adjunctClass == null ? null : (StreamingAdjunct)adjunctClass.newInstance(getCallerID());
        }
        catch (java.lang.InstantiationException e)
        {
            // Both reflective failures are rethrown as AssertionError, which is an Error, so
            // callers need no checked handling and never get null for a registered name.
            throw new java.lang.AssertionError(e);
        }
        catch (java.lang.IllegalAccessException e)
        {
            throw new java.lang.AssertionError(e);
        }
    }
    
    /// <summary>
    /// Lazily creates the single caller identity and returns the same object on later calls.
    /// </summary>
    internal static ikvm.@internal.CallerID getCallerID()
    {
        if (callerID == null)
        {
            callerID = new StreamerMapCallerID();
        }
        return callerID;
    }

    /// <summary>
    /// Has no members, so only its type carries meaning as the identity passed to
    /// Class.newInstance.
    /// </summary>
    private sealed class StreamerMapCallerID : ikvm.@internal.CallerID
    {
        internal StreamerMapCallerID()
        {
        }
    }
}
}
