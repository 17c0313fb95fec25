/*
 * Tracks key references for an identity constraint. Each key value passed to notifyActualKey goes
 * through checkRow, and the location it came from is remembered. close walks the inherited table
 * and reports every flagged entry whose match count is not exactly one. All of those errors are
 * reported against the last remembered location, or null if no key was ever notified, and their
 * error code depends on whether the pipeline's host language is XSLT or XQuery.
 */
#pragma warning disable 109, 1591

namespace com.weldelia.ee.validate
{
  public partial class RefSelectorWatch : global::com.weldelia.ee.validate.SelectorWatch
  {
    /// <summary>
    /// Overwritten on every notifyActualKey call; null until the first one.
    /// </summary>
    internal global::net.sf.saxon.expr.parser.Location lastLocation;
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::System.Runtime.CompilerServices.SpecialName]
    public static new void ClassInit()
    {
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 172, 234, 54, 231, 75 })]
    public RefSelectorWatch(global::com.weldelia.ee.validate.ConstraintChecker checker, global::com.weldelia.ee.schema.KeyRef constraint) : 
        base(checker, constraint)
    {
      lastLocation = null;
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Throws(@"net.sf.saxon.trans.XPathException")]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 184, 105, 108 })]
    public virtual void notifyActualKey(global::net.sf.saxon.om.AtomicSequence[] keyValue, global::net.sf.saxon.expr.parser.Location locationId)
    {
      // If checkRow throws, the save below is skipped and lastLocation keeps its previous value.
      checkRow(keyValue, true, locationId);
      lastLocation = locationId.saveLocation();
    }
    
    /// <summary>
    /// Each table entry maps a ValueEntry to an int whose low bit is a flag and whose upper 16 bits
    /// hold a match count; for example 0x00020001 gives count 2 and a "More than one" error, while
    /// 0x00000001 gives count 0 and a "No" error.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Throws(@"net.sf.saxon.trans.XPathException")]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 7, 98, 127, 9, 108, 114, 137, 109, 232, 69, 114, 156, 159, 30, 114, 109, 102, 110, 102, 140, 110, 105, 194, 101 })]
    public override void close()
    {
      int errorCount = 0;
      global::java.util.Iterator iterator = table.entrySet().iterator();
      while (iterator.hasNext())
      {
        global::java.util.Map.Entry entry = (global::java.util.Map.Entry)iterator.next();
        global::com.weldelia.ee.validate.SelectorWatch.ValueEntry valueEntry = (global::com.weldelia.ee.validate.SelectorWatch.ValueEntry)entry.getKey();
        int entryBits = ((global::java.lang.Integer)entry.getValue()).intValue();
        // Entries without the low bit are skipped whatever their count.
        if ((entryBits & 1) != 0)
        {
          int matchCount = (entryBits >> 16) & 65535;
          if (matchCount != 1)
          {
            string prefix = (matchCount == 0) ? "No" : "More than one";
            string message = prefix + " referenced value found for keyRef " + global::net.sf.saxon.trans.Err.wrap(identityConstraint.getName()) + ": " + valueEntry;
            global::net.sf.saxon.type.ValidationFailure validationFailure = new global::net.sf.saxon.type.ValidationFailure(message);
            validationFailure.setConstraintReference(1, "cvc-identity-constraint", "4.3");
            // Host languages other than XSLT and XQuery get no error code, only the constraint
            // reference.
            int hostLanguage = getPipelineConfiguration().getHostLanguage();
            if (hostLanguage == global::net.sf.saxon.Configuration.XSLT)
            {
              validationFailure.setErrorCode("XTTE1555");
            }
            else if (hostLanguage == global::net.sf.saxon.Configuration.XQUERY)
            {
              validationFailure.setErrorCode("XQDY0027");
            }
            reportValidationError(validationFailure, lastLocation);
            int countBefore = errorCount;
            errorCount++;
            // countBefore is the count before the increment, so the loop stops after the 102nd error.
            if (countBefore > 100)
            {
              break;
            }
          }
        }
      }
    }
    
    [global::IKVM.Attributes.HideFromJava]
    static RefSelectorWatch()
    {
      global::com.weldelia.ee.validate.SelectorWatch.ClassInit();
    }
  }
}
