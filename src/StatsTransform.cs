/*
 * Runs a batch of XSLT transformations that gather rule-level statistics, then turns the collected
 * statistics into a report. The entry point reads the command-line options and loads a stats
 * description document; when no -stats option is given, it first copies a default one and its
 * config out of classpath resources. Each group element becomes a StatsGroup, and each of its case
 * children becomes a StatsCase. Every case runs through doTransform, which writes trace data to
 * that case's stats.xml and the compiled stylesheet's explain tree to explain.xml. Afterwards,
 * report resources are copied into a statistics directory and a bundled stylesheet is applied to
 * the stats file through doSimpleTransform. The processor, compiler, repeat and schemaAware fields
 * are state shared by these calls and overwritten by them.
 */
using com.weldelia.trans;
using java.io;
using java.lang;
using java.net;
using java.util;
using java.util.jar;
using java.util.zip;
using javax.xml.transform;
using javax.xml.transform.stream;
using net.sf.saxon;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.s9api;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using sun.net.www.protocol.@file;


namespace com.weldelia
{

	
	/// <summary>
	/// Transformer to carry out the saxon:stats gathering tasks.
	/// </summary>
	
	public class StatsTransform : Transform
	{
		/// <summary>
		/// Passed to isLicensedFeature and checkLicensedFeature to test whether schema-aware XSLT
		/// is licensed.
		/// </summary>
		private const int LICENSE_SCHEMA_AWARE_XSLT = 2;

		/// <summary>
		/// One transformation run, whose output files all sit in a single directory given by base.
		/// </summary>
		public class StatsCase : java.lang.Object
		{
			/// <summary>
			/// Every other URI of the case is resolved against this, so it must end with "/". For
			/// example, "run1/" resolves "config.xml" to "run1/config.xml", while "run1" would
			/// resolve it to plain "config.xml".
			/// </summary>
			internal URI @base;

			internal URI config;

			internal URI explain;

			internal URI @out;

			internal URI stats;

			public URI source;

			public URI xsl;

			internal StatsTransform statsTransform;

			/// <summary>
			/// A relative -o value is resolved against base, so it lands inside the case directory;
			/// without -o the output goes to out.xml.
			/// </summary>
			public virtual void init(URI @base, StatsCommandLineOptions options)
			{
				this.@base = @base;
				this.config = @base.resolve("config.xml");
				explain = @base.resolve("explain.xml");
				string o = options.getOptionValue("o");
				@out = @base.resolve(o != null ? o : "out.xml");
				stats = @base.resolve("stats.xml");
			}

			public virtual URI getConfig()
			{
				return this.config;
			}

			public virtual URI getExplain()
			{
				return explain;
			}

			public virtual URI getOut()
			{
				return @out;
			}

			public virtual URI getStats()
			{
				return stats;
			}

			/// <summary>
			/// A null result tells doTransform to configure the processor from the options instead
			/// of reading a configuration file.
			/// </summary>
			public virtual string getConfigFile()
			{
				if (this.config == null)
				{
					return null;
				}
				return this.config.ToString();
			}

			/// <exception cref="URISyntaxException"></exception>
			internal StatsCase(StatsTransform transform, StatsCommandLineOptions options)
			{
				this.statsTransform = transform;
				string outputDir = "statsTransform";
				File outDir = new File(outputDir);
				if (!outDir.exists())
				{
					outDir.mkdir();
				}
				init(new URI(outputDir + "/"), options);
				// Clearing config after init makes getConfigFile return null, so this case never
				// reads statsTransform/config.xml itself.
				this.config = null;
			}

			/// <exception cref="SaxonApiException"></exception>
			/// <exception cref="XPathException"></exception>
			/// <exception cref="URISyntaxException"></exception>
			internal StatsCase(StatsTransform transform, XPathCompiler xpc, NodeInfo node, StatsCommandLineOptions options)
			{
				this.statsTransform = transform;
				XdmValue dir = xpc.evaluate("@dir", new XdmNode(node));
				if (dir.size() == 0)
				{
					throw new XPathException("no @dir on <case> element");
				}
				XdmValue xslValue = xpc.evaluate("@xsl", new XdmNode(node));
				if (xslValue.size() != 0)
				{
					this.xsl = new URI(xslValue.itemAt(0).getStringValue());
				}
				string dirName = dir.itemAt(0).getStringValue();
				if (!dirName.EndsWith("/", System.StringComparison.Ordinal))
				{
					dirName += "/";
				}
				init(new URI(dirName), options);
			}

