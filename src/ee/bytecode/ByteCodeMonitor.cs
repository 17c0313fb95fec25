/*
 * Collects per-expression timing and run counts, keyed by the candidate's integer id, and prints
 * them as one XML stats element. logCompilation marks a candidate compiled once, and after that
 * logExecution counts its runs as byte code rather than interpreted. Both methods create the
 * record on first use through obtainDetails, and report walks every record in the map.
 */
using System;
namespace com.weldelia.ee.bytecode
{
	public class ByteCodeMonitor : java.lang.Object
	{
		/// <summary>
		/// Maps candidate id to its ByteCodeDetails, so candidates sharing an id share one record.
		/// </summary>
		public net.sf.saxon.z.IntHashMap stats;

public ByteCodeMonitor() : base()
{
stats = new net.sf.saxon.z.IntHashMap();
}

public virtual void report(java.io.PrintWriter w)
{
w.println("<stats unit='microseconds'>");
for (java.util.Iterator iterator = stats.valueSet().iterator(); iterator.hasNext(); )
{
ByteCodeMonitor.ByteCodeDetails d = (ByteCodeMonitor.ByteCodeDetails)iterator.next();
java.lang.StringBuilder sb = new java.lang.StringBuilder();
sb.append(" <exp ");
att(sb, "id", new java.lang.StringBuilder().append("").append(d.candidate.getId()).toString());
att(sb, "text", d.candidate.getBaseExpression().toShortString());
att(sb, "intCount", new java.lang.StringBuilder().append("").append(d.interpretedExecutions).toString());
// Long division by 1000 drops the remainder, so a total of 2999 prints as 2.
att(sb, "intTime", new java.lang.StringBuilder().append("").append(d.timeInInterpreter / 1000L).toString());
att(sb, "bcCount", new java.lang.StringBuilder().append("").append(d.byteCodeExecutions).toString());
att(sb, "bcTime", new java.lang.StringBuilder().append("").append(d.timeInByteCode / 1000L).toString());
att(sb, "compileTime", new java.lang.StringBuilder().append("").append(d.compileTime / 1000L).toString());
// The ratio is written only when both counts are positive, which avoids dividing by zero.
if (d.byteCodeExecutions > 0L && d.interpretedExecutions > 0L)
{
// The long division runs before widening to double, so averages are whole numbers: 10 over 3 runs
// gives 3.0. A ratio below 1 means the average byte-code run was quicker.
double d1 = d.timeInByteCode / d.byteCodeExecutions;
double d2 = d.timeInInterpreter / d.interpretedExecutions;
double d3 = (double)(d1 / d2);
att(sb, "ratio", java.lang.String.format(null, "%.3f", new object[]{
java.lang.Double.valueOf(d3)
}));
}
att(sb, "ebv", new java.lang.StringBuilder().append("").append(d.ebvCount).toString());
att(sb, "eval", new java.lang.StringBuilder().append("").append(d.evalCount).toString());
att(sb, "iterate", new java.lang.StringBuilder().append("").append(d.iterateCount).toString());
att(sb, "process", new java.lang.StringBuilder().append("").append(d.processCount).toString());
att(sb, "module", d.candidate.getLocation().getSystemId());
att(sb, "line", new java.lang.StringBuilder().append("").append(d.candidate.getLocation().getLineNumber()).toString());
sb.append("/>");
w.println(sb);
}
w.println("</stats>");
}

public virtual void logExecution(ByteCodeCandidate candidate, string evalMode, long time)
{
ByteCodeMonitor.ByteCodeDetails details = obtainDetails(candidate);
// The counter chosen depends on whether logCompilation has already run for this id.
if (details.isCompiled)
{
details.byteCodeExecutions++;
details.timeInByteCode += time;
}
else
{
details.interpretedExecutions++;
details.timeInInterpreter += time;
}
// A mode other than these four still adds time and a run count but no mode count.
if (java.lang.String.instancehelper_equals("ebv", evalMode))
{
details.ebvCount++;
}
else
if (java.lang.String.instancehelper_equals("eval", evalMode))
{
details.evalCount++;
}
else
if (java.lang.String.instancehelper_equals("process", evalMode))
{
details.processCount++;
}
else
if (java.lang.String.instancehelper_equals("iterate", evalMode))
{
details.iterateCount++;
}
}

public virtual void logCompilation(ByteCodeCandidate candidate, long time)
{
ByteCodeMonitor.ByteCodeDetails details = obtainDetails(candidate);
// A second compilation of the same id throws, so compileTime is set only once.
if (details.isCompiled)
{
throw new java.lang.IllegalStateException();
}
details.isCompiled = true;
details.compileTime = time;
}

private ByteCodeMonitor.ByteCodeDetails obtainDetails(ByteCodeCandidate candidate)
{
int key = candidate.getId();
ByteCodeMonitor.ByteCodeDetails result = (ByteCodeMonitor.ByteCodeDetails)stats.@get(key);
// The first lookup creates and stores a record, and later calls return that same object.
if (result == null)
{
result = new ByteCodeMonitor.ByteCodeDetails();
result.candidate = candidate;
stats.put(key, result);
}
return result;
}

private static void att(java.lang.StringBuilder sb, string name, string value)
{
sb.append(name);
sb.append("=\"");
// The ampersand is replaced first so that entities added afterwards are not escaped twice; a"b
// becomes a&quot;b.
sb.append(java.lang.String.instancehelper_replace(java.lang.String.instancehelper_replace(java.lang.String.instancehelper_replace(value, "&", "&amp;"), "\"", "&quot;"), "<", "&lt;"));
sb.append("\" ");
}

/// <summary>
/// Holds the mutable totals for one candidate.
/// </summary>
internal class ByteCodeDetails : java.lang.Object
{
internal ByteCodeCandidate candidate;
internal bool isCompiled;
internal long compileTime;
internal long interpretedExecutions;
internal long timeInInterpreter;
internal long byteCodeExecutions;
internal long timeInByteCode;
internal long ebvCount;
internal long evalCount;
internal long processCount;
internal long iterateCount;

internal ByteCodeDetails()
{
}
}
}
}
