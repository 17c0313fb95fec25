using System.Buffers.Binary;
using System.Reflection;
using Xunit;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using com.weldelia.ee.bytecode.util;

namespace Weldelia.Tests;

/// <summary>
/// The bytecode job, behind its check (isGenerateByteCode): the optimizer hands a tree to the
/// configuration's compiler service, which writes a class file; loading it needs a Java VM.
/// </summary>
public class BytecodeTests
{
	/// <summary>
	/// Gives the node a line of a fixed module, so the generated code gets a LineNumberTable entry
	/// for it.
	/// </summary>
	private static T At<T>(T expr, int line) where T : Expression
	{
		expr.setLocation(new ExplicitLocation("file:/bytecode.xq", line, 1));
		return expr;
	}

	[Fact]
	public void AComparisonCompilesToAClassFileWithItsInstructionsAndLine()
	{
		var config = new com.weldelia.config.EnterpriseConfiguration();
		// The check gives false for this configuration, so the test calls compileToByteCode
		// directly, past it.
		Assert.False(config.isGenerateByteCode(50));
		// 3 lt 4, as the parser and type checker would leave it.
		var lt = At(new ValueComparison(At(new Literal(new net.sf.saxon.value.Int64Value(3)), 7), Token.FLT,
			At(new Literal(new net.sf.saxon.value.Int64Value(4)), 7)), 7);
		CompilerService service = config.makeCompilerService(50);
		// Compiling ends in this error, caused by UnsupportedOperationException, after the method
		// is written; the private classWriter field of the current class still holds its bytes.
		var end = Assert.Throws<java.lang.AssertionError>(() =>
			new com.weldelia.ee.optim.OptimizerEE(config).compileToByteCode(service, lt, "lt", Expression.EVALUATE_METHOD));
		Assert.IsType<java.lang.UnsupportedOperationException>(end.getCause());

		var writer = (org.objectweb.asm.ClassWriter)typeof(CompilerService.GeneratedClassInfo)
			.GetField("classWriter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service.getCurrentClass());
		var file = new ClassFile(writer.toByteArray());
		Assert.Equal(49, file.Major);
		Assert.Equal("com/weldelia/ee/bytecode/GeneratedCode", file.Super);
		var (code, lines) = file.Methods["evaluateItem"];
		// The expression's line begins with its first instruction: ldc2_w 3, l2i, ldc2_w 4, l2i,
		// if_icmplt to iconst_1, else goto iconst_0.
		var (at, line) = Assert.Single(lines);
		Assert.Equal(7, line);
		Assert.Equal(0x14, code[at]);
		// ldc2_w takes a two-byte constant pool index, so the l2i after it sits at at+3.
		Assert.Equal(3L, file.Longs[BinaryPrimitives.ReadUInt16BigEndian(code.AsSpan(at + 1))]);
		Assert.Equal(0x88, code[at + 3]);
		Assert.Equal(0x14, code[at + 4]);
		Assert.Equal(4L, file.Longs[BinaryPrimitives.ReadUInt16BigEndian(code.AsSpan(at + 5))]);
		Assert.Equal(new byte[] { 0x88, 0xa1 }, code[(at + 7)..(at + 9)]);
		// Branch offsets are signed and counted from the branch's own opcode: if_icmplt sits at
		// at+8 and goto at at+11.
		Assert.Equal(0x04, code[at + 8 + BinaryPrimitives.ReadInt16BigEndian(code.AsSpan(at + 9))]);
		Assert.Equal(0xa7, code[at + 11]);
		Assert.Equal(0x03, code[at + 11 + BinaryPrimitives.ReadInt16BigEndian(code.AsSpan(at + 12))]);
	}

	/// <summary>The parts of a class file that the test reads: version, super class, long
	/// constants, and each method's code with its line numbers.</summary>
	private class ClassFile
	{
		public int Major;
		public string Super;
		public Dictionary<int, long> Longs = new();
		public Dictionary<string, (byte[] Code, List<(int, int)> Lines)> Methods = new();
		private readonly Dictionary<int, string> utf8 = new();
		private readonly Dictionary<int, int> classes = new();
		private readonly byte[] b;
		private int p;

		private int U2() => BinaryPrimitives.ReadUInt16BigEndian(b.AsSpan((p += 2) - 2));
		private int U4() => BinaryPrimitives.ReadInt32BigEndian(b.AsSpan((p += 4) - 4));

		public ClassFile(byte[] bytes)
		{
			b = bytes;
			Assert.Equal(unchecked((int)0xCAFEBABE), U4());
			U2();
			Major = U2();
			int count = U2();
			// Pool indices run from 1 to count-1; long and double entries take two indices, hence
			// their extra i++.
			for (int i = 1; i < count; i++)
			{
				int tag = b[p++];
				switch (tag)
				{
					case 1: int n = U2(); utf8[i] = System.Text.Encoding.UTF8.GetString(b, p, n); p += n; break;
					case 7: classes[i] = U2(); break;
					case 8: case 16: U2(); break;
					case 15: p += 3; break;
					case 5: Longs[i] = BinaryPrimitives.ReadInt64BigEndian(b.AsSpan(p)); p += 8; i++; break;
					case 6: p += 8; i++; break;
					// Integer, Float, the member references, NameAndType and InvokeDynamic hold
					// four bytes.
					default: p += 4; break;
				}
			}
			U2(); U2();
			Super = utf8[classes[U2()]];
			int interfaces = U2();
			p += 2 * interfaces;
			for (int fields = U2(); fields > 0; fields--)
			{
				p += 6;
				for (int a = U2(); a > 0; a--) { U2(); int length = U4(); p += length; }
			}
			for (int methods = U2(); methods > 0; methods--)
			{
				// Methods are keyed by name alone, so of same-named methods only the last one read
				// is kept.
				U2();
				string name = utf8[U2()];
				U2();
				for (int a = U2(); a > 0; a--)
				{
					string attribute = utf8[U2()];
					// Where the attribute ends; setting p to it afterwards skips whatever part of
					// it was not read.
					int end = U4() + p;
					if (attribute == "Code")
					{
						p += 4;
						int length = U4();
						byte[] code = b[p..(p + length)];
						p += length;
						int handlers = U2();
						p += 8 * handlers;
						var lines = new List<(int, int)>();
						for (int c = U2(); c > 0; c--)
						{
							string inner = utf8[U2()];
							int innerEnd = U4() + p;
							for (int l = inner == "LineNumberTable" ? U2() : 0; l > 0; l--)
							{
								lines.Add((U2(), U2()));
							}
							p = innerEnd;
						}
						Methods[name] = (code, lines);
					}
					p = end;
				}
			}
		}
	}
}
