/*
 * Takes a one-time snapshot of another regex iterator's state. The constructor copies the base's
 * match flag and captured group strings, and all later queries read only from that copy, so the
 * base can move on freely.
 */
using System;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.regex;
using net.sf.saxon.tree.iter;

namespace com.weldelia.ee.stream {


  [Implements(new string[]{"net.sf.saxon.regex.RegexIterator"})]
public class ManualRegexIterator : ManualIterator, RegexIterator, IDisposable {

    public virtual int getNumberOfGroups() {
        return this.groups.Length;
    }

    public virtual bool isMatching() {
        return this.baseMatch;
    }


    // Any out-of-range group number, including a negative one, returns an empty string rather than
    // failing.
    public virtual string getRegexGroup(int number) {
        if (number >= 0 && number < this.groups.Length) {
            return this.groups[number];
        } else {
            return "";
        }
    }

    public virtual void processMatchingSubstring(RegexIterator.MatchHandler action){

	  throw new java.lang.UnsupportedOperationException();
    }


    // The array has one slot more than the base reports, because group 0 is copied too; a base
    // with 2 groups gives 3 entries.
    public ManualRegexIterator(RegexIterator @base){

        this.baseMatch = @base.isMatching();

        groups = new String[@base.getNumberOfGroups()+1];
        for (int i=0; i<groups.Length; i++) {
            groups[i] = @base.getRegexGroup(i);
        }

    }

    [HideFromJava]
	public override void forEachOrFail(ItemConsumer action) {
		SequenceIterator.__forEachOrFail(this, action);
	}

    // Disposing simply calls the close method inherited from ManualIterator.
    void IDisposable.Dispose() {
        close();
    }


    private bool baseMatch;
    private String[] groups;
}
}
