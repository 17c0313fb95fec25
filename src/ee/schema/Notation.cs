/*
 * Represents a schema notation declaration, holding its qualified name and optional system and
 * public identifiers. Properties are exposed to XPath as a one-argument function item whose
 * callable switches on a property name. Schema compilation treats a notation as trivially valid:
 * validate and fixup both succeed, and elaborate does nothing. The serialize method writes the
 * declaration as a "notation" element carrying only the attributes that are set.
 */
namespace com.weldelia.ee.schema
{
	using System;
	
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using CallableFunction = net.sf.saxon.functions.CallableFunction;
	using Callable = net.sf.saxon.expr.Callable;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathException = net.sf.saxon.trans.XPathException;
	using AnyURIValue = net.sf.saxon.value.AnyURIValue;
	using EmptySequence = net.sf.saxon.value.EmptySequence;
	using ObjectValue = net.sf.saxon.value.ObjectValue;
	using StringValue = net.sf.saxon.value.StringValue;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using Function = net.sf.saxon.om.Function;
	using Sequence = net.sf.saxon.om.Sequence;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using SourceLocator = javax.xml.transform.SourceLocator;
	
	public class Notation:SchemaStructure, UserSchemaComponent, net.sf.saxon.type.SchemaComponent, SerializableSchemaComponent
	{

        /// <summary>
        /// Wraps a NotationCallable in a function item of arity 1, so the single argument is the
        /// property name that call switches on.
        /// </summary>
        public virtual Function getComponentAsFunction()
        {
			Callable callable = new Notation.NotationCallable(this);
			return new CallableFunction(1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

		internal class NotationCallable:Callable
		{
			internal NotationCallable(Notation notation)
			{
				this.notation = notation;
			}
			
			internal Notation notation;
			
			/// <summary>
			/// Reads the property name from the first item of the first argument and matches it
			/// exactly and case-sensitively; any other name, such as "Name", yields the empty
			/// sequence rather than an error.
			/// </summary>
			public virtual Sequence call(XPathContext context, Sequence[] arguments)
			{
				String propertyName = arguments[0].head().getStringValue();

				switch (propertyName)
				{
					case "class":  
					{
						String str = "Notation Declaration";
						return new StringValue(str);
					}
					
					case "implementation":  
					{
						// Hands back the Notation object itself, wrapped, so callers can reach the
						// Java-level component.
						object implObject = notation;
						return new ObjectValue(implObject);
					}
					
					case "name":  
					{
						com.weldelia.ee.schema.Notation nt = notation;
						// Only the local part is returned; the namespace URI is reported
						// separately under "target namespace".
						return new StringValue(nt.getName(), net.sf.saxon.type.BuiltInAtomicType.STRING);
					}
					
					case "target namespace":  
					{
						com.weldelia.ee.schema.Notation nt = notation;
						return new AnyURIValue(nt.getTargetNamespace());
					}
					
					case "system identifier":  
					{
						com.weldelia.ee.schema.Notation nt = notation;
						// A notation with no system identifier gives the empty sequence instead of
						// an anyURI, and the public identifier below follows the same rule.
						return nt.getNotationSystemId() != null?new AnyURIValue(nt.getNotationSystemId()):EmptySequence.getInstance();
					}
					
					case "public identifier":  
					{
						com.weldelia.ee.schema.Notation nt = notation;
						return nt.getNotationPublicId() != null?new AnyURIValue(nt.getNotationPublicId()):EmptySequence.getInstance();
					}
					
					default:  
					{
						return EmptySequence.getInstance();
					}
				}
			}
		}

        //System identifier for notation declaration
        private String notationSystemId;

        // Qualified name of the notation
        private StructuredQName notationName;

        // Public identifier for notation declaration
        private String notationPublicId;

        /// <summary>
        /// Only configuration and locator are set here; the name and identifiers stay null until
        /// their setters run, and getName and getTargetNamespace need setNotationName to have been
        /// called first.
        /// </summary>
        public Notation(EnterpriseConfiguration config, SourceLocator locator)
        {
            this.setConfiguration(config);
            this.setLocator(locator);
        }
		
		public virtual string getName()
		{
			return notationName.getLocalPart();
		}
		
		public virtual string getTargetNamespace()
		{
			return notationName.getURI();
		}
		
		public virtual void  setNotationName(StructuredQName nameCode)
		{
			this.notationName = nameCode;
		}
		
		public virtual String getNotationSystemId()
		{
			return this.notationSystemId;
		}
		
		public virtual void  setNotationSystemId(String systemId)
		{
			this.notationSystemId = systemId;
		}
		
		public virtual String getNotationPublicId()
		{
			return this.notationPublicId;
		}
		
		public virtual void  setNotationPublicId(String publicId)
		{
			this.notationPublicId = publicId;
		}
		
		public virtual StructuredQName getNotationName()
		{
			return this.notationName;
		}
		
		public virtual bool validate(SchemaCompiler compiler)
		{
			return true;
		}
		
		public override bool fixup(SchemaCompiler compiler)
		{
			// A notation has nothing to resolve, so fixup marks it validated immediately and
			// reports success.
			setFixupStatus(SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}
		
		public virtual bool isSameDeclaration(Notation other)
		{
			// Reference equality short-circuits; otherwise both the qualified name and the source
			// location must match, so two same-named declarations from different places are not
			// the same.
			return(this == other) || (getNotationName().equals(other.getNotationName()) && hasSameLocation(other));
		}
		
		public override void  elaborate(SchemaCompiler compiler)
		{
		}

        public virtual void serialize(SchemaModelSerializer serializer)
        {
            // The id is taken from the serializer before the element starts, and is emitted as the
            // element's first attribute.
            String id = serializer.getId(this, true);
            serializer.startElement("notation");
            serializer.emitAttribute("id", id);
            serializer.emitAttribute("name", getName());
            // A notation in no namespace, whether the URI is null or empty, gets no
            // targetNamespace attribute.
            if (getTargetNamespace() != null && !"".Equals(getTargetNamespace()))
            {
                serializer.emitAttribute("targetNamespace", getTargetNamespace());
            }
            // Each identifier is written only when set, so a null one leaves its attribute out
            // entirely.
            if (notationPublicId != null)
            {
                serializer.emitAttribute("publicId", notationPublicId);
            }
            if (notationSystemId != null)
            {
                serializer.emitAttribute("systemId", notationSystemId);
            }
            serializer.endElement();
        }
	}
}
