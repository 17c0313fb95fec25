/*
 * Finds, parses and checks a signed XML license, either from a file or from text the caller
 * supplies, and fills the inherited features properties from it. loadLicense first lets the base
 * class look for a license and searches for saxon-license.xml (in SAXON_HOME/bin, then in the
 * working directory) only when that lookup fails with NOT_FOUND. supplyLicenseKey reads the whole
 * text from a reader instead. Both paths parse into an XmlDocument with external resolution
 * switched off and pass it to processLicenseFile. That method checks the XML signature, copies the
 * root's child elements into features, then applies the expiry and upgrade-window checks. Each
 * failure is raised as a LicenseException whose reason code tells callers which case occurred.
 */
namespace com.weldelia.config
{
	using System;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using System.Security.Cryptography.Xml;
	using System.Xml;

	using IKVM.Attributes;

	using java.util;

	using net.sf.saxon.expr;

	using net.sf.saxon.om;

	using net.sf.saxon.trans;

	using net.sf.saxon.value;

	/// <summary>
	/// A Verifier that checks license signatures with the .NET SignedXml and RSA classes instead of
	/// a Java signature library.
	/// </summary>
	public sealed class DotNetVerifier : Verifier
	{
		/// <summary>
		/// RSA public key in the XML RSAKeyValue form, set in the constructor and tried only when
		/// the signature fails against KEY1.
		/// </summary>
		private string KEY0;

		/// <summary>
		/// RSA public key in the same form, tried first for every license.
		/// </summary>
		private string KEY1;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void pl()
		{
		}

		/// <summary>
		/// Process the license file, having located it and parsed it into an XML document
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void processLicenseFile(XmlDocument licenseFile, string source)
		{
			RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
			rSACryptoServiceProvider.FromXmlString(KEY1);
			SignedXml signedXml;
			try
			{
				signedXml = new SignedXml(licenseFile);
			}
			catch (Exception ex)
			{
				java.lang.Throwable.instancehelper_printStackTrace(ex);
				throw new java.lang.RuntimeException(ex);
			}
			try
			{
				// Only the first Signature element in the XML-DSig namespace is used. If there is
				// none, Item(0) gives null and LoadXml rejects it, so the catch below reports a
				// missing signature.
				XmlNode xmlNode = licenseFile.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#").Item(0);
				signedXml.LoadXml((XmlElement)xmlNode);
			}
			catch (Exception)
			{
				java.lang.System.err.println("Error: no signature found in license file.");
				if (source != null)
				{
					java.lang.System.err.println("License was loaded from " + source);
				}
				throw new LicenseException("Error: no signature found in license file.", LicenseException.INVALID);
			}
			// The signature is accepted if either key verifies it, so licenses signed with either
			// key load.
			if (!signedXml.CheckSignature(rSACryptoServiceProvider))
			{
				rSACryptoServiceProvider = new RSACryptoServiceProvider();
				rSACryptoServiceProvider.FromXmlString(KEY0);
				if (!signedXml.CheckSignature(rSACryptoServiceProvider))
				{
					java.lang.System.err.println("Error: signature found in license file is invalid.");
					if (source != null)
					{
						java.lang.System.err.println("License was loaded from " + source);
					}
					throw new LicenseException("Error: signature found in license file is invalid.", LicenseException.INVALID);
				}
			}
			// Only direct children of the root become features. Nodes whose names start with '#'
			// (text, whitespace, comments) are skipped. A repeated element name overwrites the
			// earlier value.
			XmlNodeList childNodes = licenseFile.DocumentElement.ChildNodes;
			features = new Properties();
			for (int i = 0; i < childNodes.Count; i++)
			{
				XmlNode xmlNode2 = childNodes.Item(i);
				if (!xmlNode2.Name.StartsWith("#", StringComparison.Ordinal))
				{
					features.setProperty(xmlNode2.LocalName, xmlNode2.InnerText);
				}
			}
			try
			{
				// Expiry is checked before the upgrade window, so an expired license reports
				// EXPIRED, not a version mismatch.
				if (daysLeft() < 0)
				{
					throw new LicenseException("License has expired", LicenseException.EXPIRED);
				}
				// "Z" is appended to both dates so they share the UTC timezone before they are
				// subtracted.
				DateValue dateValue = new DateValue(java.lang.CharSequence.Cast(features.getProperty("Issued") + "Z"));
				DateValue dateValue2 = new DateValue(java.lang.CharSequence.Cast(net.sf.saxon.Version.getReleaseDate() + "Z"));
				string text5 = features.getProperty("UpgradeDays");
				// When UpgradeDays is absent, the license covers releases up to 366 days after its
				// Issued date.
				int num = 366;
				if (text5 != null)
				{
					num = java.lang.Integer.parseInt(text5.Trim());
				}
				DayTimeDurationValue dayTimeDurationValue = dateValue2.subtract((CalendarValue)dateValue, (XPathContext)null);
				// Example: with 366 days the limit is 86400*366 = 31,622,400 seconds. A release
				// 400 days after issue gives 34,560,000 seconds and is rejected.
				if (dayTimeDurationValue.getLengthInSeconds() > 86400 * num)
				{
					java.lang.System.err.println("The installed license does not cover this Saxon version.");
					if (source != null)
					{
						java.lang.System.err.println("License was loaded from " + source);
					}
					throw new LicenseException("The installed license does not cover this Saxon version", LicenseException.EXPIRED);
				}
			}
			catch (XPathException ex3)
			{
				ex3.printStackTrace();
				java.lang.System.err.println("Invalid date in license file.");
				if (source != null)
				{
					java.lang.System.err.println("License was loaded from " + source);
				}
				throw new LicenseException("Invalid date in license file", LicenseException.INVALID);
			}
		}

