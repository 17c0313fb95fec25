// Stand-in for the bytecode library's Type: a field or method descriptor, made from a descriptor
// string or from a .NET type named as the Java platform names it.
namespace org.objectweb.asm
{
	public class Type : java.lang.Object
	{
		public const int VOID = 0;
		public const int BOOLEAN = 1;
		public const int CHAR = 2;
		public const int BYTE = 3;
		public const int SHORT = 4;
		public const int INT = 5;
		public const int FLOAT = 6;
		public const int LONG = 7;
		public const int DOUBLE = 8;
		public const int ARRAY = 9;
		public const int OBJECT = 10;
		public const int METHOD = 11;

		public static readonly Type VOID_TYPE = new Type("V");
		public static readonly Type BOOLEAN_TYPE = new Type("Z");
		public static readonly Type CHAR_TYPE = new Type("C");
		public static readonly Type BYTE_TYPE = new Type("B");
		public static readonly Type SHORT_TYPE = new Type("S");
		public static readonly Type INT_TYPE = new Type("I");
		public static readonly Type FLOAT_TYPE = new Type("F");
		public static readonly Type LONG_TYPE = new Type("J");
		public static readonly Type DOUBLE_TYPE = new Type("D");

		private readonly string descriptor;

		private Type(string descriptor)
		{
			this.descriptor = descriptor;
		}

		public static Type getType(string typeDescriptor)
		{
			return new Type(typeDescriptor);
		}

		public static Type getObjectType(string internalName)
		{
			return new Type(internalName.StartsWith("[") ? internalName : "L" + internalName + ";");
		}

		public static Type getType(java.lang.Class c)
		{
			return new Type(getDescriptor(c));
		}

		public static Type getMethodType(string methodDescriptor)
		{
			return new Type(methodDescriptor);
		}

		public static string getInternalName(java.lang.Class c)
		{
			return getType(c).getInternalName();
		}

		public static string getDescriptor(java.lang.Class c)
		{
			global::System.Type t = c;
			if (t == typeof(void)) return "V";
			if (t == typeof(bool)) return "Z";
			if (t == typeof(char)) return "C";
			if (t == typeof(byte) || t == typeof(sbyte)) return "B";
			if (t == typeof(short)) return "S";
			if (t == typeof(int)) return "I";
			if (t == typeof(float)) return "F";
			if (t == typeof(long)) return "J";
			if (t == typeof(double)) return "D";
			if (t.IsArray) return "[" + getDescriptor(java.lang.Class.of(t.GetElementType()));
			string name = t == typeof(object) ? "java.lang.Object" : c.getName();
			return "L" + name.Replace('.', '/') + ";";
		}

		public static string getMethodDescriptor(Type returnType, params Type[] argumentTypes)
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder("(");
			foreach (Type t in argumentTypes)
			{
				sb.Append(t.descriptor);
			}
			return sb.Append(')').Append(returnType.descriptor).ToString();
		}

		public static Type[] getArgumentTypes(string methodDescriptor)
		{
			global::System.Collections.Generic.List<Type> types = new global::System.Collections.Generic.List<Type>();
			int i = 1;
			while (methodDescriptor[i] != ')')
			{
				int start = i;
				while (methodDescriptor[i] == '[') i++;
				i = methodDescriptor[i] == 'L' ? methodDescriptor.IndexOf(';', i) + 1 : i + 1;
				types.Add(new Type(methodDescriptor.Substring(start, i - start)));
			}
			return types.ToArray();
		}

		public static Type getReturnType(string methodDescriptor)
		{
			return new Type(methodDescriptor.Substring(methodDescriptor.IndexOf(')') + 1));
		}

		public virtual int getSort()
		{
			switch (descriptor[0])
			{
				case 'V': return VOID;
				case 'Z': return BOOLEAN;
				case 'C': return CHAR;
				case 'B': return BYTE;
				case 'S': return SHORT;
				case 'I': return INT;
				case 'F': return FLOAT;
				case 'J': return LONG;
				case 'D': return DOUBLE;
				case '[': return ARRAY;
				case '(': return METHOD;
				default: return OBJECT;
			}
		}

		/// <summary>The number of stack or local slots a value of this type takes.</summary>
		public virtual int getSize()
		{
			int sort = getSort();
			return sort == VOID ? 0 : (sort == LONG || sort == DOUBLE) ? 2 : 1;
		}

		public virtual string getDescriptor()
		{
			return descriptor;
		}

		public virtual string getInternalName()
		{
			return descriptor[0] == 'L' ? descriptor.Substring(1, descriptor.Length - 2) : descriptor;
		}

		public virtual string getClassName()
		{
			switch (getSort())
			{
				case VOID: return "void";
				case BOOLEAN: return "boolean";
				case CHAR: return "char";
				case BYTE: return "byte";
				case SHORT: return "short";
				case INT: return "int";
				case FLOAT: return "float";
				case LONG: return "long";
				case DOUBLE: return "double";
				case ARRAY:
					string s = getElementType().getClassName();
					for (int i = 0; i < getDimensions(); i++) s += "[]";
					return s;
				default: return getInternalName().Replace('/', '.');
			}
		}

		public virtual int getDimensions()
		{
			int i = 0;
			while (descriptor[i] == '[') i++;
			return i;
		}

		public virtual Type getElementType()
		{
			return new Type(descriptor.Substring(getDimensions()));
		}

		public virtual Type[] getArgumentTypes()
		{
			return getArgumentTypes(descriptor);
		}

		public virtual Type getReturnType()
		{
			return getReturnType(descriptor);
		}

		/// <summary>Adapts an ILOAD, ISTORE, IALOAD, IASTORE, IADD... opcode to this type.</summary>
		public virtual int getOpcode(int opcode)
		{
			int sort = getSort();
			if (opcode == 46 || opcode == 79)
			{
				switch (sort)
				{
					case BOOLEAN: case BYTE: return opcode + 5;
					case CHAR: return opcode + 6;
					case SHORT: return opcode + 7;
					case INT: return opcode;
					case FLOAT: return opcode + 2;
					case LONG: return opcode + 1;
					case DOUBLE: return opcode + 3;
					default: return opcode + 4;
				}
			}
			switch (sort)
			{
				case VOID: return opcode + 5;
				case BOOLEAN: case BYTE: case CHAR: case SHORT: case INT: return opcode;
				case FLOAT: return opcode + 2;
				case LONG: return opcode + 1;
				case DOUBLE: return opcode + 3;
				default: return opcode + 4;
			}
		}

		public override bool equals(object o)
		{
			return o is Type && ((Type)o).descriptor == descriptor;
		}

		public override int hashCode()
		{
			return descriptor.GetHashCode();
		}

		public override string toString()
		{
			return descriptor;
		}
	}
}
