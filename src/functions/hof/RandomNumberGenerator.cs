using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:random-number-generator: a map holding a number, a function giving the next generator,
	/// and a function that permutes a sequence. The same seed always gives the same results.
	/// </summary>
	public class RandomNumberGenerator : SystemFunction
	{
		public static readonly ItemType RETURN_TYPE = MapType.ANY_MAP_TYPE;

		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			long seed;
			// With no argument or an empty seed, the current time in milliseconds is used, so
			// results vary between evaluations.
			if (arguments.Length == 0 || arguments[0].head() == null)
			{
				seed = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			}
			else
			{
				// The seed comes from the string value, so values with equal string forms give the
				// same generator.
				seed = arguments[0].head().getStringValue().GetHashCode();
			}
			return generator(seed);
		}

		private static MapItem generator(long seed)
		{
			// Folds 64 bits to 32. For example, seed 0x100000002 gives 2 ^ 1 = 3.
			System.Random random = new System.Random((int)(seed ^ (seed >> 32)));
			double number = random.NextDouble();
			// The number is drawn first, then both child seeds, all from one Random, so all three
			// depend only on the seed.
			long nextSeed = random.NextInt64();
			long permuteSeed = random.NextInt64();
			MapItem map = new HashTrieMap();
			map = map.addEntry(new StringValue("number"), new DoubleValue(number));
			map = map.addEntry(new StringValue("next"), new NextFunction(nextSeed));
			map = map.addEntry(new StringValue("permute"), new PermuteFunction(permuteSeed));
			return map;
		}

		// The anonymous functions held in the generator map.
		private abstract class GeneratorFunction : AbstractFunction
		{
			protected readonly long seed;

			internal GeneratorFunction(long seed)
			{
				this.seed = seed;
			}

			public override StructuredQName getFunctionName()
			{
				return null;
			}

			public override FunctionItemType getFunctionItemType()
			{
				return AnyFunctionType.getInstance();
			}
		}

		private sealed class NextFunction : GeneratorFunction
		{
			internal NextFunction(long seed) : base(seed)
			{
			}

			public override int getArity()
			{
				return 0;
			}

			public override string getDescription()
			{
				return "random-number-generator next";
			}

			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Depends only on the stored seed, so calling next repeatedly gives equal maps.
				return generator(seed);
			}
		}

		private sealed class PermuteFunction : GeneratorFunction
		{
			internal PermuteFunction(long seed) : base(seed)
			{
			}

			public override int getArity()
			{
				return 1;
			}

			public override string getDescription()
			{
				return "random-number-generator permute";
			}

			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// The items are copied into a new array, so the input sequence is not reordered.
				GroundedValue input = arguments[0].materialize();
				Item[] items = new Item[input.getLength()];
				for (int i = 0; i < items.Length; i++)
				{
					items[i] = input.itemAt(i);
				}
				System.Random random = new System.Random((int)(seed ^ (seed >> 32)));
				// Fisher-Yates shuffle: Next(i + 1) picks j in 0..i. Empty or single-item input
				// comes back unchanged.
				for (int i = items.Length - 1; i > 0; i--)
				{
					int j = random.Next(i + 1);
					Item t = items[i];
					items[i] = items[j];
					items[j] = t;
				}
				return new SequenceExtent(items);
			}
		}
	}
}
