namespace com.weldelia.bytecode.util
{
	/// <summary>
	/// This class extends org.objectweb.asm.commons.GeneratorAdapter, and provides some
	/// useful methods in its own right as well as those it inherits.
	/// </summary>
	public class Generator : org.objectweb.asm.commons.GeneratorAdapter
	{
		/// <summary>
		/// Warning: an empty array for "no parameters" is needed when calling
		/// java.lang.Class#getDeclaredMethod etc. Do not use the null instead
		/// which looks more natural. Using null will match any parameters and so
		/// cause unpredictable results when the required method has zero parameters
		/// but there is another method of that name with some parameters.
		/// </summary>
		private static readonly java.lang.Class[] EMPTY_CLASS_ARRAY = new java.lang.Class[0];

		/// <summary>
		/// Tells Generator_Adapter that the class on the top of stack is of class
		/// java.lang.class that has already been pushed on the stack. Effects of
		/// method: pops java.lang.class off the stack and pushes insures that the
		/// top of stack is of class java.lang.class (an runtime exception is thrown
		/// if this is not the case).
		/// </summary>
		/// <param name="theClass">the java.lang.class type</param>
		public virtual void checkClass(java.lang.Class theClass)
		{
			// CHECKCAST applies only to reference types, so primitives are rejected before any
			// instruction is emitted.
			if (theClass.isPrimitive())
			{
				throw new java.lang.AssertionError("Cannot do checkClass against a primitive type");
			}
			base.checkCast(org.objectweb.asm.Type.getType(theClass));
		}

		/// <summary>
		/// Calls a non-static method via invokeInterface or invokeVirtual.
		/// If theClass is an interface invokeInterface is called, else
		/// invokeVirtual is called.
		/// </summary>
		/// <param name="theClass">the class that the method is called against</param>
		/// <param name="methodName">the name of the method being called</param>
		/// <param name="argTypes">the parameter types of the method being called</param>
		/// <exception cref="java.lang.AssertionError">if such a method is not found within the given class.</exception>
		public virtual void invokeInstanceMethod(java.lang.Class theClass, string methodName, params java.lang.Class[] argTypes)
		{
			if (theClass.isPrimitive())
			{
				throw new java.lang.AssertionError("Cannot invoke instance methods on a primitive type");
			}
			try
			{
				// getMethod finds only public methods, including inherited ones, and matches
				// argTypes exactly against the declared parameter types.
				java.lang.reflect.Method method = theClass.getMethod(methodName, argTypes);
				if (java.lang.reflect.Modifier.isStatic(method.getModifiers() & java.lang.reflect.Modifier.STATIC))
				{
					throw new java.lang.NoSuchMethodException("Method " + methodName + "is static");
				}
				// Methods declared on an interface must be called with invokeInterface. The JVM
				// rejects invokeVirtual against an interface type.
				if (theClass.isInterface())
				{
					invokeInterface(org.objectweb.asm.Type.getType(theClass), org.objectweb.asm.commons.Method.getMethod(method));
				}
				else
				{
					invokeVirtual(org.objectweb.asm.Type.getType(theClass), org.objectweb.asm.commons.Method.getMethod(method));
				}
			}
			catch (java.lang.NoSuchMethodException nsme)
			{
				// Lookup failures, including a static match, surface as AssertionError, so code
				// generation stops at once.
				throw new java.lang.AssertionError(nsme);
			}
		}

		/// <summary>
		/// Goto a label
		/// </summary>
		/// <param name="labelInfo">the label to go to</param>
		public virtual void goTo(LabelInfo labelInfo)
		{
			base.goTo(labelInfo.label());
		}

		/// <summary>
		/// push a null object on the stack
		/// </summary>
		public virtual void pushNull()
		{
			// The cast selects the push(String) overload, which emits ACONST_NULL for null.
			this.push((string)null);
		}


