using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

public class UtilsTests
{
	[Fact]
	public void SortedQueueMapServesTheLowestKeyFirstAndEachKeyInArrivalOrder()
	{
		var map = new PriorityQueue<int, string>();
		map.Enqueue(5, "late");
		map.Enqueue(1, "first");
		map.Enqueue(1, "second");

		Assert.Equal("first", map.Dequeue());
		Assert.Equal("second", map.Dequeue());
		Assert.False(map.IsEmpty());
		Assert.Equal("late", map.Dequeue());
		Assert.True(map.IsEmpty());
	}

	[Theory]
	[InlineData(11, 5, 6)]
	[InlineData(-11, -6, -5)]
	[InlineData(-10, -5, -5)]
	[InlineData(0, 0, 0)]
	public void HalvingRoundsDownOrUpAlsoBelowZero(int value, int floor, int ceil)
	{
		Assert.Equal(floor, MathUtils.FloorDivideBy2(value));
		Assert.Equal(ceil, MathUtils.ClampDivideBy2(value));
	}

	[Fact]
	public void PathBranchesShareTheirStartAndAddUpTheirCosts()
	{
		var start = new Path<string>("a");
		var left = start.AddStep("b", 2).AddStep("c", 3);
		var right = start.AddStep("d", 1);

		Assert.Equal(new[] { "c", "b", "a" }, left.ToArray());
		Assert.Equal(5, left.TotalCost);
		Assert.Equal(new[] { "d", "a" }, right.ToArray());
		Assert.Same(start, right.PreviousSteps);
	}

	[Fact]
	public void CacheBusterIsAddedOnlyToUrlsWithoutAQuery()
	{
		Assert.Matches(@"^http://h/x\?\d+$", "http://h/x".TimestampCacheBuster());
		Assert.Equal("http://h/x?v=1", "http://h/x?v=1".TimestampCacheBuster());
	}

	[Fact]
	public void ReverseWordsReversesEachWordInItsPlace()
	{
		Assert.Equal("ba.dc", "ab.cd".ReverseWords());
		Assert.Equal("ab", "a/.b".StripMarks());
	}

	[Fact]
	public void SerializableDictionaryRoundTripsThroughXml()
	{
		var dict = new SerializableDictionary<string, int> { { "wins", 3 }, { "loses", 1 } };
		var serializer = new XmlSerializer(typeof(SerializableDictionary<string, int>));
		var text = new StringWriter();
		serializer.Serialize(text, dict);

		var back = (SerializableDictionary<string, int>)serializer.Deserialize(new StringReader(text.ToString()));

		Assert.Equal(3, back["wins"]);
		Assert.Equal(1, back["loses"]);
	}

	[Fact]
	public void ArabicWordsAreShapedByTheirNeighboursAndLaidOutRightToLeft()
	{
		Assert.Equal("\u0645\uFEFC\uFEB3", ArabicProcessor.ProcessText("\u0633\u0644\u0627\u0645"));
		Assert.Equal("12 \uFE96\uFEF4\uFE91", ArabicProcessor.ProcessText("\u0628\u064A\u062A 12"));
		Assert.True(ArabicProcessor.ContainsArabic("\u0628\u064A\u062A"));
		Assert.False(ArabicProcessor.ContainsArabic("abc"));
	}
}
