using System;
using System.Runtime.CompilerServices;
using System.Text;
using javaio = java.io;

/// <summary>
/// Class Verifier checks the digital licence communicated to Saxon by the user
/// </summary>
/// 

using net.sf.saxon;
using net.sf.saxon.lib;
using net.sf.saxon.expr;
using net.sf.saxon.query;
using net.sf.saxon.functions;
using net.sf.saxon.value;
using net.sf.saxon.pattern;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.z;
namespace com.weldelia.config {
    /// <summary>
    /// Holds one primary licence and any number of secondary licences keyed by integer handles. The
    /// status field decides whether the primary licence is loaded, loaded lazily or refused.
    /// </summary>
    public class Verifier : java.lang.Object {
        private const bool DISABLED = false;
        /// <summary>
        /// 24 × 60 × 60 × 1000 = 86,400,000 ms, which fits in an int.
        /// </summary>
        private const int MS_A_DAY = 24 * 60 * 60 * 1000;

        /**
         * The license for the primary product (ie the product the user has actually purchased), loaded and
         * parsed into a HashMap. Even if it is an OEM licence, it is loaded at the point where the configuration
         * is JIT-loaded, because this may be the normal situation. If the user supplies a licence to use for Saxon-EE
         * functionality, that is stored in this field.
         */
        private License primaryLicense;

        /**
         * Secondary licenses (typically OEM licences discovered in XSLT export files), stored as a set of
         * HashMap objects.
         */
        private IntHashMap secondaryLicenses = new IntHashMap();

        /**
         * Current state of the saxon-license.lic file. In particular: has it been read yet; if so, was it usable
         */
        protected internal int status = UNREAD;

        /// <summary>
        /// Once status is UNAVAILABLE it stays so, and loadPrimaryLicense then throws without
        /// searching again. Only loadLicense(string) or supplyLicenseKey can set it back to
        /// AVAILABLE.
        /// </summary>
        public const int UNREAD = 0;
        public const int AVAILABLE = 1;
        public const int UNAVAILABLE = 2;

        public const string LICENSE_FILE_NAME = "saxon-license.lic";

    
        /// <summary>
        /// Hex text of an X.509 encoded DSA public key, because verify hands the decoded bytes to
        /// X509EncodedKeySpec. It must stay upper-case hex, since convertHexToBinary rejects 'a' to
        /// 'f'.
        /// </summary>
        private const string PUBLIC_KEY = 
            "308201B73082012C06072A8648CE3804013082011F02818100FD7F53811D75122952DF4A9C2EECE4E7F611B7523CEF4400C31E3F80B65126694" +
            "55D402251FB593D8D58FABFC5F5BA30F6CB9B556CD7813B801D346FF26660B76B9950A5A49F9FE8047B1022C24FBBA9D7FEB7C61BF83B57E7C6A" +
            "8A6150F04FB83F6D3C51EC3023554135A169132F675F3AE2B61D72AEFF22203199DD14801C70215009760508F15230BCCB292B982A2EB840BF0" +
            "581CF502818100F7E1A085D69B3DDECBBCAB5C36B857B97994AFBBFA3AEA82F9574C0B3D0782675159578EBAD4594FE67107108180B449167123" +
            "E84C281613B7CF09328CC8A6E13C167A8B547C8D28E0A3AE1E2BB3A675916EA37F0BFA213562F1FB627A01243BCCA4F1BEA8519089A883DFE15A" +
            "E59F06928B665E807B552564014C3BFECF492A03818400028180" +
            "6CA067E469754A2F98D08965D35AB41252974F69FCD260152CFB58F94D8B956D6A1A91CC213A11107301DD37C85B383DDA409EC067D2A8C4BE66" +
            "51020A69AFD533630172D6F96F928667D7705D46E56D364E8E967002A7D864BACB02225F52B271BA1F6522D98FF8299C6273B24BC41202C88578" +
            "97E46B40FD7624A9CB0CC9E8";

        /// <summary>
        /// Set once by the static constructor, so it is filled before any instance can call
        /// configure.
        /// </summary>
        private static byte[] key;