		/// <summary>
		/// Invoke a java constructor given the specified parameter types.
		/// The generator has already generated the parameters via loadLocal or
		/// lock stepping.
		/// </summary>
		/// <param name="theClass">the java class whose constructor will be called</param>
		/// <param name="argTypes">the class types of the constructors parameters</param>
		/// <exception cref="java.lang.AssertionError">if no such contructor exists</exception>
		public virtual void invokeConstructor(java.lang.Class theClass, params java.lang.Class[] argTypes)
		{
			if (theClass.isPrimitive())
			{
				throw new java.lang.AssertionError("Cannot instantiate a primitive type");
			}
			try
			{
				// The uninitialized instance (NEW, then DUP to keep a copy) and the arguments must
				// already be on the stack. With no argTypes, params passes an empty array, so only
				// the no-argument constructor matches.
				base.invokeConstructor(org.objectweb.asm.Type.getType(theClass), org.objectweb.asm.commons.Method.getMethod(theClass.getConstructor(argTypes)));
			}
			catch (java.lang.NoSuchMethodException nsme)
			{
				throw new java.lang.AssertionError(nsme);
			}
		}

		/// <summary>
		/// Calls a static method via invokeStatic.
		/// </summary>
		/// <param name="theClass">the class that the method is called against</param>
		/// <param name="methodName">the name of the method being called</param>
		/// <param name="argTypes">the parameter types of the method being called</param>
		/// <exception cref="java.lang.AssertionError">if such a method is not found within the given class.</exception>
		public virtual void invokeStaticMethod(java.lang.Class theClass, string methodName, params java.lang.Class[] argTypes)
		{
			try
			{
				java.lang.reflect.Method method = theClass.getMethod(methodName, argTypes);
				// An instance method with the same name and parameters is reported as missing
				// rather than emitted as a static call.
				if (java.lang.reflect.Modifier.isStatic(method.getModifiers() & java.lang.reflect.Modifier.STATIC))
				{
					invokeStatic(org.objectweb.asm.Type.getType(theClass), org.objectweb.asm.commons.Method.getMethod(method));
				}
				else
				{
					throw new java.lang.NoSuchMethodException();
				}
			}
			catch (java.lang.NoSuchMethodException nsme)
			{
				throw new java.lang.AssertionError(nsme);
			}
		}

		/// <summary>
		/// Add a comment
		/// </summary>
		/// <param name="compiler">the compiler service object</param>
		/// <param name="message">the comment being placed in byte code</param>
		public virtual void addComment(CompilerService compiler, string message)
		{
			if (compiler.isDebugByteCode())
			{
				NamedLabel startLabel = new NamedLabel();
				startLabel.setName("%" + message);
				// A label emits no instruction, so the comment costs nothing in the generated code
				// and is placed only when debug bytecode is on.
				base.visitLabel(startLabel);
			}
		}

		/// <summary>
		/// Store result into a java class variable
		/// </summary>
		/// <param name="local">the variable in which to store the result</param>
		public override void storeLocal(int local)
		{
			// Slots below firstLocal hold this and the parameters. checkLocal rejects them here,
			// so those go through storeArgOrLocal.
			checkLocal(local);
			base.storeLocal(local);
		}

		/// <summary>
		/// load the variable from the java class
		/// </summary>
		/// <param name="local">the variable in which to store the result</param>
		public override void loadLocal(int local)
		{
			checkLocal(local);
			base.loadLocal(local);
		}

		/// <summary>
		/// Test and branch based on instance test
		/// </summary>
		/// <param name="theClass">the class to perform the instanceof operation on</param>
		/// <param name="label">the jump to branch to if operand is NOT an instance</param>
		public virtual void ifNotInstance(java.lang.Class theClass, LabelInfo label)
		{
			// INSTANCEOF consumes the reference and leaves 1 or 0, and IFEQ branches on 0. Dup
			// first if the reference is still needed.
			instanceOf(org.objectweb.asm.Type.getType(theClass));
			ifZCmp(org.objectweb.asm.Opcodes.IFEQ, label.label());
		}

		/// <summary>
		/// If top of stack is false then goto label
		/// </summary>
		/// <param name="label">where to goto if false</param>
		public virtual void ifFalse(LabelInfo label)
		{
			// Expects an int, with 0 for false. IFEQ pops it whether or not it jumps.
			ifZCmp(org.objectweb.asm.Opcodes.IFEQ, label.label());
		}