			public virtual void doTransforms(StatsTransform st, CommandLineOptions options)
			{
				st.doTransform(this, options);
			}
		}

		/// <summary>
		/// An ordered list of cases taken from one group element of the stats document.
		/// </summary>
		public class StatsGroup : java.lang.Object
		{
			internal List scl;

			internal StatsTransform statsTransform;

			/// <exception cref="SaxonApiException"></exception>
			/// <exception cref="XPathException"></exception>
			/// <exception cref="URISyntaxException"></exception>
			internal StatsGroup(StatsTransform transform, XPathCompiler xpc, NodeInfo node, StatsCommandLineOptions options)
			{
				this.statsTransform = transform;
				XdmValue cases = xpc.evaluate("case", new XdmNode(node));
				// The iterator returns null once the sequence is exhausted, which ends the loop;
				// cases are kept in document order.
				SequenceIterator itr = cases.getUnderlyingValue().iterate();
				scl = new ArrayList();
				Item item = itr.next();
				while (item != null)
				{
					scl.add(new StatsTransform.StatsCase(transform, xpc, (NodeInfo)item, options));
					item = itr.next();
				}
			}

			/// <exception cref="URISyntaxException"></exception>
			internal StatsGroup(StatsTransform transform, StatsCommandLineOptions options)
			{
				this.statsTransform = transform;
				scl = new ArrayList();
				scl.add(new StatsTransform.StatsCase(transform, options));
			}

			/// <summary>
			/// Runs the cases one after another in list order. Because doTransform keeps the
			/// processor field between calls, a later case without a config file reuses the
			/// processor left by an earlier case.
			/// </summary>
			public virtual void doTransforms(StatsTransform st, StatsCommandLineOptions options)
			{
				Iterator caseIter = scl.iterator();
				while (caseIter.hasNext())
				{
					StatsTransform.StatsCase s = (StatsTransform.StatsCase)caseIter.next();
					s.doTransforms(st, options);
				}
			}
		}

