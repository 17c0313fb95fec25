/*
 * Checks XML Schema identity constraints (unique, key and keyref) over a stream of nodes. When the
 * selector pattern matches a node, startSelectedParentNode opens a fresh row with one slot per
 * field. It registers one FieldWatch per field with the constraint checker, handing each the row
 * and its column index. addFieldValue fills a slot and reports a field that selects twice or a
 * nillable key field. At endSelectedParentNode, checkRow tests the row against a table of rows
 * seen so far, and the enclosing row is restored from a stack, so each nested selected node keeps
 * its own row.
 */
using System;
using System.Runtime.CompilerServices;
namespace com.weldelia.validate
{
	public abstract class SelectorWatch : com.weldelia.validate.AbstractWatch
	{
		public virtual com.weldelia.schema.IdentityConstraint getIdentityConstraint()
		{
			return identityConstraint;
		}

		/// <summary>
		/// Stores one field's value in its column of the row. If the column is already filled, the
		/// field matched more than one node; this is reported (cvc-identity-constraint 3), but the
		/// later value still replaces the earlier one. A nillable element feeding a key field is
		/// reported as well.
		/// </summary>
		public virtual void addFieldValue(net.sf.saxon.om.AtomicSequence[] currentRow, int
			 column, net.sf.saxon.om.AtomicSequence value, bool nillableElement, long locationId
			)
		{
			if (currentRow[column] != null)
			{
				net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException
					("Identity constraint " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(this.identityConstraint.getName
					())) + ": the " + this.identifyField(column) + " selects more than one node"
					);
				err.setErrorCode(this.constraintChecker.getValidationContext().getErrorCode());
				err.setConstraintReference(1, "cvc-identity-constraint", "3");
				this.reportValidationError(err, locationId);
			}
			if (nillableElement && (this.identityConstraint is com.weldelia.schema.Key))
			{
				net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException
					("The element declaration of a field in an xs:key constraint must not be nillable"
					);
				err.setErrorCode(this.constraintChecker.getValidationContext().getErrorCode());
				err.setConstraintReference(1, "cvc-identity-constraint", "4.2.3");
				this.reportValidationError(err, locationId);
			}
			currentRow[column] = value;
		}