		/// <summary>
		/// Assigns the next available (not yet used) slot in the current generator
		/// frame and returns its number.
		/// </summary>
		/// <param name="theClass">the class object representing the java primitive type for the slot</param>
		/// <returns>the slot in the generator frame available for allocation</returns>
		public virtual int newLocal(java.lang.Class theClass)
		{
			// Type.getType accepts primitive and reference classes alike, and a long or double
			// local takes two slots.
			return base.newLocal(org.objectweb.asm.Type.getType(theClass));
		}

		/// <summary>
		/// Same as the asm @link org.objectweb.asm.Generator_Adapter#newInstance method
		/// except you pass a java.lang.Class object instead of an asm Type
		/// </summary>
		/// <param name="theClass">the java class to instantiate</param>
		public virtual void newInstance(java.lang.Class theClass)
		{
			// NEW takes only a class type, so primitives are rejected first.
			if (theClass.isPrimitive())
			{
				throw new java.lang.AssertionError("Cannot instantiate a primitive type");
			}
			base.newInstance(org.objectweb.asm.Type.getType(theClass));
		}

		/// <summary>
		/// If top of stack is true then goto label
		/// </summary>
		/// <param name="label">the label to goto if top of stack is true</param>
		public virtual void ifTrue(LabelInfo label)
		{
			ifZCmp(org.objectweb.asm.Opcodes.IFNE, label.label());
		}

		/// <summary>
		/// Test and branch based on instance test
		/// </summary>
		/// <param name="theClass">the class to perform the instanceof operation on</param>
		/// <param name="label">the label to goto if operand is an instance</param>
		public virtual void ifInstance(java.lang.Class theClass, LabelInfo label)
		{
			// Same as ifNotInstance but with IFNE, so the branch is taken on 1.
			instanceOf(org.objectweb.asm.Type.getType(theClass));
			ifZCmp(org.objectweb.asm.Opcodes.IFNE, label.label());
		}

		/// <summary>
		/// Get a static variable from a class.
		/// </summary>
		/// <param name="theClass">the class to retrieve</param>
		/// <param name="fieldName">the named field to get from the class</param>
		/// <param name="fieldClass">the class object describing the static field</param>
		public virtual void getStaticField(java.lang.Class theClass, string fieldName, java.lang.Class fieldClass)
		{
			// There is no reflection lookup here, so fieldClass must be exactly the declared type
			// or the field reference will not resolve at run time.
			getStatic(org.objectweb.asm.Type.getType(theClass), fieldName, org.objectweb.asm.Type.getType(fieldClass));
		}

		/// <summary>
		/// Method used to register try catch exceptions
		/// </summary>
		/// <param name="start">the label marking the start of the block to test</param>
		/// <param name="end">the label marking the end of the block to test</param>
		/// <param name="handler">the label marking where to jump to on an exception</param>
		/// <param name="type">Type being checked</param>
		public virtual void visitTryCatchBlock(LabelInfo start, LabelInfo end, LabelInfo handler, string type)
		{
			// An exception table entry refers to these labels without any jump instruction, so
			// each one is flagged as referenced here.
			start.wasReferenced = true;
			end.wasReferenced = true;
			handler.wasReferenced = true;
			base.visitTryCatchBlock(start.label(), end.label(), handler.label(), type);
		}

		/// <summary>
		/// write out a message if debug is true
		/// </summary>
		/// <param name="compiler">compiler service object</param>
		/// <param name="message">message to show</param>
		public virtual void showMessage(CompilerService compiler, string message)
		{
			if (compiler.isDebugByteCode())
			{
				// The message is pushed through the compiler's current generator, but the call is
				// emitted through this one. The two must be the same instance, or the push and the
				// call land in different methods. The other show methods rely on the same rule.
				Generator generator = compiler.getCurrentGenerator();
				generator.push(message);
				this.invokeStaticMethod(typeof(ByteCodeTrace), "showMessage", typeof(string));
			}
		}

