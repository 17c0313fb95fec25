using System;
using com.sun.mail.util;
using javax.activation;
using javax.mail;
using javax.mail.internet;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
namespace com.weldelia.functions.@extfn{



	/// <summary>Send email from within a stylesheet, query, or XPath expression.
	/// @since 9.2
	/// </summary>
	public class SendMail : SystemFunction
	{
		/// <summary>The options parameter for SendMail() </summary>
		/// <since>9.9</since>
		public static OptionsParameter OPTION_DETAILS = null;

		/// <summary>Create an Internet Address, handling possible errors and nulls gracefully.</summary>
		/// <param name="address">the addrress as a String</param>
		/// <param name="context">context for error reporting</param>
		/// <returns>InternetAddress object, or null</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException"> if an invalid address is passed,
		/// for example one that does not separate the real name from the address correctly.
		///
		/// </exception>
		private static InternetAddress parseInternetAddress(String address, XPathContext context)
		{

			if (address.Contains("<"))
			{
				//Have to handle real names in addresses specially
				//Email from is expected to be of the form realname address
				string[] parts = address.Split('<');
				string realName = parts[0].Substring(0, parts[0].Length - 1);
				string emailAddress = parts[1].Substring(0, parts[1].Length - 1);
				try
				{
					return new InternetAddress(emailAddress, realName);
				}
				catch (java.io.UnsupportedEncodingException e) 
				{
					throw new XPathException("saxon:send-mail error:" + e.getMessage(), "SXJM0002", context);
				}
			}
			// Addresses with no '<' are parsed whole. An AddressException becomes SXJM0002.
			try { return new InternetAddress(address);}
			catch (AddressException e)
			{
				throw new XPathException("saxon:send-mail error:" + e.getMessage(), "SXJM0002", context);
			}
		}
		/// <summary>Wrapper to extract a property of the correct type from the mailconfig argument map </summary>
		/// <param name="context">XPathContext for error reporting</param>
		/// <param name="propMap">the configuration map</param>
		/// <param name="propName">the property to find in the map</param>
		/// <param name="defaultVal">message of the error raised when the property cannot be used, or null</param>
		/// <param name="reqType">required type of the extracted GroundedValue</param>
		/// <returns>the value of the property, of the required typoe, or null if it cannot be used and defaultVal is null</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if the property cannot be used to extract a value of the requiredType
		/// and defaultVal is not null</exception>
		private static GroundedValue checkMailProperty(XPathContext context, MapItem propMap, String propName, String defaultVal, SequenceType reqType)
		{
			// Any exception in this block is caught below, including the SXJM0001 type error
			// thrown here. A missing key, a wrong type and a failed lookup therefore all end the
			// same way: null when defaultVal is null, otherwise an XPathException carrying
			// defaultVal.
			try
			{
				GroundedValue candidate = propMap.get(new StringValue(propName)).materialize();

				if (!reqType.matches(candidate, context.getConfiguration().getTypeHierarchy()))
				{
					throw new XPathException("saxon:send-mail error: Invalid type for email configuration option " + propName, "SXJM0001", context);
				}
				return candidate;
			}
			catch (Exception ignored)
			{
				//Ignored - do nothing here
			}
			if (defaultVal == null)
			{ 
				return null;
				}
			else 
			{
				throw new XPathException(defaultVal);
				}
		}

		/// <summary>A simple string conversion that returns null instead of throwing an error</summary>
		/// <param name="output">a value that can be converted to a string or null</param>
		/// <returns>the string value of the argument, or null if conversion is not possible</returns>
		private String toStringOrNull(Sequence output)
		{
			try
			{
				// Yields null for a null sequence, an empty sequence or a conversion error. Only
				// the first item is used.
				if (output == null)
				{
					return null;
				}
				else if (output.head() != null)
				{
					return output.head().getStringValue();
				}
			}
			catch (net.sf.saxon.trans.XPathException ignored)
			{
				return null;
			}
			return null;
		}
		/// <summary>Sanitize email recipient addresses</summary>
		/// <param name="recipientSequence">sequence of email addresses of people to recieve mail</param>
		/// <param name="context">context for error reporting</param>
		/// <returns>array of InternetAddress</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if an invalid address (that wouldnt pass InternetAddress.validate) is passed</exception>
		private static InternetAddress[] createRecipients(Sequence recipientSequence, XPathContext context)
		{
			// Keeps input order. An empty sequence yields an empty array.
			SequenceIterator messageIter = recipientSequence.iterate();
			java.util.ArrayList recips = new java.util.ArrayList();
			Item email;
			while ((email = messageIter.next()) != null)
			{
				try
				{
					recips.add(parseInternetAddress(email.getStringValue(), context));
				}
				catch (Exception err)
				{
					// Wraps every failure, including SXJM0002 from parseInternetAddress, under a
					// "sendMail Error:" prefix.
					throw new XPathException("sendMail Error:" + err.Message, "SXJM0002", context);
				}
			}
			return (InternetAddress[]) recips.toArray(new InternetAddress[0]);
		}	