		public virtual void doTransform(StatsTransform.StatsCase sc, CommandLineOptions options)
		{
			string sourceFileName = null;
			string styleFileName = null;
			File outputFile = null;
			int tracingDocCount = 0;
			int tracingTemplateCount = 0;
			// Reset on every case, so one case's schema awareness does not carry over to the next
			// unless a processor is reused.
			schemaAware = false;
			string configFile = sc.getConfigFile();
			// A case with a config file always gets a fresh processor built from that file,
			// replacing any earlier one.
			if (configFile != null)
			{
				try
				{
					Configuration config = Configuration.readConfiguration(new StreamSource(configFile));
					initializeConfiguration(config);
					processor = new Processor(config);
					schemaAware = config.isLicensedFeature(LICENSE_SCHEMA_AWARE_XSLT);
				}
				catch (XPathException xpe)
				{
					quit(xpe.getMessage(), 2);
				}
			}
			// Only consulted while no processor exists yet, which in a batch means the first case
			// that has no config file.
			if (processor == null && !schemaAware)
			{
				schemaAware = options.testIfSchemaAware();
			}
			if (processor == null)
			{
				// The true argument asks for a processor with licensed features; the compiler
				// defaults are then set according to schemaAware.
				processor = new Processor(true);
				Configuration config = processor.getUnderlyingConfiguration();
				initializeConfiguration(config);
				config.setVersionWarning(true);
				try
				{
					setFactoryConfiguration(schemaAware, null);
					CompilerInfo info = config.getDefaultXsltCompilerInfo();
					if (schemaAware)
					{
						config.checkLicensedFeature(LICENSE_SCHEMA_AWARE_XSLT, "schema-aware XSLT", -1);
						info.setSchemaAware(true);
					}
					else
					{
						info.setSchemaAware(false);
					}
				}
				catch (java.lang.Exception e)
				{
					e.printStackTrace();
					quit(e.getMessage(), 2);
				}
			}
			Configuration config_1 = processor.getUnderlyingConfiguration();
			try
			{
				options.applyToConfiguration(processor);
				// Both names are relative URI strings derived from the case's base, such as
				// "a/b/explain.xml".
				string explainFileName = sc.explain.toASCIIString();
				// Fixed at 1, so the explain tree is always written; showStyleWarnings below is
				// likewise 1, so the stats stream is always closed.
				int showTree = 1;
				string outFileName = sc.@out.toASCIIString();
				// Registering the listener as TRACE_LISTENER makes the run report events to it,
				// and it writes them into this case's stats.xml.
				RuleTraceListener traceDestination = new RuleTraceListener();
				StandardLogger statsStream = new StandardLogger(new File(sc.stats.toASCIIString()));
				traceDestination.setOutputDestination(statsStream);
				processor.setConfigurationProperty(FeatureKeys.TRACE_LISTENER, traceDestination);
				int showStyleWarnings = 1;
				compiler = processor.newXsltCompiler();
				// Exit on error stays enabled unless -quit:off is given.
				allowExit = !"off".Equals(options.getOptionValue("quit"));
				string option = options.getOptionValue("repeat");
				if (option != null)
				{
					try
					{
						// A non-numeric -repeat value goes to badUsage instead of leaving repeat
						// unchanged.
						repeat = Integer.parseInt(option);
					}
					catch (NumberFormatException)
					{
						badUsage("Bad number after -repeat");
					}
				}
				option = options.getOptionValue("s");
				if (option != null)
				{
					sourceFileName = option;
				}
				// -t prints product and platform titles to stderr and turns on timing, which also
				// enables the compile-time lines below.
				option = options.getOptionValue("t");
				if (option != null)
				{
					java.lang.System.err.println(config_1.getProductTitle());
					java.lang.System.err.println(Version.platform.getPlatformVersion());
					processor.setConfigurationProperty(FeatureKeys.TIMING, java.lang.Boolean.valueOf(true));
					showTime = true;
				}
				option = options.getOptionValue("xsl");
				if (option != null)
				{
					styleFileName = option;
				}
				// Assigned after the -xsl option is read, so a case's @xsl takes precedence over
				// it.
				if (sc.xsl != null)
				{
					styleFileName = sc.xsl.ToString();
				}
				option = options.getOptionValue("?");
				if (option != null)
				{
					badUsage(string.Empty);
				}
				applyLocalOptions(options, config_1);
				config_1.displayLicenseMessage();
				if (schemaAware)
				{
					config_1.checkLicensedFeature(LICENSE_SCHEMA_AWARE_XSLT, "schema-aware XSLT", -1);
				}
				if (traceDestination is AbstractTraceListener && statsStream != null)
				{
					((AbstractTraceListener)traceDestination).setOutputDestination(statsStream);
				}
				List sources = new ArrayList();
				if (sourceFileName != null)
				{
					// tracingTemplateCount is still 0 here, so SAX parsing depends only on whether
					// a source parser name was set.
					bool useSAX = sourceParserName != null || tracingTemplateCount != 0;
					tracingDocCount = CommandLineOptions.loadDocuments(sourceFileName, useURLs, processor, useSAX, (ArrayList)sources) ? 1 : 0;
					sources = preprocess((ArrayList)sources);
				}
				// The output file is opened only when loadDocuments returned false, so that result
				// stands for input that is not a single document.
				if (outFileName != null && tracingDocCount == 0)
				{
					outputFile = new File(outFileName);
					if (outputFile.isDirectory())
					{
						quit("Output is a directory, but input is not", 2);
					}
				}
				// Taken before the stylesheet list is built, so the first reported compile time
				// also covers resolving the stylesheets.
				long startTime = now();
				List styleList = CommandLineOptions.buildStylesheetFileList(config_1, styleFileName);
				ArrayList styleSourceList = new ArrayList();
				XsltExecutable exec = null;
				if (styleList.size() == 0)
				{
					quit("No stylesheet file supplied", 2);
				}
				Iterator styleIter = styleList.iterator();
				while (styleIter.hasNext())
				{
					string styleFilename = (string)styleIter.next();
					styleFileName = styleFilename;
					Source styleSource;
					// Resolution order is: the configured URIResolver first, then the system
					// resolver; "-" means standard input; anything else must be an existing file.
					if (useURLs || CommandLineOptions.isImplicitURI(styleFileName))
					{
						styleSource = config_1.getURIResolver().resolve(styleFileName, null);
						if (styleSource == null)
						{
							styleSource = config_1.getSystemURIResolver().resolve(styleFileName, null);
						}
					}
					else if ("-".Equals(styleFileName))
					{
						styleSource = new StreamSource(java.lang.System.@in);
					}
					else
					{
						File styleFile = new File(styleFileName);
						if (!styleFile.exists())
						{
							quit("Stylesheet file " + styleFile + " does not exist", 2);
						}
						styleSource = new StreamSource(styleFile.toURI().ToString());
					}
					if (styleSource == null)
					{
						quit("URIResolver for stylesheet file must return a Source", 2);
					}
					styleSourceList.add(styleSource);
				}
				compiler.newPackageLibrary();
				PackageLibrary packageLibrary = compiler.getPackageLibrary();
				// Compilation uses the first collected stylesheet source.
				Source styleSource1 = (Source)styleSourceList.get(0);
				// With -repeat:3 the stylesheet is compiled three times, each pass on a copy of
				// the package library so earlier passes leave no packages behind; exec keeps the
				// last result.
				for (int n = 0; n < repeat; n++)
				{
					if (repeat > 1)
					{
						compiler.setPackageLibrary(packageLibrary.copy());
					}
					options.applyStaticParams(compiler);
					exec = compiler.compile(styleSource1);
					if (showTime)
					{
						long endTime = now();
						java.lang.System.err.println("Stylesheet compilation time: " + CommandLineOptions.showExecutionTimeNano(endTime - startTime));
						startTime = endTime;
					}
				}
				if (showTree != 0)
				{
					Serializer serializer;
					if (explainFileName == null)
					{
						serializer = processor.newSerializer(java.lang.System.err);
					}
					else
					{
						serializer = processor.newSerializer(new File(explainFileName));
					}
					// The explain tree is written as indented XML with two-space indents and no
					// XML declaration.
					serializer.setOutputProperty(Serializer.Property.METHOD, "xml");
					serializer.setOutputProperty(Serializer.Property.INDENT, "yes");
					serializer.setOutputProperty(Serializer.Property.OMIT_XML_DECLARATION, "yes");
					serializer.setOutputProperty(Serializer.Property.SAXON_INDENT_SPACES, "2");
					exec.explain(serializer);
				}
				Source source;
				if (sources != null && !sources.isEmpty())
				{
					source = (Source)sources.get(0);
				}
				else
				{
					source = null;
				}
				// The listener records the source and stylesheet system IDs and the repeat count
				// before the run, so it can include them in stats.xml.
				traceDestination.setSourceId(source.getSystemId());
				traceDestination.setXslId(styleSource1.getSystemId());
				traceDestination.setRepeat(repeat);
				processFile(source, exec, outputFile, options, statsStream);
				if (showStyleWarnings != 0)
				{
					statsStream.close();
				}
			}
			catch (TerminationException tce)
			{
				quit(tce.getMessage(), 1);
			}
			catch (SaxonApiException sae)
			{
				quit(sae.getMessage(), 2);
			}
			catch (TransformerException te)
			{
				quit("Transformation failed: " + te.getMessage(), 2);
			}
			catch (TransformerFactoryConfigurationError tpce)
			{
				quit("Transformation failed: " + tpce.getMessage(), 2);
			}
			catch (LicenseException tle)
			{
				quit("Transformation failed: " + tle.getMessage(), 2);
			}
			catch (java.lang.Exception e4)
			{
				e4.printStackTrace();
				// The exception's class name is included, and " (no message)" stands in when the
				// message is null.
				quit("Fatal error during transformation: " + ikvm.runtime.Util.getClassFromObject(e4).getName() + ": " + (e4.getMessage() != null ? e4.getMessage() : " (no message)"), 2);
			}
		}

