/*
 * Tests MathUtils halving and ArabicProcessor's shaping and detection of Arabic text.
 */
using Xunit;

public class UtilsTests
{

	/// <summary>
	/// FloorDivideBy2 rounds down and ClampDivideBy2 rounds up, also below zero: -11 gives -6 and
	/// -5, while -10 halves exactly.
	/// </summary>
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
	public void ArabicWordsAreShapedByTheirNeighboursAndLaidOutRightToLeft()
	{
		Assert.Equal("\u0645\uFEFC\uFEB3", ArabicProcessor.ProcessText("\u0633\u0644\u0627\u0645"));
		Assert.Equal("12 \uFE96\uFEF4\uFE91", ArabicProcessor.ProcessText("\u0628\u064A\u062A 12"));
		Assert.True(ArabicProcessor.ContainsArabic("\u0628\u064A\u062A"));
		Assert.False(ArabicProcessor.ContainsArabic("abc"));
	}
}