		/// <summary>
		/// Main constructor for our Generator class
		/// </summary>
		/// <param name="access">binary or'ing of method access properties</param>
		/// <param name="method">method info</param>
		/// <param name="exceptions">an array containing method Exceptions that can be thrown</param>
		/// <param name="cv">ClassVisitor object</param>
		public Generator(int access, org.objectweb.asm.commons.Method method, org.objectweb.asm.Type[] exceptions, org.objectweb.asm.ClassVisitor cv) : base(access, method, null, exceptions, cv)
		{
		}

		/// <summary>
		/// Generates the instruction to jump to a label. The instruction used is (in
		/// order of preference): IFNULL, IFNONNULL, or any variant of an IF_ICMP. If
		/// a comparison instruction is used, it usually takes two operands on the
		/// stack, however IFNULL and IFNONNULL only take one operand on the stack.
		/// <para>
		/// Format of the method: The operands, if any, must be on the operand stack.
		/// The behavior of the method is causing 'mode' to be performed on 'type' and
		/// to branch to 'label' if true. This method does not alter the two top most
		/// operands on the stack. The network for branching is as follows: If any
		/// integer type (byte, short, int, or long) and mode is EQ, NE, LT, GE, GT,
		/// or LE then IF_ICMPxx is used If mode is EQ or NE and any reference type
		/// (object, array, etc) then IF_ACMPxx is used Failing those two steps, if
		/// mode is EQ or NE, and there is a null on the stack then IFNULL or
		/// IFNONNULL is used If mode is EQ or NE, and type is double, float, or long
		/// then [D,F,or L]CMP[L,G], I[EQ or NE] are performed, following by a branch
		/// to the label No matching cases means an illegal mode and call type
		/// combination: a IllegalArgumentException is thrown
		/// </para>
		/// </summary>
		/// <param name="type">operand types to compare</param>
		/// <param name="mode"> comparison operator between top two stack elements</param>
		/// <param name="label">where to branch if comparison is true</param>
		public override void ifCmp(org.objectweb.asm.Type type, int mode, org.objectweb.asm.Label label)
		{
			int intOp = -1;
			switch (type.getSort())
			{
				case org.objectweb.asm.Type.LONG:
				{
					// LCMP leaves -1, 0 or 1 and then falls out of the switch, where the final
					// jump tests that single int against zero.
					mv.visitInsn(org.objectweb.asm.Opcodes.LCMP);
					break;
				}

				case org.objectweb.asm.Type.DOUBLE:
				{
					// DCMPL yields -1 when either operand is NaN and DCMPG yields 1, so every
					// ordered test fails on NaN. For 2.0 GT NaN, DCMPL gives -1 and the IFGT
					// emitted below is not taken.
					mv.visitInsn((mode == org.objectweb.asm.commons.GeneratorAdapter.GE || mode == org.objectweb.asm.commons.GeneratorAdapter.GT) ? org.objectweb.asm.Opcodes.DCMPL : org.objectweb.asm.Opcodes.DCMPG);
					break;
				}

				case org.objectweb.asm.Type.FLOAT:
				{
					// Same NaN rule as for double: FCMPL for GE and GT, FCMPG otherwise, so NaN
					// never satisfies an ordered comparison.
					mv.visitInsn((mode == org.objectweb.asm.commons.GeneratorAdapter.GE || mode == org.objectweb.asm.commons.GeneratorAdapter.GT) ? org.objectweb.asm.Opcodes.FCMPL : org.objectweb.asm.Opcodes.FCMPG);
					break;
				}

				case org.objectweb.asm.Type.ARRAY:
				case org.objectweb.asm.Type.OBJECT:
				{
					if (mode == org.objectweb.asm.commons.GeneratorAdapter.EQ)
					{
						mv.visitJumpInsn(org.objectweb.asm.Opcodes.IF_ACMPEQ, label);
					}
					else
					{
						if (mode == org.objectweb.asm.commons.GeneratorAdapter.NE)
						{
							mv.visitJumpInsn(org.objectweb.asm.Opcodes.IF_ACMPNE, label);
						}
						else
						{
							throw new java.lang.IllegalArgumentException("Bad comparison for type " + type);
						}
					}
					// Returns so the one-operand jump at the end is not emitted as well.
					// References support only EQ and NE.
					return;
				}

				default:
				{
					// int, short, char, byte, boolean
					switch (mode)
					{
						case org.objectweb.asm.commons.GeneratorAdapter.EQ:
						{
							intOp = org.objectweb.asm.Opcodes.IF_ICMPEQ;
							break;
						}

						case org.objectweb.asm.commons.GeneratorAdapter.NE:
						{
							intOp = org.objectweb.asm.Opcodes.IF_ICMPNE;
							break;
						}

						case org.objectweb.asm.commons.GeneratorAdapter.GE:
						{
							intOp = org.objectweb.asm.Opcodes.IF_ICMPGE;
							break;
						}

						case org.objectweb.asm.commons.GeneratorAdapter.LT:
						{
							intOp = org.objectweb.asm.Opcodes.IF_ICMPLT;
							break;
						}

						case org.objectweb.asm.commons.GeneratorAdapter.LE:
						{
							intOp = org.objectweb.asm.Opcodes.IF_ICMPLE;
							break;
						}

						case org.objectweb.asm.commons.GeneratorAdapter.GT:
						{
							intOp = org.objectweb.asm.Opcodes.IF_ICMPGT;
							break;
						}
					}
					// Both int operands are consumed by the two-operand IF_ICMP jump, so no
					// compare instruction precedes it.
					mv.visitJumpInsn(intOp, label);
					return;
				}
			}
			// Reached only for long, double and float. Mode is one of GeneratorAdapter's EQ..LE
			// constants, which equal the IFEQ..IFLE opcodes, so it can be emitted directly as a
			// one-operand jump.
			mv.visitJumpInsn(mode, label);
		}

