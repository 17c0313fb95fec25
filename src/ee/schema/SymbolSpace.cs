using System;

namespace com.weldelia.ee.schema
{
    /// <summary>
    /// A SymbolSpace identifies the entries in a symbol table (which maps QNames to components)
    /// </summary>

    public abstract class SymbolSpace
    {
        /// <summary>Symbol space constant for elements</summary>
        public const int ELEMENT = 801;

        /// <summary>Symbol space constant for attributes</summary>
        public const int ATTRIBUTE = 802;

        /// <summary>Symbol space constant for types</summary>
        public const int TYPE = 803;

        /// <summary>Symbol space constant for groups</summary>
        public const int GROUP = 804;

        /// <summary>Symbol space constant for attribute groups</summary>
        public const int ATTRIBUTE_GROUP = 805;

        /// <summary>Symbol space constant for notations</summary>
        public const int NOTATION = 806;

        /// <summary>Symbol space constant for identity constraints</summary>
        public const int IDENTITY_CONSTRAINT = 807;

        /// <summary>
        /// Private constructor: the class holds constants and a static helper and is never
        /// instantiated.
        /// </summary>
        private SymbolSpace()
        {
        }

        /// <summary>Output the name of the symbol space</summary>
        public static string getSymbolSpaceName(int space)
        {
            // Names match the XML Schema element names for each kind of component, for example
            // ATTRIBUTE_GROUP (805) gives "attributeGroup".
            switch (space)
            {
                case ELEMENT:
                    {
                        return "element";
                    }

                case ATTRIBUTE:
                    {
                        return "attribute";
                    }

                case TYPE:
                    {
                        return "type";
                    }

                case GROUP:
                    {
                        return "group";
                    }

                case ATTRIBUTE_GROUP:
                    {
                        return "attributeGroup";
                    }

                case NOTATION:
                    {
                        return "notation";
                    }

                case IDENTITY_CONSTRAINT:
                    {
                        return "identityConstraint";
                    }

                default:
                    {
                        // Any code outside 801 to 807 throws ArgumentException rather than
                        // producing a name.
                        throw new ArgumentException();
                    }

            }
        }
    }
}