		/// <summary>
		/// Matches the row against stored rows that share its lookup key. isTarget false means the
		/// row came from this constraint's own selector; true rows only update reference counts. A
		/// row with an empty column is dropped if it is a target, or if the constraint is anything
		/// other than a key. For a key, the missing value is reported and the loop goes on.
		/// </summary>
		protected internal virtual void checkRow(net.sf.saxon.om.AtomicSequence[] currentRow
			, bool isTarget, int locationId)
		{
			net.sf.saxon.@event.PipelineConfiguration pipe = this.getPipelineConfiguration();
			java.lang.StringBuilder key = new java.lang.StringBuilder(100);
			for (int i = 0; i < this.numberOfColumns; i++)
			{
				if (currentRow[i] == null)
				{
					if (isTarget)
					{
						return;
					}
					else
					{
						if (this.identityConstraint is com.weldelia.schema.Unique)
						{
							return;
						}
						else
						{
							if (this.identityConstraint is com.weldelia.schema.Key)
							{
								net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException
									("The " + this.identifyField(i) + " in constraint " + net.sf.saxon.trans.Err.wrap
									(java.lang.CharSequence.Cast(this.identityConstraint.getName())) + " has no value");
								err.setErrorCode(this.constraintChecker.getValidationContext().getErrorCode());
								err.setConstraintReference(1, "cvc-identity-constraint", "4.2.1");
								this.reportValidationError(err, locationId);
							}
							else
							{
								return;
							}
						}
					}
				}
				else
				{
					// The key is each column's schema-comparable hash code written in decimal and
					// concatenated, so hashes 12 and 345 give "12345", as do 123 and 45. Different
					// rows can therefore share a key, which is why a bucket holds a list and real
					// equality is tested below.
					key.append(currentRow[i].getSchemaComparable(
						).GetHashCode());
				}
			}
			java.util.List values = (java.util.List)this.table.get(key.ToString());
			if (values != null)
			{
				bool found = false;
				for (java.util.Iterator iter = values.iterator(); iter.hasNext(); )
				{
					com.weldelia.validate.SelectorWatch.ValueEntry val = (com.weldelia.validate.SelectorWatch.ValueEntry)iter.next();
					net.sf.saxon.om.AtomicSequence[] values1 = val.values;
					bool matches = true;
					// Columns are compared by schema-comparable equality, and a cast failure or a
					// null dereference counts as a mismatch rather than an error.
					for (int c = 0; c < currentRow.Length; c++)
					{
						try
						{
							if (!currentRow[c].getSchemaComparable().Equals
								(values1[c].getSchemaComparable()))
							{
								matches = false;
								break;
							}
						}
						catch (java.lang.ClassCastException)
						{
							matches = false;
							break;
						}
						catch (java.lang.NullPointerException)
						{
							matches = false;
							break;
						}
					}
					if (matches)
					{
						found = true;
						if (isTarget)
						{
							//  previous count
							int count = val.flags >> 16;
							//  count of target nodes found
							count++;
							// flags packs two things: the high 16 bits count matching target rows,
							// and bit 0 marks a value selected by the constraint itself. For
							// example, flags 0x10001 plus one more target becomes 0x20001, which
							// is count 2 with bit 0 set, and that is reported.
							val.flags = (count << 16) | (val.flags & 0xffff);
							if (count > 1 && (val.flags & 1) != 0)
							{
								net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException
									("More than one referenced value found for keyRef " + net.sf.saxon.trans.Err.wrap
									(java.lang.CharSequence.Cast(this.identityConstraint.getName())) + "\n    " + this.displayRow(currentRow));
								err.setErrorCode(this.constraintChecker.getValidationContext().getErrorCode());
								err.setConstraintReference(1, "cvc-identity-constraint", "3");
								this.reportValidationError(err, locationId);
							}
						}
						else
						{
							// For a keyref, the stored value is only marked as selected. If two or
							// more targets already match it, the reference is ambiguous and is
							// reported. The method then returns, since the existing entry stands
							// for this row.
							if (this.identityConstraint is com.weldelia.schema.KeyRef)
							{
								val.flags |= 1;
								if ((val.flags >> 16) > 1)
								{
									net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException
										("More than one referenced value found for keyRef " + net.sf.saxon.trans.Err.wrap
										(java.lang.CharSequence.Cast(this.identityConstraint.getName())) + "\n    " + this.displayRow(currentRow
										));
									err.setErrorCode(this.constraintChecker.getValidationContext().getErrorCode());
									err.setConstraintReference(1, "cvc-identity-constraint", "3");
									this.reportValidationError(err, locationId);
								}
								return;
							}
							// For unique and key constraints, any matching row is a duplicate.
							// Error codes from the XTTE family are narrowed to XTTE1555; others
							// pass through unchanged.
							net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException
								("Non-unique value found for constraint " + this.identityConstraint.getName(
								) + ": " + this.displayRow(currentRow));
							string errorCode = this.constraintChecker.getValidationContext().getErrorCode();
							if (errorCode.StartsWith("XTTE", StringComparison.Ordinal))
							{
								errorCode = "XTTE1555";
							}
							err.setErrorCode(errorCode);
							err.setConstraintReference(1, "cvc-identity-constraint", 
								this.identityConstraint is com.weldelia.schema.Unique ? "4.1" : "4.2.2");
							this.reportValidationError(err, locationId);
						}
					}
				}
				// No stored row equals this one despite the shared hash key, so the row joins the
				// same bucket.
				if (!found)
				{
					com.weldelia.validate.SelectorWatch.ValueEntry entry = new com.weldelia.validate.SelectorWatch.ValueEntry
						();
					entry.systemId = pipe.getLocationProvider().getSystemId(locationId);
					entry.lineNumber = pipe.getLocationProvider().getLineNumber(locationId);
					entry.values = currentRow;
					//  it's referenced, not unique
					entry.flags = isTarget ? 0 : 1;
					values.add(entry);
				}
			}
			else
			{
				java.util.List entries = new java.util.ArrayList(10);
				com.weldelia.validate.SelectorWatch.ValueEntry entry = new com.weldelia.validate.SelectorWatch.ValueEntry
					();
				entry.systemId = pipe.getLocationProvider().getSystemId(locationId);
				entry.lineNumber = pipe.getLocationProvider().getLineNumber(locationId);
				entry.values = currentRow;
				//  num of times referenced (for keyref only)
				entry.flags = isTarget == false ? 1 : 0x10000;
				entries.add(entry);
				this.table.put(key.ToString(), entries);
			}
		}