		public override int getSpecialProperties(Expression[] arguments)
		{
			return 0;
		}

		/// <summary>Create a MimeBodyPart for an attached file, text, or other object.</summary>
		/// <param name="context">for error messages and attribute updating</param>
		/// <param name="item">an item from the options map (e.g. filename with contents, attachment metadata)</param>
		/// <returns>a MimeBodyPart that can be added to the message</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if the specifications are not recognised</exception>
		private static BodyPart createAttachment(XPathContext context, Item item)
		{
			MapItem attachment;
			if (item is MapItem)
			{ 
				attachment = (MapItem) item;
				}
			else
			{
				throw new XPathException("saxon:send-mail error: Invalid attachment type ", "SXJE0051", context);
				}

			MimeBodyPart part = new MimeBodyPart();

			String fileName = null;
			//process optional filename
			if (attachment.get(new StringValue("setFilename")) != null)
			{
				fileName = checkMailProperty(context, attachment, "setFilename", null, SequenceType.SINGLE_STRING).head().getStringValue();
				part.setFileName(fileName);
			}
			//Process options in attributes
			if (attachment.get(new StringValue("contentFromFile")) != null)
			{
				String tempPath = checkMailProperty(context, attachment, "contentFromFile", null, SequenceType.SINGLE_STRING).head().getStringValue();
				if (tempPath != null)
				{
					FileDataSource source = new FileDataSource(tempPath);
					part.setDataHandler(new DataHandler(source));
					// The file's own name is used only when setFilename was not given.
					if (fileName == null)
					{
						part.setFileName(source.getName());				
						}
					return part;
					}
			}
			// Content sources are checked in a fixed order: contentFromFile, then contentFromURI,
			// then stringContent, then contentFromString. The first one present returns the part,
			// so later keys are ignored.
			if (attachment.get(new StringValue("contentFromURI")) != null)
			{
				String sourceUrl = checkMailProperty(context, attachment, "contentFromURI", null, SequenceType.SINGLE_STRING).head().getStringValue();
				if (sourceUrl != null)
				{
					java.net.URL url;
					try
					{
						url = new java.net.URL(sourceUrl);
					}
					catch (java.net.MalformedURLException e2)
					{
						throw new XPathException("Error in attachment value cotnentFromURL: " + e2.getMessage(), "SXJE0051", context);
						}
					part.setDataHandler(new DataHandler(url));
					return part;
					}
			}
			if (attachment.get(new StringValue("stringContent")) != null)
			{
				string content = checkMailProperty(context, attachment, "stringContent", null, SequenceType.SINGLE_STRING).head().getStringValue();
				if (content != null)
				{
					part.setText(content);
					return part;
					}
			}
			else if (attachment.get(new StringValue("contentFromString")) != null)
			{
				string content = checkMailProperty(context, attachment, "contentFromString", null, SequenceType.SINGLE_STRING).head().getStringValue();
				if (content != null)
				{
					part.setText(content);
					return part;
					}
			}
			//If no valid property found
			throw new XPathException("Invalid name/number of arguments  for attachment map", "SXJE0051", context);
		}

		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
string message = arguments[1].head().getStringValue();
			var attachments = arguments[2].head();
			var groundedMap = (MapItem) arguments[0].head();

			// Applies the defaults and checks from the static constructor. Missing cc and bcc
			// become empty sequences, html and ssl become false, port becomes 25, and a missing
			// smtp-server or to raises SXJM0001.
			var processMap = SendMail.OPTION_DETAILS.processSuppliedOptions(groundedMap, context);

