/*
 * Keeps a Java instrumentation agent's Instrumentation object, and any agent arguments, in the
 * JVM-wide system properties under fixed UUID keys. premain writes them and getInstrumentation
 * reads the Instrumentation back from any instance. The static constructor must set the keys
 * before either method runs.
 */
using System;
namespace net.sf.saxon.dotnet
{
	public class InstrumentHook : global::java.lang.Object
	{
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static object AGENT_ARGS_KEY;
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static object INSTRUMENTATION_KEY;
		[global::System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}
		[global::IKVM.Attributes.LineNumberTable(5)]
		public InstrumentHook()
		{
		}
		[global::IKVM.Attributes.NameSig("premain", "(Ljava.lang.String;Ljava.lang.instrument.Instrumentation;)V")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 140, 84, 99, 145, 127, 10 })]
		public static void premain(string agentArgs, object inst)
		{
			// The cast throws when inst is not an Instrumentation, so nothing is stored in that
			// case.
			global::IKVM.Runtime.ByteCodeHelper.DynamicCast(inst, typeof(global::net.sf.saxon.dotnet.InstrumentHook).TypeHandle, "java.lang.instrument.Instrumentation");
			// Null arguments are skipped because the Properties table rejects null values.
			if (agentArgs != null)
			{
				java.util.Properties p = global::java.lang.System.getProperties();
				p.put(AGENT_ARGS_KEY, agentArgs);
			}
			java.util.Properties p_1 = global::java.lang.System.getProperties();
			p_1.put(INSTRUMENTATION_KEY, inst);
		}
		[global::IKVM.Attributes.LineNumberTable(15)]
		[global::IKVM.Attributes.NameSig("getInstrumentation", "()Ljava.lang.instrument.Instrumentation;")]
		public virtual object getInstrumentation()
		{
			// When premain has not run, the property lookup finds nothing and yields null.
			return global::IKVM.Runtime.ByteCodeHelper.DynamicCast(global::java.lang.System.getProperties().get(INSTRUMENTATION_KEY), typeof(global::net.sf.saxon.dotnet.InstrumentHook).TypeHandle, "java.lang.instrument.Instrumentation");
		}
		[global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 162, 175 })]
		static InstrumentHook()
		{
			// The keys are fixed values, so the writer and the reader always meet the same
			// entries.
			AGENT_ARGS_KEY = global::java.util.UUID.fromString("887b43f3-c742-4b87-978d-70d2db74e40e");
			INSTRUMENTATION_KEY = global::java.util.UUID.fromString("214ac54a-60a5-417e-b3b8-772e80a16667");
		}
	}
}