        /**
         * Load a license file, if one is not already loaded, with a specified file name. This method is provided
         * for applications that wish to explicitly load the licence from a location of their choice. If the licence
         * file cannot be loaded (file not found, or licence not valid), a LicenseException is thrown. If a licence
         * file has already been loaded, this method ignores the request, unless the previous attempt failed.
         *
         * @param filename the file name of the licence file. This may be a relative or absolute filename, or it may
         * be a file: URL.
         * @throws LicenseException if the licence file is not successfully loaded because it is missing
         * or not valid
         */

        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void loadLicense(string filename) {
            // Stays 0 for file: URLs and for names that do not exist. The failure reason is then 5
            // rather than 3.
            int usableFile = 0;
            try {
                javaio.InputStream stream;
                if (filename.StartsWith("file:")) {
                    stream = new java.net.URL(filename).openStream();
                } else {
                    usableFile = new javaio.File(filename).exists() ? 1 : 0;
                    stream = new javaio.FileInputStream(filename);
                }
                // readLicenseFile throws LicenseException for a bad signature, expiry or version
                // limit. That leaves primaryLicense and status as they were, because only
                // IOException is caught here.
                primaryLicense = readLicenseFile(stream);
                status = AVAILABLE;
                stream.close();
            } catch (javaio.IOException) {
                primaryLicense = null;
                status = UNAVAILABLE;
                string message = "Failed to read license file " + filename;
                int reason = usableFile == 0 ? 5 : 3;
                throw new LicenseException(message, reason);
            }
        }



        /**
         * Supply the OEM licence to be used. This method provides an alternative way of loading an OEM licence file: it allows
         * the user to supply the content of the OEM licence file directly, rather than loading a licence file from a specified
         * file name, or searching standard locations for a licence file with a well-defined name. This is most suitable for OEM
         * licences, and for licences supplied to Java applications as MIME attachments.
         *
         * @param reader a Reader used to read the licence as plain text. The licence itself is a short text file.
         * All the information is obtained by repeated use of the readLine() method.
         * @throws IllegalArgumentException if the data supplied does not constitute a valid OEM licence file.
         */

        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void supplyLicenseKey(javaio.BufferedReader reader) {
            // configure checks the signature and the date limits first, so its LicenseException
            // leaves status untouched. Only a signed licence can reach the Company test.
            License lic = configure(reader, false);
            string company = lic.getFeature("Company");
            // Only licences whose Company value starts with "OEM" are accepted here. Any other
            // signed licence also clears the current primary licence.
            if (company == null || !company.StartsWith("OEM")) {
                primaryLicense = null;
                status = UNAVAILABLE;
                String message = "License key supplied is not a valid OEM license key";
                throw new java.lang.IllegalArgumentException(message);
            } else {
                primaryLicense = lic;
                status = AVAILABLE;
                return;
            }
        }


        /**
         * Try to obtain a valid licence file and parse it. The file is looked for in the following places
         * in turn: firstly, alongside the code location of the license checking code. Secondly,
         * in the Saxon installation directory. If all else fails, the classPath is searched.
         *
         * @param config the configuration for which the licence is required
         * @return a License representing the contents of the licence file
         */
        protected internal License loadLicense(Configuration config) {

            javaio.InputStream stream = null;
            try {
                // The capacity of 4 covers every entry that can be added: code location, bin
                // subdirectory, installation directory and "classpath".
                java.util.ArrayList triedLocations = new java.util.ArrayList(4);
                // Search order matters: the first location that opens wins, and later ones are
                // never tried.
                stream = lookInCodeLocation(stream, triedLocations);
                if (stream == null) {
                    stream = lookInInstallationDirectory(config, stream, triedLocations);
                }
                if (stream == null) {
                    stream = lookInClassPath(stream);
                }
                if (stream == null) {
                    triedLocations.add("classpath");
                    string location = "License file saxon-license.lic not found. Tried in ";
                    // Builds an English list. For entries A, B and classpath this gives "A, B, and
                    // classpath"; with only classpath it gives "classpath".
                    for (int i = 0; i < triedLocations.size(); i++) {
                        location += (string)triedLocations.get(i);
                        if (i < triedLocations.size() - 2) {
                            location += ", ";
                        } else if (i == triedLocations.size() - 2) {
                            location += ", and ";
                        }
                    }
                    throw new LicenseException(location, 3);
                }
            
                return readLicenseFile(stream);
            } finally {
                try {
                    if (stream != null) {
                        stream.close();
                    }
                } catch (javaio.IOException) {
                }
            }
        }