		public DotNetVerifier()
		{
			KEY0 = "<RSAKeyValue><Modulus>3UsHs696nGvsLRgs9ToQLD1SETexbBt05NDE4o2J3y+5QnfMcmT6oPohYBC1EcW4OtIsIEmU0b3Rvjhdhyzq9eA2Hz6bdvQjBQGr/x/E/6Tbwh87yHTLz81sWgMwgRe6K8+JdCAnaU+PMSo5DN6CidZIbDuExE/+5e35TKrfx20=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
			KEY1 = "<RSAKeyValue><Modulus>0kfT0jBlKMv00FysWT12RMdZ6AaFrD8KszTvwDFJClms8YvOrbA+U/r0TmxgqHe6Ib1vEmOttLhfdEOJyOjn7DZCEztDPS2Q1/1e3A6NZHKGQRfb3aOB6cO+A7zqI+lYf0gMqYBappJY5bAIOQHDL7gnSYhhKvU/oYCII9xOkJE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		}

		/// <summary>
		/// Read the Saxon License File and check it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void loadLicense(bool tracing)
		{
			try
			{
				base.loadLicense(tracing);
				return;
			}
			catch (LicenseException ex)
			{
				// Any reason other than NOT_FOUND is rethrown unchanged, so a broken .lic file is
				// never masked by a fallback to the XML file.
				if (ex.getReason() != LicenseException.NOT_FOUND)
				{
					throw;
				}
				if (tracing)
				{
					java.lang.System.err.println("Failed to locate saxon-license.lic: looking for saxon-license.xml");
				}
			}
			string text = Environment.GetEnvironmentVariable("SAXON_HOME");
			if (text != null)
			{
				// Appends exactly one separator before bin, whether or not SAXON_HOME already ends
				// with one.
				if (text.EndsWith("/") || text.EndsWith("\\"))
				{
					text += "bin/saxon-license.xml";
				}
				else
				{
					text += "/bin/saxon-license.xml";
				}
			}
			if (text != null && new java.io.File(text).exists())
			{
				if (tracing)
				{
					java.lang.System.err.println("Reading " + text);
				}
			}
			else
			{
				// The working directory is tried only when SAXON_HOME is unset or its file is
				// missing.
				string text2 = java.lang.System.getProperty("user.dir") + "\\saxon-license.xml";
				if (new java.io.File(text2).exists())
				{
					if (tracing)
					{
						java.lang.System.err.println("Reading " + text2);
					}
					text = text2;
				}
				else
				{
					if (tracing)
					{
						java.lang.System.err.println("License file saxon-license.xml not found");
					}
					string text3 = "Error: license file not found. Tried in " + text + " and in " + text2;
					throw new LicenseException(text3, LicenseException.NOT_FOUND);
				}
			}
			XmlDocument xmlDocument = new XmlDocument();
			// Clearing the resolver stops DTDs and external entities in the license from being
			// fetched during parsing.
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(text);
			}
			catch (Exception ex2)
			{
				java.lang.System.err.println("Failed parsing Saxon license file at " + text);
				java.lang.Throwable.instancehelper_printStackTrace(ex2);
				string text4 = java.lang.Throwable.instancehelper_getMessage(ex2);
				throw new LicenseException(text4, LicenseException.INVALID);
			}
			// The path is passed on so that error messages can say where the license came from.
			processLicenseFile(xmlDocument, text);
		}

		/// <summary>
		/// Supply a license key. This method is provided so that OEMs can distribute a license key
		/// within their own application.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void supplyLicenseKey(java.io.BufferedReader reader)
		{
			// Lines are joined with no separators between them before parsing.
			FastStringBuffer fastStringBuffer = new FastStringBuffer(256);
			try
			{
				string text;
				while ((text = reader.readLine()) != null)
				{
					fastStringBuffer.append(text);
				}
			}
			catch (java.io.IOException ex)
			{
				string text2 = java.lang.Throwable.instancehelper_getMessage(ex);
				// A read failure is reported as NOT_FOUND rather than INVALID.
				throw new LicenseException(text2, LicenseException.NOT_FOUND);
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load((TextReader)new StringReader(fastStringBuffer.toString()));
			}
			catch (Exception ex2)
			{
				java.lang.System.err.println("Failed parsing OEM-supplied Saxon license file");
				java.lang.Throwable.instancehelper_printStackTrace(ex2);
				string text3 = java.lang.Throwable.instancehelper_getMessage(ex2);
				throw new LicenseException(text3, LicenseException.INVALID);
			}
			features = new Properties();
			// A null source makes error messages leave out the load location.
			processLicenseFile(xmlDocument, null);
			string text4 = features.getProperty("Company");
			// An OEM key must also pass the signature and date checks, and its Company value must
			// start with "OEM" (case-sensitive, ordinal).
			if (text4 == null || !text4.StartsWith("OEM", StringComparison.Ordinal))
			{
				throw new LicenseException("License key supplied is not a valid OEM license key", LicenseException.INVALID);
			}
		}

		[HideFromJava]
		static DotNetVerifier()
		{
			Verifier.pj();
		}
	}
}