		/// <exception cref="java.lang.Exception"></exception>
		public static void main(string[] args)
		{
			string command = "java com.weldelia.StatsTransform";
			new StatsTransform().doTransform(args, command);
		}

		/// <summary>
		/// Parses options, checks licensing, builds the groups and runs every case, then copies
		/// report resources and runs the post-processing transform.
		/// </summary>
		public override void doTransform(string[] args, string command)
		{
			File currentWorkingDirectory = new File(java.lang.System.getProperty("user.dir"));
			StatsCommandLineOptions options = new StatsCommandLineOptions();
			setPermittedOptions(options);
			try
			{
				// Unrecognized or malformed arguments end the program with code 2.
				options.setActualOptions(args);
			}
			catch (XPathException e)
			{
				quit(e.getMessage(), 2);
			}
			Processor proc = new Processor(true);
			XPathCompiler xpc = proc.newXPathCompiler();
			string statsfile = null;
			List stsl = new ArrayList();
			ArrayList entryList = new ArrayList();
			ArrayList entryURI = new ArrayList();
			// Without the schema-aware XSLT licence the program quits before any case runs.
			if (!proc.getUnderlyingConfiguration().isLicensedFeature(LICENSE_SCHEMA_AWARE_XSLT))
			{
				quit("StatsTransform requires a licenced Saxon-EE", 2);
			}
			// A separate option set holding only the -xsl value, handed to the post-processing
			// transform at the end.
			CommandLineOptions transformOptions = new CommandLineOptions();
			try
			{
				string @val = options.getOptionValue("xsl");
				string[] sval = new string[] { "xsl=" + @val };
				transformOptions.setActualOptions(sval);
			}
			catch (XPathException e1)
			{
				e1.printStackTrace();
			}
			try
			{
				statsfile = options.getOptionValue("stats");
				// Without -stats, stats/stats.default.xml is copied from the classpath into the
				// working directory, and stats/statsTransform/config.xml into
				// statsTransform/config.xml, which is the default case's directory.
				if (statsfile == null)
				{
					statsfile = "stats.default.xml";
					try
					{
						string statsInput = "stats/" + statsfile;
						InputStream inputStats = Configuration.locateResource(statsInput, entryList, entryURI);
						copyFile(statsfile, inputStats);
						string inputDir = "statsTransform";
						File outputDir = new File(currentWorkingDirectory, inputDir).getCanonicalFile();
						outputDir.mkdirs();
						string configInput = inputDir + "/config.xml";
						string configName = "stats/" + configInput;
						InputStream inputResource = Configuration.locateResource(configName, entryList, entryURI);
						copyFile(configInput, inputResource);
					}
					catch (IOException ioe)
					{
						ioe.printStackTrace();
					}
				}
			}
			catch (URISyntaxException e2)
			{
				e2.printStackTrace();
			}
			catch (XPathException e1)
			{
				e1.printStackTrace();
			}
			catch (SaxonApiException er)
			{
				er.printStackTrace();
			}
			try
			{
				if (statsfile != null)
				{
					// The root's first child (the document element) supplies the stats options;
					// //group selects groups at any depth, which are kept in document order.
					NodeInfo info = getConfiguration().buildDocumentTree(new StreamSource(statsfile)).getRootNode();
					options.setStatsOptions(info.iterateAxis(AxisInfo.CHILD).next());
					XdmValue groups = xpc.evaluate("//group", new XdmNode(info));
					SequenceIterator siter = groups.getUnderlyingValue().iterate();
					Item sitem = siter.next();
					while (sitem != null)
					{
						stsl.add(new StatsTransform.StatsGroup(this, xpc, (NodeInfo)sitem, options));
						sitem = siter.next();
					}
				}
				else
				{
					stsl.add(new StatsTransform.StatsGroup(this, options));
				}
				// Groups run sequentially, and within each group its cases run in order.
				Iterator groupIter = stsl.iterator();
				while (groupIter.hasNext())
				{
					StatsTransform.StatsGroup s = (StatsTransform.StatsGroup)groupIter.next();
					s.doTransforms(this, options);
				}
			}
			catch (URISyntaxException e2)
			{
				e2.printStackTrace();
			}
			catch (XPathException e1)
			{
				e1.printStackTrace();
			}
			catch (SaxonApiException er)
			{
				er.printStackTrace();
			}
			java.lang.System.err.println("****STATUS: Statistics gathering runs completed; beginning post-processing");
			try
			{
				// The report directory is statistics/ under the working directory, created with
				// any missing parents.
				File outputDir = new File(java.lang.System.getProperty("user.dir"), "statistics/");
				outputDir.mkdirs();
				string cssFile = "stats/graphics.css";
				string outputFileName;
				InputStream inputResource = Configuration.locateResource(cssFile, entryList, entryURI);
				outputFileName = "graphics.css";
				copyFile(new File(outputDir, outputFileName), inputResource);
				// Names ending in "/" are directories to create; every other name is a resource
				// copied to the same relative path.
				List libraryEntries = entries("Saxonce");
				Iterator dirIter = libraryEntries.iterator();
				while (dirIter.hasNext())
				{
					string dir = (string)dirIter.next();
					if (dir.EndsWith("/", System.StringComparison.Ordinal))
					{
						File fdir = new File(outputDir, dir).getCanonicalFile();
						fdir.mkdirs();
					}
					else
					{
						inputResource = Configuration.locateResource(dir, entryList, entryURI);
						copyFile(new File(outputDir, dir), inputResource);
					}
				}
				List stylesFromJAR = entries("stats/style");
				Iterator entryIter = stylesFromJAR.iterator();
				while (entryIter.hasNext())
				{
					string entry = (string)entryIter.next();
					// Strips the leading "stats/", so "stats/style/a.css" is copied to
					// "statistics/style/a.css".
					string outputPath = System.Text.RegularExpressions.Regex.Replace(entry, "^stats/", string.Empty);
					if (entry.EndsWith("/", System.StringComparison.Ordinal))
					{
						File directory = new File(outputDir, outputPath).getCanonicalFile();
						directory.mkdirs();
					}
					else
					{
						InputStream inputEntry = Configuration.locateResource(entry, entryList, entryURI);
						copyFile(new File(outputDir, outputPath), inputEntry);
					}
				}
			}
			catch (IOException e2)
			{
				e2.printStackTrace();
			}
			java.lang.System.err.println("**: Runtime resources copied successfully");
			int makepackage = 0;
			// makepackage is 0, so the stylesheet stats/makeStats.xsl is chosen.
			string makeStatsFileName = makepackage == 0 ? "stats/makeStats.xsl" : "stats/makeStatsPackage.xml";
			StreamSource runSource = Configuration.locateResourceSource(makeStatsFileName, entryList, entryURI);
			// Only a trailing ".xml" is replaced, so "stats.default.xml" produces
			// "stats.default.out.xml".
			string sStatsFile = System.Text.RegularExpressions.Regex.Replace(statsfile, "\\.xml$", ".out.xml");
			doSimpleTransform(statsfile, runSource, sStatsFile, transformOptions);
		}