        /**
         * Test whether a feature is available
         *
         * @param name the name of the feature as a string, for example "XQuery" or "Schema"
         * @param config the Saxon configuration
         * @return "yes" or "true" if the feature is enabled; "no" or "false" if not; null
         * if the feature is not recognized
         */

        public virtual String getFeature(String name, Configuration config) {
            // Throws LicenseException if the licence is missing or was disabled, so null is
            // returned only for an unknown feature name.
            loadPrimaryLicense(config);
            return primaryLicense.getFeature(name);
        }

        /**
         * Indicate that licensing is not required (e.g. because Saxon-EE is running on top of a Saxon-SA licence)
         */

        public virtual void disableLicensing() {
            // Setting UNAVAILABLE rather than UNREAD stops any later lazy search. getFeature and
            // displayLicenseMessage then throw "Saxon license disabled".
            primaryLicense = null;
            status = UNAVAILABLE;
        }

        /**
         * Determine whether a feature is enabled with a registered secondary licence
         *
         * @param license identifies the licence handle previously allocated
         * @param feature identifies the feature number
         * @return true if the feature is enabled with this licence
         */

        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual bool isFeatureAllowedBySecondaryLicense(int license, int feature) {
            License lic = (License)secondaryLicenses.get(license);
            if (lic == null) {
                return false;
            }
            // Feature 8 is granted by any registered licence. Features 2, 4 and 1 each need the
            // matching key to be exactly "yes", and every other number is refused.
            switch (feature) {
                case 8:
                    return true;
                case 2:
                    return "yes".Equals(lic.getFeature("SAT"));
                case 4:
                    return "yes".Equals(lic.getFeature("SAQ"));
                case 1:
                    return "yes".Equals(lic.getFeature("SAV"));
                default:
                    return false;
            }
        }

        /**
         * Get the serial number of the primary licence
         * @return the serial number (a string containing a positive integer, or an OEM code such as "OEM-0003")
         */

        public virtual string getSerialNumber() {
            return primaryLicense.getFeature("Serial");
        }

        /**
         * Load the primary license, unless it has been done before.
         * @param config the Saxon configuration
         */
        protected internal void loadPrimaryLicense(Configuration config) {
            if (status == UNAVAILABLE) {
                throw new LicenseException("Saxon license disabled", 3);
            }
            // The search runs only on the first call. A failure is recorded as UNAVAILABLE before
            // it is rethrown, so it is not retried.
            if (status == UNREAD) {
                LicenseException err;
                try {
                    primaryLicense = loadLicense(config);
                    status = AVAILABLE;
                } catch (LicenseException e) {
                    err = e;
                    primaryLicense = null;
                    status = UNAVAILABLE;
                    throw err;
                }
            }
        }

        /**
         * Register a secondary license (typically embedded in an xsl:export-file document element)
         * @param dmk a data model key containing a Base64
         *            binary encoding of the license file
         * @return an integer handle that can be used to check whether a particular feature is
         *         enabled with that licence.
         * @throws LicenseException if the license file cannot be validated or parsed
         */

        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual int registerSecondaryLicense(string dmk) {
            try {
                Base64BinaryValue b64 = new Base64BinaryValue(java.lang.CharSequence.Cast(dmk));
                byte[] bin = b64.getBinaryValue();
                javaio.ByteArrayInputStream inputStream = new javaio.ByteArrayInputStream(bin);
                javaio.BufferedReader reader = new javaio.BufferedReader(
                        new javaio.InputStreamReader(inputStream, "utf8"));
                License lic = configure(reader, true);
                // The handle starts in 0..262143 (0x3ffff) and is found by probing upward to the
                // first free slot. Probing can push it past 0x3ffff, and registering the same text
                // twice gives two different handles.
                int license = java.lang.String.instancehelper_hashCode(dmk) & 0x3ffff;
                while (true) {
                    if (secondaryLicenses.get(license) != null) {
                        license++;
                    } else {
                        break;
                    }
                }
                secondaryLicenses.put(license, lic);
                return license;
            } catch (XPathException e) {
                throw new LicenseException(e.getMessage(), 2);
            } catch (javaio.IOException e) {
                throw new LicenseException(e.getMessage(), 2);
            }
        }

