using Xunit;

namespace Weldelia.Tests;

public class CollationTests
{
	[Fact]
	public void UCACollatorShowsThatTheReorderSequenceChangesTheResult()
	{
		var (code, _, error) = Run.Start("com.weldelia.expr.sort.UCACollator");
		Assert.Equal(0, code);
		string[] results = error.Trim().Split('\n');
		Assert.True(int.Parse(results[0]) < 0, error);
		Assert.True(int.Parse(results[1]) > 0, error);
	}

	[Fact]
	public void CollationElementListsEveryLocale()
	{
		// The element's class is found by its folder's namespace and its ending, not by its name.
		string element = typeof(com.weldelia.expr.sort.UCACollator).Assembly.GetTypes()
			.Single(t => t.Namespace == "com.weldelia.xsltextn.style" && t.Name.EndsWith("Collation")).FullName;
		var (code, _, error) = Run.Start(element);
		Assert.Equal(0, code);
		Assert.Contains("Locale: country='EH' (Western Sahara) language='ar' (Arabic)\n", error);
		// sr-Latn-RS: the script is not taken for the country.
		Assert.Contains("Locale: country='RS' (Serbia) language='sr' (Serbian)\n", error);
	}

	[Fact]
	public void UCACollationKeysOrderAsTheCollatorDoes()
	{
		com.weldelia.expr.sort.UCACollator collator = new com.weldelia.expr.sort.UCACollator();
		Assert.True(collator.compare("á", "à") < 0);
		Assert.True(collator.getCollationKey("á").compareTo(collator.getCollationKey("à")) < 0);
	}

	[Fact]
	public void TheDefaultUCACollatorMakesASubstringMatcher()
	{
		var matcher = (com.weldelia.expr.sort.ICUSubstringMatcher)new com.weldelia.expr.sort.UCACollator().makeSubstringMatcher();
		Assert.True(matcher.contains("Grüße", "üß"));
	}

	[Fact]
	public void ICUNumbererSpellsOrdinalWordsWithTheOrdinalRulesetWhenNoParameterIsGiven()
	{
		// The numberer the localizer factory hands out behind its licensed-feature check.
		var numberer = com.weldelia.config.pe.ICUNumbererPE.getNumberer(new java.util.Locale("en"), null, new net.sf.saxon.Configuration());
		Assert.Equal("second", numberer.toOrdinalWords(null, 2, net.sf.saxon.expr.number.AbstractNumberer.LOWER_CASE));
	}
}
