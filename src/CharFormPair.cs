/// <summary>
/// Pairs a source code with the code that ArabicShaper returns for it.
/// </summary>
internal sealed class CharFormPair
{
	public int SourceCode;

	public int ShapedCode;

	public CharFormPair(int sourceCode, int shapedCode)
	{
		SourceCode = sourceCode;
		ShapedCode = shapedCode;
	}
}
