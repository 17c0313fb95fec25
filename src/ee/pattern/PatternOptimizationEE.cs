/*
 * Holds the pattern-optimization settings for XSLT compilation and reads them from configuration
 * input. The static read methods look up the one PatternOptimizationEE held by the configuration's
 * default XSLT compiler info and change it in place, so every reader edits that same instance.
 * Optimization element attributes go through setConfigurationProperty, which is the only place the
 * on/off flags and the two minimum-use counts change. Precondition, rewrite and index elements
 * each add one definition to their list and then call a setter that only fills a null flag. The
 * lists are written out by write and export in the order they were read.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;



#pragma warning disable 109


namespace com.weldelia.ee.pattern
{
	public class PatternOptimizationEE : net.sf.saxon.pattern.PatternOptimization
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {159, 191, 232, 38, 103, 199, 108, 108, 
			103, 108, 103, 103, 103, 135, 135, 103, 
			203, 107, 107, 235, 69})]
		public PatternOptimizationEE()
		{
			// optimize starts null, so "never configured" differs from an explicit false;
			// isOptimize reports false until setOptimize or an "optimize" property gives it a
			// value.
			optimize = null;
			ruleOptimization = false;
			this.preconditions = java.lang.Boolean.valueOf(false);
			rewrites = java.lang.Boolean.valueOf(false);
			ruleWhich = false;
			indexRules = java.lang.Boolean.valueOf(false);
			indexComparisonPredicates = false;
			useTokens = false;
			dita = false;
			dita2 = false;
			name = null;
			// Default of 2, replaced only by a "precondition.minUses" property.
			preconditionMinUses = 2;
			indexMinUses = com.weldelia.ee.pattern.preconditions.ComparisonPredicateIndex.DEFAULT_MIN_RULES;
			// Each list grows by one entry per definition read and is never cleared here, so
			// repeated reads add more definitions; write and export emit entries in insertion
			// order.
			preconditionDefnList = new java.util.ArrayList();
			rewriteDefnList = new java.util.ArrayList();
			indexDefnList = new java.util.ArrayList();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {121, 145, 110, 104, 104, 156, 220, 226, 
			61, 98, 127, 18, 250, 56, 233, 76, 
			230, 70, 104, 103, 114, 114, 114, 114, 
			114, 136})]
		public static void readPatternOptimization(net.sf.saxon.Configuration config, org.xml.sax.Attributes atts)
		{
			PatternOptimizationEE patternOptimizationEE;
			string localName;
			string value;
			// The configuration's pattern optimization must be a PatternOptimizationEE, or this
			// cast throws before any attribute is read.
			patternOptimizationEE = (PatternOptimizationEE) config.getDefaultXsltCompilerInfo().getPatternOptimization();
			int i = 0;
			while (i < atts.getLength())
			{
				localName = atts.getLocalName(i);
				value = atts.getValue(i);
				// Attributes with an empty value or any namespace URI are skipped, so only plain
				// no-namespace attributes with text reach setConfigurationProperty.
				if ((java.lang.String.instancehelper_length(value) != 0) && (java.lang.String.instancehelper_isEmpty(atts.getURI(i))))
				{
					try
					{
						patternOptimizationEE.setConfigurationProperty(localName, value);
					}
					catch (System.Exception exception)
					{
						// Only IllegalArgumentException is turned into an XPathException; anything
						// else is rethrown unchanged. For example index.minUses="abc" fails
						// parseInt, becomes "Non-integer for minimum index uses", and is reported
						// as "Invalid configuration property patternOptimization/@index.minUses.
						// Supplied value 'abc'. Non-integer for minimum index uses".
						java.lang.IllegalArgumentException mapped = ByteCodeHelper.MapException<java.lang.IllegalArgumentException>(exception, ByteCodeHelper.MapFlags.NoRemapping);
						if (mapped != null)
						{
							throw new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append("Invalid configuration property patternOptimization/@").append(localName).append(". Supplied value '").append(value).append("'. ").append(java.lang.Throwable.instancehelper_getMessage(mapped)).toString());
						}
						else
						{
							throw;
						}
					}
				}
				i++;
			}
			// Runs after the whole attribute loop, so an explicit optimize="false" is kept, while
			// an absent optimize attribute leaves null and is turned into TRUE here.
			patternOptimizationEE.setOptimize();
			// Reads dita2 after the loop, so it follows the attribute value, not the order in
			// which attributes arrived.
			if (patternOptimizationEE.isDITA2())
			{
				java.util.HashMap hashtable;
				// The DITA2 case adds a built-in index definition through the Map overload of
				// readPatternIndex, using the same keys an index element would supply: pattern,
				// when, index.expr, index.value and mode.
				hashtable = new java.util.HashMap();
				hashtable.put("pattern", "*[contains(@class,$s)]");
				hashtable.put("when", "$s[. instance of xs:string and starts-with(.,' ') and ends-with(.,' ')]");
				hashtable.put("index.expr", "tokenize(@class)");
				hashtable.put("index.value", "replace($s,'^\\s+|\\s+$','')");
				hashtable.put("mode", "#default");
				PatternOptimizationEE.readPatternIndex(config, hashtable);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 89, 113, 104, 104})]
		public static void readPatternPrecondition(net.sf.saxon.Configuration config, org.xml.sax.Attributes atts)
		{
			PatternOptimizationEE patternOptimizationEE;
			// Same cast precondition as readPatternOptimization; each call adds exactly one
			// precondition definition, and if the definition constructor throws, setPreconditions
			// is not reached.
			patternOptimizationEE = (PatternOptimizationEE) config.getDefaultXsltCompilerInfo().getPatternOptimization();
			patternOptimizationEE.makePreconditionDefn(config, atts);
			patternOptimizationEE.setPreconditions();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 95, 113, 104, 104})]
		public static void readPatternRewrite(net.sf.saxon.Configuration config, org.xml.sax.Attributes atts)
		{
			PatternOptimizationEE patternOptimizationEE;
			// One rewrite definition per call, then the null-only setter for rewrites.
			patternOptimizationEE = (PatternOptimizationEE) config.getDefaultXsltCompilerInfo().getPatternOptimization();
			patternOptimizationEE.makeRewriteDefn(config, atts);
			patternOptimizationEE.setRewrites();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 101, 113, 104, 104})]
		public static void readPatternIndex(net.sf.saxon.Configuration config, org.xml.sax.Attributes atts)
		{
			PatternOptimizationEE patternOptimizationEE;
			// One index definition per call from element attributes; the Map overload below does
			// the same from a key/value map.
			patternOptimizationEE = (PatternOptimizationEE) config.getDefaultXsltCompilerInfo().getPatternOptimization();
			patternOptimizationEE.makeIndexDefn(config, atts);
			patternOptimizationEE.setIndexRules();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(115)]
		public override bool isUseRewrites()
		{
			// Unboxes the shared Boolean field.
			return rewrites.booleanValue();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(83)]
		public override bool isPreconditions()
		{
			return this.preconditions.booleanValue();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"java.lang.IllegalArgumentException"})]
		[LineNumberTable(new byte[] {160, 148, 108, 109, 108, 109, 114, 109, 
			114, 109, 119, 109, 124, 109, 114, 109, 
			119, 109, 114, 109, 114, 109, 119, 109, 
			146, 141, 190, 2, 97, 145, 141, 190, 
			2, 97, 209})]
		public virtual void setConfigurationProperty(string name, string value)
		{
			// An empty value is ignored, and so is an unrecognised name, since the if/else chain
			// has no final else; neither case raises an error.
			if (java.lang.String.instancehelper_length(value) > 0)
			{
				if (java.lang.String.instancehelper_equals("name", name))
				{
					this.name = value;
				}
				else if (java.lang.String.instancehelper_equals("dita", name))
				{
					// Every boolean property goes through checkBoolean, so "TRUE", "yes" or "1"
					// throw IllegalArgumentException rather than being read as true.
					dita = checkBoolean(value);
				}
				else if (java.lang.String.instancehelper_equals("dita2", name))
				{
					dita2 = checkBoolean(value);
				}
				else if (java.lang.String.instancehelper_equals("preconditions", name))
				{
					this.preconditions = java.lang.Boolean.valueOf(checkBoolean(value));
				}
				else if (java.lang.String.instancehelper_equals("optimize", name))
				{
					this.optimize = new java.lang.Boolean(checkBoolean(value));
				}
				else if (java.lang.String.instancehelper_equals("rules", name))
				{
					ruleOptimization = checkBoolean(value);
				}
				else if (java.lang.String.instancehelper_equals("index.rules", name))
				{
					indexRules = java.lang.Boolean.valueOf(checkBoolean(value));
				}
				else if (java.lang.String.instancehelper_equals("index.comparison.predicates", name))
				{
					indexComparisonPredicates = checkBoolean(value);
				}
				else if (java.lang.String.instancehelper_equals("which", name))
				{
					ruleWhich = checkBoolean(value);
				}
				else if (java.lang.String.instancehelper_equals("rewrites", name))
				{
					rewrites = java.lang.Boolean.valueOf(checkBoolean(value));
				}
				else if (java.lang.String.instancehelper_equals("token", name))
				{
					useTokens = checkBoolean(value);
				}
				else if (java.lang.String.instancehelper_equals("precondition.minUses", name))
				{
					try
					{
						// Integer.parseInt does not trim, so "3" gives 3 but " 3" throws
						// NumberFormatException, which is rewrapped below with the original as its
						// cause.
						preconditionMinUses = java.lang.Integer.parseInt(value);
					}
					catch (System.Exception exception)
					{
						java.lang.NumberFormatException mapped = ByteCodeHelper.MapException<java.lang.NumberFormatException>(exception, ByteCodeHelper.MapFlags.NoRemapping);
						if (mapped != null)
						{
							java.lang.NumberFormatException numberFormat = mapped;
							throw new java.lang.IllegalArgumentException("Non-integer for minimum precondition uses", numberFormat);
						}
						else
						{
							throw;
						}
					}
				}
				else if (java.lang.String.instancehelper_equals("index.minUses", name))
				{
					try
					{
						// Replaces the DEFAULT_MIN_RULES value set in the constructor; same
						// parsing rules as precondition.minUses.
						indexMinUses = java.lang.Integer.parseInt(value);
					}
					catch (System.Exception exception)
					{
						java.lang.NumberFormatException mapped = ByteCodeHelper.MapException<java.lang.NumberFormatException>(exception, ByteCodeHelper.MapFlags.NoRemapping);
						if (mapped != null)
						{
							throw new java.lang.IllegalArgumentException("Non-integer for minimum index uses", mapped);
						}
						else
						{
							throw;
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {14, 104, 139})]
		public virtual void setOptimize()
		{
			// Only fills a value that was never set, so an earlier explicit true or false is kept.
			if (optimize == null)
			{
				optimize = java.lang.Boolean.TRUE;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(61)]
		public override bool isOptimize()
		{
			// A null optimize counts as false, the same as an explicit false.
			return ((optimize == null || !optimize.booleanValue()) ? 0 : 1) != 0;
		}
		
		public override bool isDITA2()
		{
			return dita2;
		}
		
		public override bool isUseRuleOptimization()
		{
			return ruleOptimization;
		}
		
		public override bool isUseWhichOfExpressions()
		{
			return ruleWhich;
		}
		
		public virtual bool isUseTokenization()
		{
			return useTokens;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(130)]
		public override bool isUseIndexRules()
		{
			return indexRules.booleanValue();
		}
		
		public override bool isIndexComparisonPredicates()
		{
			return indexComparisonPredicates;
		}
		
		public override bool isDITA()
		{
			return dita;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[Signature("(Lnet/sf/saxon/Configuration;Ljava/util/Map<Ljava/lang/String;Ljava/lang/String;>;)V")]
		[LineNumberTable(new byte[] {160, 114, 113, 104, 104})]
		public static void readPatternIndex(net.sf.saxon.Configuration config, java.util.Map props)
		{
			// Entry point for map-supplied index definitions, used by the DITA2 branch of
			// readPatternOptimization; same cast precondition as the other readers.
			PatternOptimizationEE patternOptimizationEE = (PatternOptimizationEE)config.getDefaultXsltCompilerInfo().getPatternOptimization();
			patternOptimizationEE.makeIndexDefn(config, props);
			patternOptimizationEE.setIndexRules();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 204, 114, 114, 116})]
		public virtual void export(net.sf.saxon.trace.ExpressionPresenter @out)
		{
			// Emits preconditions, then rewrites, then indexes; an empty list adds no element at
			// all.
			this.exportDefnList(@out, "preconditionDefns", this.preconditionDefnList);
			this.exportDefnList(@out, "rewriteDefns", this.rewriteDefnList);
			this.exportDefnList(@out, "indexDefns", this.indexDefnList);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {160, 226, 107, 104, 145, 127, 11, 159, 
			11, 114, 114, 146, 184, 2, 97, 134})]
		public override void write(javax.xml.stream.XMLStreamWriter @out)
		{
			try
			{
				@out.writeStartElement("patternOptEE");
				if (this.name != null)
				{
					// The name attribute appears only when a "name" property was supplied.
					@out.writeAttribute("name", this.name);
				}
				// Appending the Boolean object gives "true" or "false", or "null" if the field
				// holds null.
				@out.writeAttribute("index", new java.lang.StringBuilder().append("").append(this.indexRules).toString());
				@out.writeAttribute("preconditions", new java.lang.StringBuilder().append("").append(this.preconditions).toString());
				this.writeDefnList(@out, "preconditionDefns", this.preconditionDefnList);
				this.writeDefnList(@out, "rewriteDefns", this.rewriteDefnList);		
				this.writeDefnList(@out, "indexDefns", this.indexDefnList);
				@out.writeEndElement();
			}
			catch (System.Exception exception)
			{
				// An XMLStreamException is printed and swallowed, so callers get no exception for
				// a failed write; any other exception is rethrown.
				javax.xml.stream.XMLStreamException streamException = ByteCodeHelper.MapException<javax.xml.stream.XMLStreamException>(exception, ByteCodeHelper.MapFlags.NoRemapping);
				if (streamException != null)
				{
					java.lang.Throwable.instancehelper_printStackTrace(streamException);
				}
				else
				{
					throw;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[Signature("(Lnet/sf/saxon/trace/ExpressionPresenter;Ljava/lang/String;Ljava/util/List<*>;)V")]
		[LineNumberTable(new byte[] {160, 210, 108, 104, 118, 108, 98, 135})]
		private void exportDefnList(net.sf.saxon.trace.ExpressionPresenter presenter, string elementName, java.util.List list)
		{
			// A null or empty list produces no wrapper element.
			if ((list != null) && (list.size() > 0))
			{
				presenter.startElement(elementName);
				java.util.Iterator iterator = list.iterator();
				while (true)
				{
					if (!iterator.hasNext())
					{
						break;
					}
					// Every entry must be a UnifyingDefn, or the cast on the next line throws.
					object defn = iterator.next();
					((com.weldelia.ee.pattern.preconditions.UnifyingDefn)defn).export(presenter);
				}
				presenter.endElement();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[Signature("(Lnet/sf/saxon/Configuration;Ljava/util/Map<Ljava/lang/String;Ljava/lang/String;>;)V")]
		[LineNumberTable(new byte[] {160, 130, 104, 109})]
		private void makeIndexDefn(net.sf.saxon.Configuration config, java.util.Map props)
		{
			// If the IndexDefn constructor throws XPathException, nothing is appended.
			com.weldelia.ee.pattern.preconditions.IndexDefn indexDefn = new com.weldelia.ee.pattern.preconditions.IndexDefn(config, props);
			this.indexDefnList.add(indexDefn);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 120, 104, 109})]
		private void makeRewriteDefn(net.sf.saxon.Configuration config, org.xml.sax.Attributes attrs)
		{
			com.weldelia.ee.pattern.preconditions.RewriteDefn rewriteDefn = new com.weldelia.ee.pattern.preconditions.RewriteDefn(config, attrs);
			this.rewriteDefnList.add(rewriteDefn);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {68, 104, 139})]
		public virtual void setRewrites()
		{
			// Only a null field becomes TRUE; an existing true or false is left as it is.
			if (this.rewrites == null)
			{
				this.rewrites = java.lang.Boolean.TRUE;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 125, 104, 109})]
		private void makeIndexDefn(net.sf.saxon.Configuration config, org.xml.sax.Attributes attrs)
		{
			com.weldelia.ee.pattern.preconditions.IndexDefn indexDefn = new com.weldelia.ee.pattern.preconditions.IndexDefn(config, attrs);
			this.indexDefnList.add(indexDefn);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {83, 104, 139})]
		public virtual void setIndexRules()
		{
			// Only a null field becomes TRUE; an existing value is left as it is.
			if (this.indexRules == null)
			{
				this.indexRules = java.lang.Boolean.TRUE;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"java.lang.IllegalArgumentException"})]
		[LineNumberTable(new byte[] {160, 189, 109, 130, 109, 130})]
		public virtual bool checkBoolean(string value)
		{
			// Exact, case-sensitive match against the two literals; every other string, including
			// an empty one, throws IllegalArgumentException.
			if (java.lang.String.instancehelper_equals(value, "true"))
			{
				return true;
			}
			if (java.lang.String.instancehelper_equals(value, "false"))
			{
				return false;
			}
			throw new java.lang.IllegalArgumentException(new java.lang.StringBuilder().append("Value '").append(value).append("' not 'true'|'false' for boolean").toString());
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {36, 104, 139})]
		public virtual void setPreconditions()
		{
			// Only a null field becomes TRUE; an existing value is left as it is.
			if (this.preconditions == null)
			{
				this.preconditions = java.lang.Boolean.TRUE;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 135, 104, 109})]
		private void makePreconditionDefn(net.sf.saxon.Configuration config, org.xml.sax.Attributes attrs)
		{
			// Appended only after the PreconditionDefn constructor returns without throwing.
			com.weldelia.ee.pattern.preconditions.PreconditionDefn preconditionDefn = new com.weldelia.ee.pattern.preconditions.PreconditionDefn(config, attrs);
			this.preconditionDefnList.add(preconditionDefn);
		}

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"javax.xml.stream.XMLStreamException"})]
		[Signature("(Ljavax/xml/stream/XMLStreamWriter;Ljava/lang/String;Ljava/util/List<*>;)V")]
		[LineNumberTable(new byte[] {160, 244, 108, 103, 104, 136})]
		private void writeDefnList(javax.xml.stream.XMLStreamWriter writer, string elementName, java.util.List list)
		{
			// The wrapper element is written only when the list has entries; the two-argument
			// overload then writes each entry.
			if ((list != null) && (list.size() > 0))
			{
				writer.writeStartElement(elementName);
				this.writeDefnList(writer, list);
				writer.writeEndElement();
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"javax.xml.stream.XMLStreamException"})]
		[Signature("(Ljavax/xml/stream/XMLStreamWriter;Ljava/util/List<*>;)V")]
		[LineNumberTable(new byte[] {160, 252, 118, 108, 98})]
		private void writeDefnList(javax.xml.stream.XMLStreamWriter writer, java.util.List list)
		{
			java.util.Iterator iterator = list.iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				// Each entry writes itself through UnifyingDefn.write, so every list may hold only
				// UnifyingDefn instances.
				object defn = iterator.next();
				((com.weldelia.ee.pattern.preconditions.UnifyingDefn)defn).write(writer);
			}
		}

		/// <summary>
		/// Holds null, TRUE or FALSE; see setOptimize and isOptimize for how null is handled.
		/// </summary>
		private java.lang.Boolean optimize;
		
		private bool ruleOptimization;
		
		private java.lang.Boolean preconditions;
		
		private java.lang.Boolean rewrites;
		
		private bool ruleWhich;
		
		private java.lang.Boolean indexRules;
		
		private bool indexComparisonPredicates;
		
		private bool useTokens;
		
		private bool dita;
		
		private bool dita2;
		
		/// <summary>
		/// Set from the "name" property and written by write when it is not null.
		/// </summary>
		public string name;
		
		/// <summary>
		/// Read from "precondition.minUses"; no range is checked here, so zero or negative values
		/// are stored as given.
		/// </summary>
		public int preconditionMinUses;
		
		public int indexMinUses;
		
		/// <summary>
		/// The three definition lists are public and mutable, so other code can add to or replace
		/// them directly.
		/// </summary>
		[Signature("Ljava/util/List<Lcom/weldelia/ee/pattern/preconditions/PreconditionDefn;>;")]
		public java.util.List preconditionDefnList;
		
		[Signature("Ljava/util/List<Lcom/weldelia/ee/pattern/preconditions/RewriteDefn;>;")]
		public java.util.List rewriteDefnList;
		
		[Signature("Ljava/util/List<Lcom/weldelia/ee/pattern/preconditions/IndexDefn;>;")]
		public java.util.List indexDefnList;
	}
}