			var failuremsg = "";

			var smtpServer = this.toStringOrNull((Sequence) processMap.get("smtp-server"));
			var from = this.toStringOrNull((Sequence) processMap.get("from"));
			var user = this.toStringOrNull((Sequence) processMap.get("username"));
			var pass = this.toStringOrNull((Sequence) processMap.get("password"));
			var name = this.toStringOrNull((Sequence) processMap.get("realname"));
			var toGV = ((Sequence) processMap.get("to")).materialize();
			var ccGV = ((Sequence) processMap.get("cc")).materialize();
			var bccGV = ((Sequence) processMap.get("bcc")).materialize();

			var portString = this.toStringOrNull((Sequence) processMap.get("port"));
			int port;
			try
			{
				// The integer option is read back through its string value, so 587 gives "587" and
				// then 587. If no port value reaches this point, it falls back to 25.
				port = portString != null ? java.lang.Integer.parseInt(portString) : 25;
			}
			catch (java.lang.NumberFormatException ex)
			{
				throw new XPathException("saxon:send-mail: Invalid port number " + ex.Message, "SXJM0001", context);
			}

			var htmlString = this.toStringOrNull((Sequence) processMap.get("html"));
			// html is true only when the string value is exactly "true", which is the string value
			// of boolean true.
			var html = "true".Equals(htmlString);

			// Relies on the ssl default of false, so head() always has a value here.
			var sslBoolean = ((GroundedValue) ((Sequence) processMap.get("ssl")).head()).effectiveBooleanValue();
			var ssl = sslBoolean;

			//Mail server results setup
			var mailproperties = new java.util.Properties();
			mailproperties.setProperty("mail.smtp.host", smtpServer);
			mailproperties.setProperty("mail.smtp.port", port.ToString());
			if (user != null)
			{
				mailproperties.setProperty("mail.smtp.user", user);
			}
			// SMTP authentication is always requested, whether or not a username is given.
			mailproperties.setProperty("mail.smtp.auth", "true");
			mailproperties.setProperty("mail.debug", "false");

			//This needs to be a secure factory
			if (ssl)
			{

				MailSSLSocketFactory sf = null;
				try
				{
					sf = new MailSSLSocketFactory();
				}
				catch (java.security.GeneralSecurityException e)
				{
					e.printStackTrace();

				}

				// Host certificates are not all trusted.
				sf.setTrustAllHosts(false);
				mailproperties.put("mail.smtp.ssl.socketFactory", sf);
				// Whenever ssl is true, STARTTLS is enabled along with the SSL socket factory.
				mailproperties.setProperty("mail.smtp.starttls.enable", "true");
				mailproperties.setProperty("mail.smtp.socketFactory.port", port.ToString());
				mailproperties.setProperty("mail.smtp.socketFactory.class", "javax.net.ssl.SSLSocketFactory");
				mailproperties.setProperty("mail.smtp.socketFactory.fallback", "false");
			}

			// Reads the map as supplied, not processMap. Keys starting with "mail."
			// (case-sensitive) are copied after the properties above, so setProperty lets them
			// replace those values. For example, a "mail.smtp.port" key replaces the port set from
			// "port".
			var otherDetails = groundedMap.keyValuePairs().iterator();
			while (otherDetails.hasNext())
			{
				var keyValue = (KeyValuePair) otherDetails.next();

				if (keyValue.key.getStringValue().StartsWith("mail.", StringComparison.Ordinal))
				{
					// Only the first item of each value is used. A value that is an empty sequence
					// is skipped and leaves any earlier setting in place.
					var item = (Sequence) keyValue.value;
					var head = item.head();
					if (head != null)
					{
						mailproperties.setProperty(keyValue.key.getStringValue(), head.getStringValue());
					}
				}
			}

			var myEmail = new Mailer2(mailproperties, pass);
			try
			{
				myEmail.setSender(from, name);
			}
			catch (Exception e)
			{
				throw new XPathException("saxon:send-mail error in sender details: " + e.Message, "SXJM0001", context);
			}

