/// <summary>
/// The presentation form of an Arabic letter; each value is the offset of that form from the
/// isolated form in the presentation-forms block (ArabicProcessor.ReturnCorrectLetter).
/// </summary>
public enum ShapeForm
{
	FORM_ISOLATED = 0,
	FORM_END = 1,
	FORM_START = 2,
	FORM_MIDDLE = 3
}
