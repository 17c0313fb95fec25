using Xunit;

namespace Weldelia.Tests;

/// <summary>The start's own paths, which every job rests on.</summary>
public class StartErrorTests
{
	[Fact]
	public void StartNeedsAClassWithAMain()
	{
		// With no arguments at all, the usage goes to stderr and the exit code is 2.
		var (code, output, error) = Run.Start();
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.StartsWith("Usage: ", error.Trim());

		(code, output, error) = Run.Start("com.weldelia.NoSuchJob", "-s:books.xml");
		Assert.Equal(2, code);
		Assert.Equal("", output);
		// A class that cannot be run gives the same code 2 with a single error line.
		Assert.Equal("Error: no main(string[]) in class com.weldelia.NoSuchJob", error.Trim());
	}
}