		/// <summary>
		/// Keeps the base option set and adds -stats to it.
		/// </summary>
		public override void setPermittedOptions(CommandLineOptions options)
		{
			base.setPermittedOptions(options);
			options.addRecognizedOption("stats", 2, "Set statistics gathering options");
		}

		/// <exception cref="IOException"></exception>
		private void copyFile(string fileName, InputStream inputResource)
		{
			File destinationFile = new File(fileName);
			copyFile(destinationFile, inputResource);
		}

		/// <exception cref="IOException"></exception>
		private void copyFile(File destinationFile, InputStream inputResource)
		{
			destinationFile.createNewFile();
			int bufferSize = 20000;
			byte[] buffer = new byte[bufferSize];
			FileOutputStream outputResource = new FileOutputStream(destinationFile);
			int readCount;
			while ((readCount = inputResource.read(buffer, 0, bufferSize)) != -1)
			{
				outputResource.write(buffer, 0, readCount);
			}
			outputResource.close();
		}

		/// <exception cref="IOException"></exception>
		private List entries(string @base)
		{
			ArrayList result = new ArrayList();
			Enumeration urls = java.lang.ClassLoader.getSystemResources(@base);
			while (urls.hasMoreElements())
			{
				URL url = (URL)urls.nextElement();
				URLConnection urlConnection = url.openConnection();
				if (urlConnection is JarURLConnection)
				{
					JarURLConnection jarURLConnection = (JarURLConnection)urlConnection;
					JarFile jarFile = jarURLConnection.getJarFile();
					Enumeration jarEntries = jarFile.entries();
					while (jarEntries.hasMoreElements())
					{
						string filePath = ((ZipEntry)jarEntries.nextElement()).getName();
						if (filePath.StartsWith(@base, System.StringComparison.Ordinal))
						{
							result.add(filePath);
						}
					}
				}
				else
				{
					if (urlConnection is FileURLConnection)
					{
						string jarFileName = urlConnection.getURL().getFile();
						File jarFile = new File(jarFileName);
						List filePaths = listFilesRecursive(jarFile);
						// The canonical root path's length is cut from each listed path before the
						// prefix is added back; backslashes become "/" so Windows paths match
						// jar-style names.
						int truncate = jarFile.getCanonicalPath().Length;
						Iterator filePathIterator = filePaths.iterator();
						while (filePathIterator.hasNext())
						{
							string filePath = (string)filePathIterator.next();
							result.add((@base + filePath.Substring(truncate)).Replace('\\', '/'));
						}
					}
				}
			}
			return result;
		}