		/// <param name="n">the number of parameters on the stack to concatenate into a single String</param>
		public virtual void concatenateStrings(int n)
		{
			// Every operand must be a java.lang.String, because the emitted constructor, append
			// and insert calls all take String descriptors. The result is one String in place of
			// the n operands.
			switch (n)
			{
				case 0:
				{
					break;
				}

				// With one string, the value already on the stack is the result, so nothing is
				// emitted.
				case 1:
				{
					break;
				}

				case 2:
				{
					// For a, b the stack becomes b, a, then sb, b, a, sb after NEW and DUP_X2. The
					// constructor consumes sb and a, and append consumes b, leaving the one
					// builder for toString to give a+b.
					swap();
					newInstance(typeof(java.lang.StringBuilder));
					dupX2();
					swap();
					invokeConstructor(typeof(java.lang.StringBuilder), typeof(string));
					invokeInstanceMethod(typeof(java.lang.StringBuilder), "append", typeof(string));
					invokeInstanceMethod(typeof(object), "toString");
					break;
				}

				case 3:
				{
					// For a, b, c the stack becomes c, b, a beneath an empty builder. Each
					// swap/append pair then takes the next string up, so a, b and c are appended
					// in their original order.
					dupX2();
					pop();
					swap();
					newInstance(typeof(java.lang.StringBuilder));
					dup();
					invokeConstructor(typeof(java.lang.StringBuilder));
					swap();
					invokeInstanceMethod(typeof(java.lang.StringBuilder), "append", typeof(string));
					swap();
					invokeInstanceMethod(typeof(java.lang.StringBuilder), "append", typeof(string));
					swap();
					invokeInstanceMethod(typeof(java.lang.StringBuilder), "append", typeof(string));
					invokeInstanceMethod(typeof(object), "toString");
					break;
				}

				default:
				{
					// The builder is seeded with the topmost string, and each loop pass prepends
					// the next one down with insert(0, s). For a, b, c, d the builder holds d, cd,
					// bcd, abcd.
					newInstance(typeof(java.lang.StringBuilder));
					dupX1();
					swap();
					invokeConstructor(typeof(java.lang.StringBuilder), typeof(string));
					// Runs n-1 times. Each pass swaps the builder under the next string, pushes
					// index 0 and swaps again, so the stack reads builder, 0, string for
					// insert(int, String).
					for (int i = 1; i < n; i++)
					{
						swap();
						push(0);
						swap();
						invokeInstanceMethod(typeof(java.lang.StringBuilder), "insert", java.lang.Integer.TYPE, typeof(string));
					}
					invokeInstanceMethod(typeof(object), "toString");
					break;
				}
			}
		}