		/// <summary>
		/// Names a column for messages: "field" when there is only one, otherwise ordinal words.
		/// Column 0 gives "first field", column 5 gives "6th field" and column 20 gives "field 21".
		/// </summary>
		private string identifyField(int n)
		{
			if (this.numberOfColumns == 1)
			{
				return "field";
			}
			else
			{
				if (n == 0)
				{
					return "first field";
				}
				else
				{
					if (n == 1)
					{
						return "second field";
					}
					else
					{
						if (n == 2)
						{
							return "third field";
						}
						else
						{
							if (n < 20)
							{
								return "" + (n + 1) + "th field";
							}
							else
							{
								return "field " + (n + 1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns the numeric location into a source locator through the pipeline's location
		/// provider, then delegates to the locator overload.
		/// </summary>
		protected internal virtual void reportValidationError(net.sf.saxon.type.ValidationException
			 err, long locationId)
		{
			net.sf.saxon.@event.PipelineConfiguration pipe = this.getPipelineConfiguration();
			net.sf.saxon.@event.SaxonLocator locator = net.sf.saxon.expr.parser.ExpressionLocation.getSourceLocator
				(locationId, pipe.getLocationProvider());
			this.reportValidationError(err, locator);
		}

		/// <summary>
		/// Formats a row for messages. A lone column shows just its value; several are
		/// parenthesised and comma-separated, with an empty slot shown as (), e.g. (A, (), 3).
		/// </summary>
		protected internal virtual string displayRow(net.sf.saxon.om.AtomicSequence[] row
			)
		{
			if (this.numberOfColumns == 1)
			{
				return this.displayValue(row[0]);
			}
			java.lang.StringBuffer buff = new java.lang.StringBuffer(100);
			buff.append('(');
			for (int c = 0; c < this.numberOfColumns; c++)
			{
				if (c != 0)
				{
					buff.append(", ");
				}
				buff.append(this.displayValue(row[c]));
			}
			buff.append(')');
			return buff.ToString();
		}

		private string displayValue(net.sf.saxon.om.AtomicSequence val)
		{
			if (val == null)
			{
				return "()";
			}
			else
			{
				return val.ToString();
			}
		}

		/// <summary>
		/// Sends the error to the pipeline's error listener, falling back to the configuration's.
		/// If the listener throws, the error is marked reported and rethrown as a
		/// ValidationException, unwrapping one carried inside when present. If the listener
		/// returns, the error is counted and is thrown only when incrementErrorCount returns true.
		/// </summary>
		protected internal virtual void reportValidationError(net.sf.saxon.type.ValidationException
			 err, javax.xml.transform.SourceLocator locator)
		{
			net.sf.saxon.@event.PipelineConfiguration pipe = this.getPipelineConfiguration();
			err.setSourceLocator(locator);
			javax.xml.transform.ErrorListener handler = pipe.getErrorListener();
			if (handler == null)
			{
				handler = pipe.getConfiguration().getErrorListener();
			}
			try
			{
				handler.fatalError(err);
				err.setHasBeenReported(true);
			}
			catch (javax.xml.transform.TransformerException te)
			{
				err.setHasBeenReported(true);
				if (te is net.sf.saxon.type.ValidationException)
				{
					throw (net.sf.saxon.type.ValidationException)te;
				}
				if (te.getException() is net.sf.saxon.type.ValidationException)
				{
					throw (net.sf.saxon.type.ValidationException)te.getException();
				}
				javax.xml.transform.TransformerException en = te;
				throw new net.sf.saxon.type.ValidationException(en);
			}
			if (this.constraintChecker.getValidationContext().incrementErrorCount())
			{
				throw err;
			}
		}

		/// <summary>
		/// The table starts empty, the selector's pattern becomes this watch's selection, and each
		/// field of the constraint gets one column.
		/// </summary>
		public SelectorWatch(ConstraintChecker checker, com.weldelia.schema.IdentityConstraint
			 uniqueConstraint)
		{
			this.activationStack = null;
			this.table = new java.util.HashMap(100);
			this.identityConstraint = uniqueConstraint;
			this.constraintChecker = checker;
			this.setSelection(uniqueConstraint.getSelector().getSelection());
			this.numberOfColumns = uniqueConstraint.getFields().size();
		}

		/// <summary>
		/// A nested match pushes the outer row onto the stack, which is created on first use. Each
		/// FieldWatch gets a reference to the new row array and its own column index, so the field
		/// watchers write straight into it. Returns null, passing no receiver back.
		/// </summary>
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.stream.om.FleetingNode
			 node, int locationId)
		{
			if (this.currentRow != null)
			{
				if (this.activationStack == null)
				{
					this.activationStack = new java.util.Stack();
				}
				this.activationStack.push(this.currentRow);
			}
			this.currentRow = new net.sf.saxon.om.AtomicSequence[this.numberOfColumns];
			int j = 0;
			com.weldelia.validate.ConstraintChecker checker = this.constraintChecker;
			//  each identity constraint is monitoring the output of each field
			for (java.util.Iterator i = this.identityConstraint.getFields().iterator(); i.hasNext
				(); )
			{
				com.weldelia.schema.IdentityField field = (com.weldelia.schema.IdentityField)i.next
					();
				net.sf.saxon.pattern.Pattern p = field.getSelection();
				com.weldelia.validate.FieldWatch watcher = new com.weldelia.validate.FieldWatch(this
					, p, this.currentRow, j++);
				watcher.setAnchorNode(node);
				watcher.setNamespaceResolver(this.getNamespaceResolver());
				checker.addWatch(watcher);
			}
			return null;
		}

		/// <summary>
		/// Checks the finished row as a selected row, then pops the enclosing row, or clears it
		/// when none is pending.
		/// </summary>
		public override void endSelectedParentNode(int locationId)
		{
			this.checkRow(this.currentRow, false, locationId);
			if (this.activationStack != null && !this.activationStack.isEmpty())
			{
				this.currentRow = (net.sf.saxon.om.AtomicSequence[])this.activationStack.pop();
			}
			else
			{
				this.currentRow = null;
			}
		}

		/// <summary>
		/// There is nothing to release, so it does nothing.
		/// </summary>
		public override void close()
		{
		}

		/// <summary>
		/// The constraint being enforced; whether it is a Unique, Key or KeyRef decides which
		/// checks run.
		/// </summary>
		internal com.weldelia.schema.IdentityConstraint identityConstraint;

		/// <summary>
		/// Supplies the validation context whose error code and error count every report uses;
		/// field watchers are also registered here.
		/// </summary>
		internal com.weldelia.validate.ConstraintChecker constraintChecker;

		/// <summary>
		/// Number of fields, which is the length of every row.
		/// </summary>
		internal int numberOfColumns;

		/// <summary>
		/// Row being filled for the innermost selected node, or null between selections.
		/// </summary>
		internal net.sf.saxon.om.AtomicSequence[] currentRow;

		//  used to save and restore currentRow
		internal java.util.Stack activationStack;

		//  the hashtable of values and of selected nodes
		internal java.util.HashMap table;

		/// <summary>
		/// One stored row, together with where it was found.
		/// </summary>
		internal sealed class ValueEntry : java.lang.Object
		{
			internal ValueEntry()
			{
			}

			/// <summary>
			/// Document where the row was first stored, taken from the pipeline's location
			/// provider.
			/// </summary>
			internal string systemId;

			/// <summary>
			/// Line where the row was first stored.
			/// </summary>
			internal int lineNumber;

			/// <summary>
			/// The row array itself, held by reference, so later writes to that array are seen
			/// here.
			/// </summary>
			internal net.sf.saxon.om.AtomicSequence[] values;

			/// <summary>
			/// Bit 0 is set when the constraint's own selector produced the value; the high 16 bits
			/// count target rows that matched it.
			/// </summary>
			internal int flags;
		}
	}
}
