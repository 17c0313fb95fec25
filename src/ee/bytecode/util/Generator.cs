/*
 * Emits JVM bytecode for one generated method by extending ASM's GeneratorAdapter with helpers
 * that take java.lang.Class objects instead of ASM Types. Constructors, methods and fields are
 * resolved by reflection, and any failed lookup becomes an unchecked AssertionError at generation
 * time. Jumps take LabelInfo objects, whose label() call records that the label was referenced.
 * Local-variable overrides reject slots in the argument area, which the ArgOrLocal helpers route
 * to loadArg or storeArg instead. The show* and addComment helpers emit nothing unless the
 * CompilerService reports debug bytecode mode, and then add trace calls to ByteCodeTrace.
 */
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.bytecode.util {
    public class Generator : org.objectweb.asm.commons.GeneratorAdapter {
        
        /// <summary>
        /// Exception names, in the slash-separated internal form that ASM's visitMethod expects,
        /// declared by methods built with throwsXPathException set; assigned in the static
        /// constructor.
        /// </summary>
        private static string[] exceptionList;
        
        /// <summary>
        /// Zero-length parameter-type array that invokeDefaultConstructor passes to getConstructor
        /// to find the public no-argument constructor.
        /// </summary>
        private static global::java.lang.Class[] EMPTY_CLASS_ARRAY;
        
        /// <summary>
        /// Starts a method on the class visitor; when throwsXPathException is set, the method
        /// declares that it throws XPathException.
        /// </summary>
        public Generator(int access, global::org.objectweb.asm.commons.Method method, bool throwsXPathException, global::org.objectweb.asm.ClassVisitor cv) : base(access, method, cv.visitMethod(access, method.getName(), method.getDescriptor(), null, throwsXPathException ? exceptionList : null)) {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void addComment(global::com.weldelia.ee.bytecode.util.CompilerService compiler, string message) {
            // In debug mode this places a NamedLabel named "%" plus the message, so "loop start"
            // becomes "%loop start"; visiting a label marks a position and adds no instruction, so
            // the generated code behaves the same either way.
            if (compiler.isDebugByteCode()) {
                global::com.weldelia.ee.bytecode.util.NamedLabel label = new global::com.weldelia.ee.bytecode.util.NamedLabel();
                label.setName(new global::java.lang.StringBuilder().append("%").append(message).toString());
                this.visitLabel(label);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void checkClass(global::java.lang.Class theClass) {
            // CHECKCAST leaves the reference on the stack and throws ClassCastException at run
            // time if it is not assignable; a primitive has no reference type to cast to, so it is
            // refused while generating.
            if (theClass.isPrimitive()) {
                throw new global::java.lang.AssertionError((object)"Cannot do checkClass against a primitive type");
            }
            this.checkCast(global::org.objectweb.asm.Type.getType(theClass));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void concatenateStrings(int n) {
            // Joins the top n String values on the operand stack into one String in push order and
            // leaves only that result; every path assumes each operand is a String, since append
            // and insert are resolved with String parameters.
            switch (n) {
                // With zero or one string nothing is emitted, so a lone string is already the
                // result.
                case 0:
                break;
                case 1:
                break;
                case 2:
                // For a, b with b on top: swap gives b a, NEW gives b a sb, DUP_X2 gives sb b a
                // sb, swap gives sb b sb a, the StringBuilder(String) constructor consumes sb a,
                // and append(b) plus toString leave a+b.
                this.swap();
                this.newInstance(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value);
                this.dupX2();
                this.swap();
                this.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, "append", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Object>.Value, "toString", new global::java.lang.Class[] {  });
                break;
                case 3:
                // For a, b, c: DUP_X2 and pop move c to the bottom, giving c a b, and swap gives c
                // b a. A builder from the no-arg constructor is then swapped under a, b and c in
                // turn and appended each time, giving a+b+c.
                this.dupX2();
                this.pop();
                this.swap();
                this.newInstance(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value);
                this.dup();
                this.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, new global::java.lang.Class[] {  });
                this.swap();
                this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, "append", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                this.swap();
                this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, "append", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                this.swap();
                this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, "append", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Object>.Value, "toString", new global::java.lang.Class[] {  });
                break;
                default:
                // From four strings upward, the builder is constructed from the top string. With
                // s1..s4, NEW, DUP_X1 and swap give s1 s2 s3 sb sb s4, and the constructor leaves
                // s1 s2 s3 sb.
                this.newInstance(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value);
                this.dupX1();
                this.swap();
                this.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                // Runs n-1 times, once per remaining string: swap brings the next string above the
                // builder, then push 0 and swap line up insert(0, s). For s1..s4 the contents grow
                // s4, s3s4, s2s3s4, s1s2s3s4.
                for (int i = 1; i < n; i++) {
                    this.swap();
                    this.push(0);
                    this.swap();
                    this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.StringBuilder>.Value, "insert", new global::java.lang.Class[] { java.lang.Integer.TYPE, global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                }
                this.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Object>.Value, "toString", new global::java.lang.Class[] {  });
                break;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void goTo(global::com.weldelia.ee.bytecode.util.LabelInfo labelInfo) {
            // label() flags the LabelInfo as used; the other jump helpers below reach their labels
            // the same way.
            this.goTo(labelInfo.label());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ifFalse(global::com.weldelia.ee.bytecode.util.LabelInfo label) {
            // EQ, the JVM IFEQ opcode, pops an int and jumps when it is zero.
            this.ifZCmp(EQ, label.label());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ifInstance(global::java.lang.Class theClass, global::com.weldelia.ee.bytecode.util.LabelInfo label) {
            this.instanceOf(global::org.objectweb.asm.Type.getType(theClass));
            // NE (IFNE) jumps when instanceof left 1.
            this.ifZCmp(NE, label.label());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ifNotInstance(global::java.lang.Class theClass, global::com.weldelia.ee.bytecode.util.LabelInfo label) {
            this.instanceOf(global::org.objectweb.asm.Type.getType(theClass));
            // EQ jumps when instanceof pushed 0, which also happens for a null reference, because
            // instanceof yields 0 for null.
            this.ifZCmp(EQ, label.label());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ifSameObject(global::com.weldelia.ee.bytecode.util.LabelInfo label) {
            // IF_ACMPEQ pops two references and jumps if they are the same object. It
            // is sent straight to the underlying visitor.
            this.mv.visitJumpInsn(global::org.objectweb.asm.Opcodes.IF_ACMPEQ, label.label());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ifNotSameObject(global::com.weldelia.ee.bytecode.util.LabelInfo label) {
            // IF_ACMPNE jumps if the two references differ.
            this.mv.visitJumpInsn(global::org.objectweb.asm.Opcodes.IF_ACMPNE, label.label());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ifTrue(global::com.weldelia.ee.bytecode.util.LabelInfo label) {
            // NE jumps on any nonzero int, so a boolean true (1) branches and false (0) falls
            // through.
            this.ifZCmp(NE, label.label());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void getInstanceField(global::java.lang.Class theClass, string fieldName) {
            try {
                // Class.getField finds only public fields, inherited ones included, and its
                // declared type supplies the GETFIELD descriptor; the instruction pops the owning
                // object and pushes the field's value.
                this.getField(global::org.objectweb.asm.Type.getType(theClass), fieldName, global::org.objectweb.asm.Type.getType(theClass.getField(fieldName).getType()));
            } catch (global::java.lang.NoSuchFieldException nsf) {
                // The checked exception is rethrown as an unchecked AssertionError, so callers
                // need not declare it.
                throw new global::java.lang.AssertionError((object)nsf);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void getStaticField(global::java.lang.Class theClass, string fieldName, global::java.lang.Class fieldClass) {
            // Nothing is looked up here: fieldClass goes straight into the GETSTATIC descriptor,
            // so no check is made while generating that the field exists or has that type.
            this.getStatic(global::org.objectweb.asm.Type.getType(theClass), fieldName, global::org.objectweb.asm.Type.getType(fieldClass));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void invokeConstructor(global::java.lang.Class theClass, params global::java.lang.Class[] argTypes) {
            if (theClass.isPrimitive()) {
                throw new global::java.lang.AssertionError((object)"Cannot instantiate a primitive type");
            }
            try {
                // Only the INVOKESPECIAL is emitted, for the public constructor whose parameter
                // types equal argTypes exactly; the caller must already have emitted NEW, usually
                // a DUP, and the arguments, as concatenateStrings does.
                this.invokeConstructor(global::org.objectweb.asm.Type.getType(theClass), global::org.objectweb.asm.commons.Method.getMethod(theClass.getConstructor(argTypes)));
            } catch (global::java.lang.NoSuchMethodException nsm) {
                throw new global::java.lang.AssertionError((object)nsm);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void invokeDefaultConstructor(global::java.lang.Class theClass) {
            // NEW, DUP, then the no-argument constructor call: the constructor consumes one copy
            // and leaves a single initialized instance on the stack.
            this.newInstance(global::org.objectweb.asm.Type.getType(theClass));
            this.dup();
            try {
                this.invokeConstructor(global::org.objectweb.asm.Type.getType(theClass), global::org.objectweb.asm.commons.Method.getMethod(theClass.getConstructor(EMPTY_CLASS_ARRAY)));
            } catch (global::java.lang.NoSuchMethodException nsm) {
                throw new global::java.lang.AssertionError((object)nsm);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void invokeInstanceMethod(global::java.lang.Class theClass, string methodName, params global::java.lang.Class[] argTypes) {
            if (theClass.isPrimitive()) {
                throw new global::java.lang.AssertionError((object)"Cannot invoke instance methods on a primitive type");
            }
            try {
                // getMethod matches public methods, inherited ones included, whose parameter types
                // equal argTypes exactly.
                global::java.lang.reflect.Method method = theClass.getMethod(methodName, argTypes);
                // 8 is the JVM STATIC modifier bit. A static match is refused by throwing
                // NoSuchMethodException, so it ends in the same AssertionError as a method that
                // does not exist.
                if (global::java.lang.reflect.Modifier.isStatic(method.getModifiers() & 8)) {
                    throw new global::java.lang.NoSuchMethodException(new global::java.lang.StringBuilder().append("Method ").append(methodName).append(" is static").toString());
                }
                // Methods of an interface need INVOKEINTERFACE; methods of a class, such as
                // Object.toString, use INVOKEVIRTUAL.
                if (theClass.isInterface()) {
                    this.invokeInterface(global::org.objectweb.asm.Type.getType(theClass), global::org.objectweb.asm.commons.Method.getMethod(method));
                } else {
                    this.invokeVirtual(global::org.objectweb.asm.Type.getType(theClass), global::org.objectweb.asm.commons.Method.getMethod(method));
                }
            } catch (global::java.lang.NoSuchMethodException nsm) {
                throw new global::java.lang.AssertionError((object)nsm);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void invokeStaticMethod(global::java.lang.Class theClass, string methodName, params global::java.lang.Class[] argTypes) {
            try {
                global::java.lang.reflect.Method method = theClass.getMethod(methodName, argTypes);
                // A non-static match throws NoSuchMethodException, so it ends in the same
                // AssertionError as a missing method, naming both method and class.
                if (global::java.lang.reflect.Modifier.isStatic(method.getModifiers() & 8)) {
                    this.invokeStatic(global::org.objectweb.asm.Type.getType(theClass), global::org.objectweb.asm.commons.Method.getMethod(method));
                } else {
                    throw new global::java.lang.NoSuchMethodException();
                }
            } catch (global::java.lang.NoSuchMethodException) {
                throw new global::java.lang.AssertionError((object)new global::java.lang.StringBuilder().append("Generating call on non-existent method ").append(methodName).append(" in class ").append(theClass.getName()).toString());
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void storeLocal(int local) {
            // Checked before the base store, so a slot in the argument area fails at generation
            // time; loadLocal and getLocalType apply the same check.
            this.checkLocal(local);
            base.storeLocal(local);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void loadLocal(int local) {
            this.checkLocal(local);
            base.loadLocal(local);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override global::org.objectweb.asm.Type getLocalType(int local) {
            this.checkLocal(local);
            // The base returns the type recorded for this local when newLocal created it;
            // loadLocal uses that type to pick its load opcode.
            return base.getLocalType(local);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkLocal(int local) {
            // firstLocal is the first slot after the arguments, counting this for instance
            // methods. With firstLocal 3, local 1 throws "local (1) is < firstLocal (3)".
            if (local < this.firstLocal) {
                throw new global::java.lang.IllegalArgumentException(new global::java.lang.StringBuilder().append("local (").append(local).append(") is < firstLocal (").append(this.firstLocal).append(")").toString());
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void loadArgOrLocal(int slot) {
            // Values below firstLocal are handed to loadArg, and the rest go to loadLocal, which
            // applies the firstLocal check.
            if (slot < this.firstLocal) {
                this.loadArg(slot);
            } else {
                this.loadLocal(slot);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int newLocal(global::java.lang.Class theClass) {
            // Indices handed out by newLocal start at firstLocal, so they always pass checkLocal.
            return this.newLocal(global::org.objectweb.asm.Type.getType(theClass));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void newInstance(global::java.lang.Class theClass) {
            if (theClass.isPrimitive()) {
                throw new global::java.lang.AssertionError((object)"Cannot instantiate a primitive type");
            }
            // Emits NEW only, without DUP, leaving an uninitialized reference that must reach a
            // constructor before any other use.
            this.newInstance(global::org.objectweb.asm.Type.getType(theClass));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void pushNull() {
            // The cast selects the push(String) overload, which pushes a null reference
            // (ACONST_NULL) when given null.
            this.push((string)null);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void visitTryCatchBlock(global::com.weldelia.ee.bytecode.util.LabelInfo start, global::com.weldelia.ee.bytecode.util.LabelInfo end, global::com.weldelia.ee.bytecode.util.LabelInfo handler, string type) {
            // All three labels are flagged used before ASM records the exception table entry; type
            // is the exception's internal class name, or null to catch any exception.
            start.used = true;
            end.used = true;
            handler.used = true;
            this.visitTryCatchBlock(start.label(), end.label(), handler.label(), type);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void showIntVariable(global::com.weldelia.ee.bytecode.util.CompilerService compiler, string name, int slot) {
            if (compiler.isDebugByteCode()) {
                // Emits ByteCodeTrace.showIntVariable(name, value). The push and load go to the
                // compiler's current generator while the static call goes through this one, so
                // both must be the same generator for arguments and call to land in one method.
                // loadLocal rejects slots below firstLocal.
                global::com.weldelia.ee.bytecode.util.Generator thisMethodGenerator = compiler.getCurrentGenerator();
                thisMethodGenerator.push(name);
                thisMethodGenerator.loadLocal(slot);
                this.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.bytecode.util.ByteCodeTrace>.Value, "showIntVariable", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value, java.lang.Integer.TYPE });
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void showLongVariable(global::com.weldelia.ee.bytecode.util.CompilerService compiler, string name, int slot) {
            if (compiler.isDebugByteCode()) {
                global::com.weldelia.ee.bytecode.util.Generator thisMethodGenerator = compiler.getCurrentGenerator();
                thisMethodGenerator.push(name);
                // loadLocal picks its opcode from the local's recorded type, which must be long to
                // match the showLongVariable(String, long) signature.
                thisMethodGenerator.loadLocal(slot);
                this.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.bytecode.util.ByteCodeTrace>.Value, "showLongVariable", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value, java.lang.Long.TYPE });
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void showMessage(global::com.weldelia.ee.bytecode.util.CompilerService compiler, string message) {
            if (compiler.isDebugByteCode()) {
                global::com.weldelia.ee.bytecode.util.Generator thisMethodGenerator = compiler.getCurrentGenerator();
                // Pushes the message and calls ByteCodeTrace.showMessage(String), which consumes
                // it; the stack is otherwise unchanged.
                thisMethodGenerator.push(message);
                this.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.bytecode.util.ByteCodeTrace>.Value, "showMessage", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void showObject(global::com.weldelia.ee.bytecode.util.CompilerService compiler, string label) {
            if (compiler.isDebugByteCode()) {
                // Traces the value on top of the stack and leaves it there. With v on top, dup,
                // push label, swap and dup give v label v v; IFNULL then pops one copy of v.
                global::com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
                generator.dup();
                generator.push(label);
                generator.swap();
                generator.dup();
                global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
                // Both labels are created and placed through the compiler's current method info,
                // while the jumps go through the generator.
                global::com.weldelia.ee.bytecode.util.LabelInfo nullLabel = methodInfo.newLabel("nullCheck");
                global::com.weldelia.ee.bytecode.util.LabelInfo exitLabel = methodInfo.newLabel("exitShowObject");
                generator.ifNull(nullLabel.label());
                // Non-null path: the remaining copy of v becomes its toString text, and the trace
                // call consumes label and text, leaving v.
                generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Object>.Value, "toString", new global::java.lang.Class[] {  });
                this.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.bytecode.util.ByteCodeTrace>.Value, "showObjectVariable", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value, global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                // Skips the null branch so the non-null path makes only one trace call.
                generator.goTo(exitLabel);
                methodInfo.placeLabel(nullLabel);
                // Null path: the null copy is popped and replaced by the text "null" before the
                // same trace call, leaving v as on the other path.
                generator.pop();
                generator.push("null");
                this.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.bytecode.util.ByteCodeTrace>.Value, "showObjectVariable", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value, global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
                methodInfo.placeLabel(exitLabel);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void showObjectVariable(global::com.weldelia.ee.bytecode.util.CompilerService compiler, string name, int slot) {
            if (compiler.isDebugByteCode()) {
                global::com.weldelia.ee.bytecode.util.Generator thisMethodGenerator = compiler.getCurrentGenerator();
                thisMethodGenerator.push(name);
                // loadArgOrLocal lets this slot be an argument, unlike showIntVariable and
                // showLongVariable. toString is invoked on the loaded value directly, so the slot
                // must hold a non-null reference.
                thisMethodGenerator.loadArgOrLocal(slot);
                thisMethodGenerator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Object>.Value, "toString", new global::java.lang.Class[] {  });
                this.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.bytecode.util.ByteCodeTrace>.Value, "showObjectVariable", new global::java.lang.Class[] { global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value, global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value });
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void storeArgOrLocal(int slot) {
            // Slots below firstLocal are written with storeArg, and the rest with storeLocal, which
            // checks the slot.
            if (slot < this.firstLocal) {
                this.storeArg(slot);
            } else {
                this.storeLocal(slot);
            }
        }
        
        private static void __clinit() {
        }

        static Generator() {
            __clinit();
            // The exception name is in slash-separated internal form, matching what the
            // constructor hands to visitMethod.
            exceptionList = new string[] { "net/sf/saxon/trans/XPathException" };
            EMPTY_CLASS_ARRAY = new java.lang.Class[0];
        }
    }
}