		/// <exception cref="IOException"></exception>
		private List listFilesRecursive(File directory)
		{
			ArrayList fileList = new ArrayList();
			fileList.add(directory.getCanonicalPath() + (!directory.isDirectory() ? string.Empty : "/"));
			File[] files = directory.listFiles();
			foreach (File file in files)
			{
				string entryName = file.getCanonicalPath();
				if (file.isDirectory())
				{
					fileList.addAll(listFilesRecursive(file));
				}
				else
				{
					fileList.add(entryName);
				}
			}
			return fileList;
		}

		/// <summary>
		/// Runs a plain transformation on a fresh processor that replaces the shared one. Line
		/// numbering is on, byte code generation is off, and no trace output is used.
		/// </summary>
		public virtual void doSimpleTransform(string sourceFileName, StreamSource styleSource, string outputFileName, CommandLineOptions options)
		{
			File outputFile = null;
			int tracingDocCount = 0;
			processor = new Processor(true);
			Configuration config = processor.getUnderlyingConfiguration();
			try
			{
				config.getParseOptions().setLineNumbering(true);
				XsltCompiler xsltCompiler = processor.newXsltCompiler();
				xsltCompiler.setGenerateByteCode(false);
				config.displayLicenseMessage();
				List sources = new ArrayList();
				if (sourceFileName != null)
				{
					// Loads the source as a URL-free, non-SAX input, and uses the result the same
					// way as doTransform does to decide whether a single output file is opened.
					tracingDocCount = CommandLineOptions.loadDocuments(sourceFileName, false, processor, false, (ArrayList)sources) ? 1 : 0;
					sources = preprocess((ArrayList)sources);
				}
				if (outputFileName != null && tracingDocCount == 0)
				{
					outputFile = new File(outputFileName);
					if (outputFile.isDirectory())
					{
						quit("Output is a directory, but input is not", 2);
					}
				}
				xsltCompiler.newPackageLibrary();
				XsltExecutable exec = xsltCompiler.compile(styleSource);
				// repeat is forced to 1 for this single run so processFile executes it once, then
				// the value used by the stats runs is restored.
				int saveRepeat = repeat;
				repeat = 1;
				Source source;
				if (sources != null && !sources.isEmpty())
				{
					source = (Source)sources.get(0);
				}
				else
				{
					source = null;
				}
				processFile(source, exec, outputFile, options, null);
				repeat = saveRepeat;
			}
			catch (TerminationException tce)
			{
				quit(tce.getMessage(), 1);
			}
			catch (SaxonApiException sae)
			{
				quit(sae.getMessage(), 2);
			}
			catch (TransformerException te)
			{
				quit("Transformation failed: " + te.getMessage(), 2);
			}
			catch (TransformerFactoryConfigurationError tpce)
			{
				quit("Transformation failed: " + tpce.getMessage(), 2);
			}
			catch (LicenseException tle)
			{
				quit("Transformation failed: " + tle.getMessage(), 2);
			}
			catch (java.lang.Exception e2)
			{
				e2.printStackTrace();
				quit("Fatal error during transformation: " + ikvm.runtime.Util.getClassFromObject(e2).getName() + ": " + (e2.getMessage() != null ? e2.getMessage() : " (no message)"), 2);
			}
		}
	}
}
