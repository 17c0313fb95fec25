namespace com.weldelia.ee.schema
{
    /// <summary>Represents an xs:unique element in a schema document</summary>

    public class Unique : IdentityConstraint
    {
        /// <summary>
        /// Category name "unique" is used where the constraint kind is reported.
        /// </summary>
        public Unique() : base() { }

        public override string getConstraintCategory()
        {
            return "unique";
        }
    }
}