        /**
         * Display a message about the license in use, and a warning if an evaluation license is about to expire
         * @param config the Saxon configuration
         */
        
        public virtual void displayLicenseMessage(Configuration config) {
            loadPrimaryLicense(config);
            if (config.isTiming()) {
                config.getStandardErrorOutput().println(
                        "Using license serial number " + getSerialNumber());
            }
            // The evaluation warning is shown only when this configuration property is false.
            if (!((java.lang.Boolean)config.getConfigurationProperty(Feature.ema)).booleanValue()) {
                int daysLeft = primaryLicense.daysLeft();
                // daysLeft counts a started day as a whole day, so 1 means less than 24 hours
                // remain. 0 means the licence never expires and prints nothing.
                if (daysLeft == 1) {
                    config.getStandardErrorOutput().println("****** Saxon evaluation license expires tomorrow! ******");
                } else if (daysLeft > 0 && daysLeft < 15) {
                    config.getStandardErrorOutput().println("Saxon evaluation license expires in " + daysLeft + " days");
                }
            }
        }


        private javaio.InputStream lookInCodeLocation(javaio.InputStream stream, java.util.List triedLocations) {
            try {
                java.security.CodeSource codesource = ikvm.runtime.Util.getClassFromObject(this).getProtectionDomain().getCodeSource();
                if (codesource != null) {
                    java.net.URL location = codesource.getLocation();
                    if (location != null) {
                        java.net.URL licenseFileUrl = new java.net.URL(location, LICENSE_FILE_NAME);
                        // The URL is recorded before opening, so it is listed in the "not found"
                        // message even when openStream fails.
                        triedLocations.add(licenseFileUrl.toString());
                        stream = licenseFileUrl.openStream();
                    }
                }
            }  catch (Exception ) {
                // for example, security exception trying to read codesource
            }
            // Any exception leaves the stream as it was passed in, normally null, so the caller
            // goes on to the next location.
            return stream;
        }

        /**
         * Look for the license file in the Saxon installation directory, first in the
         * 'bin' subdirectory and then in the directory itself (the directory of course has to be found by another mechanism)
         * @param config the Saxon configuration
         * @param stream stream representing the license file, set to null if not found
         * @param triedLocations list of locations searched, to be added to if not found
         * @return a stream representing the file if found, otherwise null
         */

        private static javaio.InputStream lookInInstallationDirectory(Configuration config, javaio.InputStream stream, java.util.List triedLocations) {
            string dir = net.sf.saxon.Version.platform.getInstallationDirectory(net.sf.saxon.Version.softwareEdition, config);
            if (dir != null) {
                string licenseFileName;
                // Avoids a doubled separator when the directory already ends with '/' or '\'.
                if (dir.EndsWith("/") || dir.EndsWith("\\")) {
                    licenseFileName = dir + "bin/" + LICENSE_FILE_NAME;
                } else {
                    licenseFileName = dir + "/bin/" + LICENSE_FILE_NAME;
                }
                // Each candidate is recorded before the attempt, so both appear in the error
                // message if neither opens.
                triedLocations.add(licenseFileName);
                try {
                    stream = new javaio.FileInputStream(licenseFileName);
                    return stream;
                } catch (javaio.FileNotFoundException) {
                }
                if (dir.EndsWith("/") || dir.EndsWith("\\")) {
                    licenseFileName = dir + LICENSE_FILE_NAME;
                } else {
                    licenseFileName = dir + "/" + LICENSE_FILE_NAME;
                }
                triedLocations.add(licenseFileName);
                try {
                    stream = new javaio.FileInputStream(licenseFileName);
                } catch (javaio.FileNotFoundException) {
                }
            }
            // Null when neither the bin subdirectory nor the directory itself holds the file.
            return stream;
        }