			// To recipients are always added, even when the sequence is empty. Cc and bcc are
			// added only when non-empty.
			myEmail.addRecipients(Message.RecipientType.TO, createRecipients(toGV, context));
			if (ccGV.getLength() > 0)
			{
				myEmail.addRecipients(Message.RecipientType.CC, createRecipients(ccGV, context));
			}
			if (bccGV.getLength() > 0)
			{
				myEmail.addRecipients(Message.RecipientType.BCC, createRecipients(bccGV, context));
			}
			//Update error value with message if required
			if (message != null)
			{
				// failuremsg stays an empty string unless the message argument has a string value.
				// It is passed to sendMail as the first argument.
				failuremsg = message;
			} 
			
			// Attachments are read only when a fourth argument is supplied. Only
			// MessagingException is rewrapped here; XPathExceptions from createAttachment
			// propagate unchanged.
			if (arguments.Length == 4)
			{
				Sequence attList = arguments[3];
				SequenceIterator it2 = attList.iterate();
				Item attachment;

				try
				{
					while ((attachment = it2.next()) != null)
					{
						myEmail.addBodyPart(createAttachment(context, attachment));
					}
				}
				catch (MessagingException e)
				{
					throw new XPathException("Error in send-mail attachment(s): " + e.getMessage(), "SXJM0002", context);
				}		
			}

			var body = "";
			// A string body is sent as-is. Otherwise the body is serialized as indented HTML, and
			// it must be a node for the cast to succeed.
			if (attachments is StringValue)
			{
				body = attachments.getStringValue();
			}
			else if (attachments is Item || html)
			{
				var descendants = ((NodeInfo) attachments).iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
				NodeInfo node;
				while ((node = descendants.next()) != null)
				{
					if (node.getLocalPart().Equals("html"))
					{
						break;
					}
				}

				var stringWriter = new java.io.StringWriter();
				var result = new javax.xml.transform.stream.StreamResult(stringWriter);
				var properties = new java.util.Properties();
				properties.setProperty("method", "html");
				properties.setProperty("indent", "yes");
				try
				{
					QueryResult.serialize((NodeInfo) attachments, result, properties);
				}
				catch (XPathException e)
				{
					throw new XPathException("Serialization failed: " + e.Message, "SXJM0001", context);
				}
				body = stringWriter.toString();
			}
			
			try
			{
				// Every failure while sending is reported as SXJM0002, whatever its cause.
				myEmail.sendMail(failuremsg, body);
			}
			catch (Exception e)
			{
				throw new XPathException("Send-mail authentication failure: " + e.Message, "SXJM0002", context);
			}

			// Returns true only when sending did not throw; every failure raises an error instead.
			return BooleanValue.get(true);
		}

		static SendMail()
		{
			{
				var optionDetails = new OptionsParameter();
				optionDetails.addRequiredOption("smtp-server", SequenceType.SINGLE_STRING);
				optionDetails.addRequiredOption(
					"to", SequenceType.STRING_SEQUENCE);
				optionDetails.addAllowedOption(
					"cc", SequenceType.STRING_SEQUENCE, EmptyAtomicSequence.getInstance());
				optionDetails.addAllowedOption(
					"bcc", SequenceType.STRING_SEQUENCE, EmptyAtomicSequence.getInstance());
				optionDetails.addAllowedOption(
					"from", SequenceType.SINGLE_STRING);
				optionDetails.addAllowedOption(
					"username", SequenceType.SINGLE_STRING);
				optionDetails.addAllowedOption(
					"password", SequenceType.SINGLE_STRING);
				optionDetails.addAllowedOption(
					"realname", SequenceType.SINGLE_STRING);
				optionDetails.addAllowedOption(
					"html", SequenceType.SINGLE_BOOLEAN, BooleanValue.FALSE);
				optionDetails.addAllowedOption(
					"ssl", SequenceType.SINGLE_BOOLEAN, BooleanValue.FALSE);
				optionDetails.addAllowedOption(
					"port", SequenceType.SINGLE_INTEGER, new Int64Value(25));
				// A missing required option, such as smtp-server or to, is reported with this
				// code.
				optionDetails.setErrorCodeForAbsentValue("SXJM0001");
				// Lets string values be cast to the declared types, so a port of "587" is accepted
				// as an integer.
				optionDetails.setAllowCastFromString(true);
				OPTION_DETAILS = optionDetails;
			}
		}
	}
}