		/// <summary>
		/// jump to a label if same object
		/// </summary>
		/// <param name="label">where to jump if the same object</param>
		public virtual void ifSameObject(LabelInfo label)
		{
			//A=B jump to label
			mv.visitJumpInsn(org.objectweb.asm.Opcodes.IF_ACMPEQ, label.label());
		}

		/// <summary>
		/// show a variable
		/// </summary>
		/// <param name="compiler"></param>
		/// <param name="label">the name or reason the variable is being displayed</param>
		public virtual void showObject(CompilerService compiler, string label)
		{
			if (compiler.isDebugByteCode())
			{
				Generator generator = compiler.getCurrentGenerator();
				// This first dup keeps the inspected value beneath the trace arguments, so it is
				// still on the stack once tracing is done.
				generator.dup();
				generator.push(label);
				generator.swap();
				generator.dup();
				GeneratedMethodInfo method = compiler.getCurrentMethod();
				LabelInfo nullCheck = method.newLabel("nullCheck");
				LabelInfo exitCheck = method.newLabel("exitShowObject");
				generator.ifNonNull(nullCheck.label());
				generator.invokeInstanceMethod(typeof(object), "toString");
				invokeStaticMethod(typeof(ByteCodeTrace), "showObjectVariable", typeof(string), typeof(string));
				generator.goTo(exitCheck);
				method.placeLabel(nullCheck);
				generator.pop();
				generator.push("null");
				invokeStaticMethod(typeof(ByteCodeTrace), "showObjectVariable", typeof(string), typeof(string));
				method.placeLabel(exitCheck);
			}
		}

		/// <summary>
		/// Calls INVOKESPECIAL for the primary constructor method.
		/// </summary>
		/// <param name="theClass">class to invoke default constructor, theClass.init()V</param>
		/// <exception cref="java.lang.AssertionError">if a default constructor does not exist</exception>
		public virtual void invokeDefaultConstructor(java.lang.Class theClass)
		{
			// Unlike invokeConstructor, this emits NEW and DUP itself and leaves one initialized
			// instance. EMPTY_CLASS_ARRAY restricts getConstructor to the no-argument constructor.
			base.newInstance(org.objectweb.asm.Type.getType(theClass));
			dup();
			try
			{
				base.invokeConstructor(org.objectweb.asm.Type.getType(theClass), org.objectweb.asm.commons.Method.getMethod(theClass.getConstructor(EMPTY_CLASS_ARRAY)));
			}
			catch (java.lang.NoSuchMethodException nsme)
			{
				throw new java.lang.AssertionError(nsme);
			}
		}

		/// <summary>
		/// if !(A = B) goto
		/// </summary>
		/// <param name="label">the label to jump to if not the same object</param>
		public virtual void ifNotSameObject(LabelInfo label)
		{
			//A!=B jump to label
			mv.visitJumpInsn(org.objectweb.asm.Opcodes.IF_ACMPNE, label.label());
		}

		/// <summary>
		/// show a variable
		/// </summary>
		/// <param name="compiler">compiler service object</param>
		/// <param name="name">the name or reason the variable is being displayed</param>
		/// <param name="slot">the local variable slot the object resides in</param>
		public virtual void showObjectVariable(CompilerService compiler, string name, int slot)
		{
			if (compiler.isDebugByteCode())
			{
				Generator generator = compiler.getCurrentGenerator();
				generator.push(name);
				// Unlike the int and long variants, the slot may also be a parameter.
				generator.loadArgOrLocal(slot);
				generator.invokeInstanceMethod(typeof(object), "toString");
				invokeStaticMethod(typeof(ByteCodeTrace), "showObjectVariable", typeof(string), typeof(string));
			}
		}