        /**
         * Try to locate the Saxon license by looking in the Classpath
         * @param stream represents stream if found, otherwise null
         * @return a stream representing the file if found, otherwise null
         */

        private static javaio.InputStream lookInClassPath(javaio.InputStream stream) {
            // After all other options have failed try and locate the license as a resource on the classpath
            java.lang.ClassLoader loader = java.lang.Thread.currentThread().getContextClassLoader();
            // A thread may have no context class loader, so the system loader is used instead.
            if (loader == null) {
                loader = java.lang.ClassLoader.getSystemClassLoader();
            }
            stream = loader.getResourceAsStream(LICENSE_FILE_NAME);
            return stream;
        }

        /**
         * Read a file
         * @param stream the license file
         * @return the parsed license containing license details
         * @throws LicenseException
         */


        private License readLicenseFile(javaio.InputStream stream) {
            javaio.BufferedReader reader;
            try {
                reader = new javaio.BufferedReader(new javaio.InputStreamReader(stream, "UTF-8"));
            } catch (javaio.UnsupportedEncodingException) {
                throw new LicenseException(
                    "License file uses UTF-8, which is an unsupported encoding",
                    2);
            }
            return configure(reader, false);
        }


        /// <summary>
        /// Read a license from a BufferedReader. This could be from a licence file, or it could
        ///  be from an extract of a licence embedded in an exported XSLT stylesheet package.
        /// </summary>
        /// <param name="reader">reader for the license file</param>
        /// <param name="exportedFile">true if this is a license embedded in exported XSLT code</param>
        /// <returns>an instance of class License containing the properties of the license</returns>
        /// <exception cref="LicenseException">throws an exception if no license is available or if the license is invalid</exception>

