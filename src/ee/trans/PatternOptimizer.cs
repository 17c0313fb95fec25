/*
 * Base for pattern optimizers that sort template rules by the preconditions their patterns need.
 * Subclasses report which patterns they handle through appliesTo and record data through process.
 * They use the helpers to share one instance per distinct characteristic and to group rules under
 * each precondition.
 */
using IKVM.Attributes;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.trans
{
    public abstract class PatternOptimizer : object
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PatternOptimizer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Ljava/util/Map<Lcom/weldelia/ee/trans/Characteristic;Lcom/weldelia/ee/trans/Characteristic;>;Lcom/weldelia/ee/trans/Characteristic;)Lcom/weldelia/ee/trans/Characteristic;")]
        protected internal virtual Characteristic allocateCharacteristic(java.util.Map characteristics, Characteristic newChic)
        {
            Characteristic characteristic = (Characteristic)characteristics.get(newChic);
            if (characteristic == null) {
                characteristics.put(newChic, newChic);
                return newChic;
            }
            return characteristic;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lcom/weldelia/ee/trans/RuleEE;Ljava/util/Map<Lcom/weldelia/ee/trans/Precondition;Ljava/util/List<Lcom/weldelia/ee/trans/RuleEE;>;>;Lcom/weldelia/ee/trans/Precondition;)V")]
        protected internal virtual void addPrecondition(RuleEE rule, java.util.Map preconditions, Precondition p) {
            if (preconditions.containsKey(p)) {
                ((java.util.List)preconditions.get(p)).add(rule);
            }
            else {
                var list = new java.util.ArrayList();
                list.add(rule);
                preconditions.put(p, list);
            }
        }

        /// <summary>
        /// The Signature attribute gives m1 as the map from precondition to rules and m2 as the
        /// characteristic map that allocateCharacteristic uses.
        /// </summary>
        [Signature("(Lcom/weldelia/ee/trans/RuleEE;Lnet/sf/saxon/pattern/Pattern;Ljava/util/Map<Lcom/weldelia/ee/trans/Precondition;Ljava/util/List<Lcom/weldelia/ee/trans/RuleEE;>;>;Ljava/util/Map<Lcom/weldelia/ee/trans/Characteristic;Lcom/weldelia/ee/trans/Characteristic;>;)V")]
        public abstract void process(RuleEE ree, Pattern p, java.util.Map m1, java.util.Map m2);

        public abstract bool appliesTo(Pattern p);
    }
}