		/// <param name="slot">the value is either a parameter or a local variables.
		/// This method determines which and calls the appropriate method.</param>
		public virtual void loadArgOrLocal(int slot)
		{
			// Sends slots below firstLocal to loadArg, since loadLocal would reject them through
			// checkLocal.
			if (slot < firstLocal)
			{
				loadArg(slot);
			}
			else
			{
				loadLocal(slot);
			}
		}

		/// <param name="slot">the value is either a parameter or a local variables.
		/// This method determines which and calls the appropriate method.</param>
		public virtual void storeArgOrLocal(int slot)
		{
			if (slot < firstLocal)
			{
				storeArg(slot);
			}
			else
			{
				storeLocal(slot);
			}
		}

		/// <summary>
		/// Get an instance variable from a class.
		/// </summary>
		/// <param name="theClass">the class to retrieve the variable from</param>
		/// <param name="fieldName">the named field to get</param>
		/// <exception cref="java.lang.AssertionError">if an instance variable is not found</exception>
		public virtual void getInstanceField(java.lang.Class theClass, string fieldName)
		{
			try
			{
				// getField finds only public fields, including inherited ones. The descriptor
				// comes from the field's declared type.
				getField(org.objectweb.asm.Type.getType(theClass), fieldName, org.objectweb.asm.Type.getType(theClass.getField(fieldName).getType()));
			}
			catch (java.lang.NoSuchFieldException nsfe)
			{
				throw new java.lang.AssertionError(nsfe);
			}
		}

		/// <summary>
		/// show a long variable
		/// </summary>
		/// <param name="compiler">compiler service object</param>
		/// <param name="name">the name or reason the variable is being displayed</param>
		/// <param name="slot">the local variable slot the object resides in</param>
		public virtual void showLongVariable(CompilerService compiler, string name, int slot)
		{
			if (compiler.isDebugByteCode())
			{
				Generator generator = compiler.getCurrentGenerator();
				generator.push(name);
				// loadLocal picks the load instruction from the type recorded for the slot, so the
				// slot must hold a long to match the showLongVariable descriptor.
				generator.loadLocal(slot);
				invokeStaticMethod(typeof(ByteCodeTrace), "showLongVariable", typeof(string), java.lang.Long.TYPE);
			}
		}

		/// <summary>
		/// If not a local then error
		/// </summary>
		/// <param name="local">the local variable stack space we need to check</param>
		/// <exception cref="java.lang.IllegalArgumentException">if the slot number is below the first local variable slot</exception>
		private void checkLocal(int local)
		{
			// firstLocal is the first slot after this and the parameters. For local 1 with
			// firstLocal 3 the message reads "local (1) is < firstLocal (3)".
			if (local < firstLocal)
			{
				throw new java.lang.IllegalArgumentException("local (" + local + ") is < firstLocal (" + firstLocal + ")");
			}
		}

		/// <summary>
		/// show an integer variable
		/// </summary>
		/// <param name="compiler">compiler service object</param>
		/// <param name="name">the name or reason the variable is being displayed</param>
		/// <param name="slot">the local variable slot the object resides in</param>
		public virtual void showIntVariable(CompilerService compiler, string name, int slot)
		{
			if (compiler.isDebugByteCode())
			{
				Generator generator = compiler.getCurrentGenerator();
				generator.push(name);
				// The slot must hold an int, for the same reason as in showLongVariable.
				generator.loadLocal(slot);
				invokeStaticMethod(typeof(ByteCodeTrace), "showIntVariable", typeof(string), java.lang.Integer.TYPE);
			}
		}

		/// <param name="local">the local variable stack space we need to check</param>
		/// <exception cref="java.lang.IllegalArgumentException">if the slot number is below the first local variable slot</exception>
		public override org.objectweb.asm.Type getLocalType(int local)
		{
			// Applies the same slot rule as loadLocal and storeLocal.
			checkLocal(local);
			return base.getLocalType(local);
		}
	}
}