        private static License configure(javaio.BufferedReader reader, bool exportedFile) {
            try {
                StringBuilder signedPortion = new StringBuilder(80);
                java.util.Properties features = new java.util.Properties();
                License lic = new License(features);
                string signature = "";
                while (true) {
                    string line = reader.readLine();
                    if (line == null) {
                        break;
                    }
                    // Lines whose first non-blank character is '#' or '!' are skipped, as in Java
                    // properties files. They are neither stored nor signed.
                    if (line.Trim().IndexOf('#') == 0) {
                        continue;
                    }
                    if (line.Trim().IndexOf('!') == 0) {
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    string name, value;
                    // An '=' at position 0 or no '=' at all makes the whole trimmed line the name,
                    // with an empty value.
                    if (eq > 0) {
                        name = line.Substring(0, eq).Trim();
                        value = line.Substring(++eq).Trim();

                    } else {
                        name = line.Trim();
                        value = "";
                    }
                    if (!"".Equals(name)) {
                        features.setProperty(name, value);
                        if ("Signature".Equals(name)) {
                            signature = value;
                        } else {
                            // The signed text is each remaining name=value pair, trimmed and
                            // newline-terminated, in file order. Spacing around '=' and comment
                            // lines therefore do not affect the signature, but order and repeated
                            // names do. For a repeated name, features keeps the last value while
                            // the signed text keeps both.
                            signedPortion.Append(name + "=" + value + "\n");
                        }
                    }
                }
                // The signature is checked before any other field is trusted, so expiry and
                // version limits are only read from signed content.
                int valid = verify(signedPortion.ToString(), convertHexToBinary(signature), key) ? 1 : 0;
                string licenseName = exportedFile ? "license embedded in the stylesheet export file" : "license file";
                if (valid == 0) {
                    throw new LicenseException("Invalid " + licenseName + " found", 2);
                }

                string serial = lic.getFeature("Serial");
                licenseName = licenseName + " (serial number " + serial + ")";
                // daysLeft can itself throw for a suspended evaluation licence or an unparsable
                // Expiration.
                if (lic.daysLeft() < 0) {
                    lic.clearFeatures();
                    throw new LicenseException(
                        ("The " + licenseName + " has expired"), 1);
                }

                // Issued must be present and begin with a ten-character date. Adding 'Z' makes it
                // a UTC xs:date, so any time of day is dropped.
                DateValue issued = new DateValue(java.lang.CharSequence.Cast(features.getProperty("Issued").Substring(0, 10) + 'Z'));
                DateValue releaseDate = new DateValue(java.lang.CharSequence.Cast(net.sf.saxon.Version.getMajorReleaseDate() + 'Z'));
                string upgradeDays = features.getProperty("UpgradeDays");
                // Defaults to 366 days when UpgradeDays is absent; a non-numeric value throws
                // NumberFormatException.
                int upgradeDaysLimit = 366;
                if (upgradeDays != null) {
                    upgradeDaysLimit = java.lang.Integer.parseInt(upgradeDays.Trim());
                }
                DayTimeDurationValue diff = releaseDate.subtract(issued, null);
                // The limit is computed in int seconds: 366 days gives 86,400 × 366 = 31,622,400.
                // A limit above 24,855 days exceeds the int range.
                if (diff.getLengthInSeconds() > 24 * 60 * 60 * upgradeDaysLimit) {
                    throw new LicenseException(
                        "The " + licenseName + " does not cover upgrade to this Saxon version",
                        1);
                }

                // This check uses the release date of this build, whereas the upgrade check uses
                // the major release date.
                DateValue releaseDate2 = new DateValue(java.lang.CharSequence.Cast(net.sf.saxon.Version.getReleaseDate() + 'Z'));
                string maintenanceDays = features.getProperty("MaintenanceDays");
                // Without MaintenanceDays, maintenance releases get the same allowance as
                // upgrades.
                int maintenanceDaysLimit = upgradeDaysLimit;
                if (maintenanceDays != null) {
                    maintenanceDaysLimit = java.lang.Integer.parseInt(maintenanceDays.Trim());
                }
                DayTimeDurationValue diff2 = releaseDate2.subtract(issued, null);
                if (diff2.getLengthInSeconds() > 24 * 60 * 60 * maintenanceDaysLimit) {
                    throw new LicenseException(
                        "The " + licenseName + " does not cover this Saxon maintenance release",
                        1);
                }
                return lic;

            } catch (javaio.UnsupportedEncodingException) {
                throw new LicenseException(
                    "License file uses windows-1252, which is an unsupported encoding",
                     2);
            } catch (javaio.IOException e) {
                // Read failures map to reason 3; signature and date problems map to reason 2.
                throw new LicenseException(
                    e.getMessage(), 3);
            } catch (java.security.GeneralSecurityException e) {
                throw new LicenseException(
                    e.getMessage(), 2);
            } catch (XPathException) {
                throw new LicenseException(
                        "Invalid date in license file", 2);
            }
        }


        /**
         * Represents the parsed Contents of the licence file
         */

        public class License : java.lang.Object {
        
            internal java.util.Properties features;
    
            internal License(java.util.Properties features) {
                this.features = features;
            }
    
            /**
             * Clear the features of the license so it can longer be used.
             */
    
            internal void clearFeatures() {
                if (features != null) {
                    features.clear();
                }
            }
    
            /**
             * Compute the number of days that the licence remains valid.
             *
             * @return the number of days the licence remains valid. If there is no expiry date on the license,
             * return -1; if the license never expires, return 0
             */
    
            protected internal virtual int daysLeft() {
                // If features does not contain an expiration entry, we take it to mean that
                // this license does not expire.
                string exp = features.getProperty("Expiration");
                if (exp == null) {
                    return -1;
                }
    
                // A blank Expiration, or one containing "never" anywhere, means no expiry.
                // configure then accepts it, and no warning is shown.
                if (exp.Trim() == "" || exp.Contains("never")) {
                    return 0;
                }
                try {
                    string evaluation = features.getProperty("Evaluation");
                    DateValue expiry = new DateValue(java.lang.CharSequence.Cast(exp));
                    long expiryTime = expiry.getCalendar().getTime().getTime();
                    long timeLeft = expiryTime - java.lang.System.currentTimeMillis();
                    if ("yes".Equals(evaluation)) {
                        // minutesLeft counts five-minute slots, not minutes: 300,000 ms each.
                        long minutesLeft = timeLeft/(1000*60*5);
                        // Slots divisible by 151 recur every 755 minutes. Slot 0 covers the last
                        // five minutes before expiry, so an evaluation licence is refused then
                        // too.
                        if (minutesLeft % (151) == 0) {  // one 5-minute slot in every 151
                            this.clearFeatures();
                            throw new LicenseException("Evaluation license temporarily suspended: please try again later", 1);
                        }

                    }
                    // Need the 1 extra as a day started is a day used
                    return ((int) (timeLeft / MS_A_DAY)) + 1;
                } catch (XPathException) {
                    // ignore the error: the value was checked on entry
                }

                // Reached only when the Expiration value cannot be parsed as a date.
                this.clearFeatures();
                throw new LicenseException(
                        "Invalid expiry date found in license (serial " + getFeature("Serial") + ")",
                        2);
            }
    
            /**
             * Get the value of a named feature
             *
             * @param feature The name of the feature of interest
             * @return If feature is unrecognized, or if the current environment does not contain the feature,
             * null is returned. Otherwise, the current value of the identified feature in the current
             * environment is returned (even if the current product is not licensed for this feature)
             */
            [MethodImpl(MethodImplOptions.Synchronized)]
            public virtual string getFeature(string feature) {
                return features.getProperty(feature);
            }
           
        }

        private static byte[] convertHexToBinary(string hex) {
            // Two hex digits per byte; a trailing odd character is ignored. Only '0'-'9' and
            // 'A'-'F' are accepted.
            int length = hex.Length / 2;
            byte[] data = new byte[length];
            int j;
            for (j = 0; j < length; j++) {
                int k = hex[j * 2];
                int l = hex[j * 2 + 1];
                if (k >= '0' && k <= '9') {
                    // For "3F", '3' gives 3 << 4 = 48 and 'F' adds 15, making 63.
                    data[j] = (byte)(((k - '0') << 4));
                } else if (k >= 'A' && k <= 'F') {
                    data[j] = (byte)(((k - 'A' + 10) << 4));
                } else {
                    throw new java.lang.IllegalArgumentException();
                }
                if (l >= '0' && l <= '9') {
                    data[j] += (byte)(l - '0');
                } else if (l >= 'A' && l <= 'F') {
                    data[j] += (byte)(l - 'A' + 10);
                } else {
                    throw new java.lang.IllegalArgumentException();
                }
            }
            return data;
        }

        private static bool verify(string text, byte[] signature, byte[] pubkey) {
            // The hex text is decoded as X.509 key bytes, and the signed text is encoded as UTF-8
            // before checking, so any change to spacing or encoding invalidates the signature.
            java.security.Signature dsa = java.security.Signature.getInstance("DSA");
            java.security.PublicKey publicKey = java.security.KeyFactory.getInstance("DSA").generatePublic(
                    new java.security.spec.X509EncodedKeySpec(pubkey));
            dsa.initVerify(publicKey);
            dsa.update(Encoding.UTF8.GetBytes(text));
            return dsa.verify(signature);
        }

        /**
         * Run the verifier for a given license file.
         *
         * @param args the first argument is the name of the license file
         * @throws Exception if any problem arises
         */

        public static void main(string[] args) {
            javaio.File file = new javaio.File(args[0]);
            Verifier verifier = new Verifier();
            // "License OK" is printed only after the file has passed signature, expiry and version
            // checks, because readLicenseFile throws otherwise.
            License lic = verifier.readLicenseFile(new javaio.FileInputStream(file));
            java.lang.System.err.println("License OK");
            java.util.Enumeration names = lic.features.propertyNames();
            while (names.hasMoreElements()) {
                string name = (string)names.nextElement();
                java.lang.System.err.println("Feature " + name + " = " + lic.features.getProperty(name));
            }
        }

        static Verifier() {
            key = convertHexToBinary(PUBLIC_KEY);
        }
    }
}
