using System.Text;
using UnityEngine;

/// <summary>
/// Singleton component that keeps Arabic label layout and text shaping in one place; the static
/// members below can be used without an instance.
/// </summary>
public class RTLSupport : MonoBehaviour
{
    static RTLSupport instance;
    static int spacingY;

    void Awake()
    {
        // Only the first instance is kept and survives scene loads; later copies stay in their own
        // scene.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public static bool IsArabic(string language)
    {
        return language == "ar";
    }

    public static bool IsArabicCurrent()
    {
        // Returns false while Localization has no instance, so nothing is mirrored or reshaped
        // before localization is set up.
        return Localization.instance != null && IsArabic(Localization.instance.currentLanguage);
    }

    public static int SpacingY
    {
        set { spacingY = value; }
        get { return spacingY; }
    }

    /// <summary>
    /// Mirrors one label for the current language: scale is swapped for an Arabic-specific scale
    /// and left-based pivots become right-based, and both are undone otherwise. Runs only in play
    /// mode.
    /// </summary>
    public static void Localize(UILabel label)
    {
        if (!Application.isPlaying) return;

        UIInput uiInput = NGUITools.FindInParents<UIInput>(label.gameObject);

        // The label owned by an input field is left alone, so typed text keeps the field's own
        // alignment.
        if (uiInput != null && uiInput.label == label) return;

        ArabicLocalize arab = label.GetComponent<ArabicLocalize>();

        if (arab == null)
        {
            arab = label.gameObject.AddComponent<ArabicLocalize>();
        }

        // The first scale seen is remembered once, so switching back from Arabic restores it even
        // after several switches.
        if (!arab.hasDefaultScale)
        {
            arab.hasDefaultScale = true;
            arab.defaultScale = label.cachedTransform.localScale;
        }

        if (IsArabicCurrent())
        {
            if (!arab.keepFont)
            {
                // Labels at size 30 or above and those below 30 get different Arabic scales; the
                // else-if always holds when the first test fails.
                if (label.fontSize >= 30)
                {
                    label.cachedTransform.localScale = arab.LargeScaledDefault();
                }
                else if (label.fontSize < 30)
                {
                    label.cachedTransform.localScale = arab.SmallScaledDefault();
                }
            }

            if (!arab.keepPivot)
            {
                // Centred pivots (Top, Center, Bottom) are already symmetric and need no
                // mirroring.
                if (label.pivot != UIWidget.Pivot.Top &&
                    label.pivot != UIWidget.Pivot.Center &&
                    label.pivot != UIWidget.Pivot.Bottom)
                {
                    if (label.pivot == UIWidget.Pivot.Left)
                    {
                        label.pivot = UIWidget.Pivot.Right;
                    }
                    else if (label.pivot == UIWidget.Pivot.TopLeft)
                    {
                        label.pivot = UIWidget.Pivot.TopRight;
                    }
                    else if (label.pivot == UIWidget.Pivot.BottomLeft)
                    {
                        label.pivot = UIWidget.Pivot.BottomRight;
                    }
                }
            }
        }
        else
        {
            if (!arab.keepFont)
            {
                label.cachedTransform.localScale = arab.defaultScale;
            }

            if (!arab.keepPivot)
            {
                // Mirror of the Arabic branch: right-based pivots go back to left. A label
                // authored right-aligned in the scene will therefore become left-aligned whenever
                // the language is not Arabic.
                if (label.pivot != UIWidget.Pivot.Top &&
                    label.pivot != UIWidget.Pivot.Center &&
                    label.pivot != UIWidget.Pivot.Bottom)
                {
                    if (label.pivot == UIWidget.Pivot.Right)
                    {
                        label.pivot = UIWidget.Pivot.Left;
                    }
                    else if (label.pivot == UIWidget.Pivot.TopRight)
                    {
                        label.pivot = UIWidget.Pivot.TopLeft;
                    }
                    else if (label.pivot == UIWidget.Pivot.BottomRight)
                    {
                        label.pivot = UIWidget.Pivot.BottomLeft;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ON always reshapes; Auto reshapes only when Arabic is the current language and the text
    /// holds Arabic characters; any other mode returns the text unchanged.
    /// </summary>
    public static string Localize(string text, NGUIText.RTLMode mode)
    {
        if (!Application.isPlaying) return text;

        if (mode == NGUIText.RTLMode.ON ||
           (mode == NGUIText.RTLMode.Auto && IsArabicCurrent() && ArabicProcessor.ContainsArabic(text)))
        {
            // Initialize is called before every ProcessText, so reshaping never runs on an
            // uninitialised processor.
            ArabicProcessor.Initialize();
            return ArabicProcessor.ProcessText(text);
        }
        else
        {
            return text;
        }
    }

    /// <summary>
    /// This was copied from the NGUI UILabel class so that this function could be used to estimate the number of characters in the label
    /// independently of the actual need to calculate that info for the label. It can also then be used to get the characters for use in NGUITools.Wrap.
    /// </summary>
    static public int GetCharsLength(string text, int index)
    {
        int length = text.Length;

        // Recognises "[-]" (3 chars) and "[RRGGBB]" (8 chars) starting at index; the index + 2 and
        // index + 7 checks keep every lookahead inside the string.
        if (index + 2 < length)
        {
            if (text[index] == '[')
            {
                if (text[index + 1] == '-')
                {
                    if (text[index + 2] == ']') return 3;
                }
                else if (index + 7 < length)
                {
                    if (text[index + 7] == ']')
                    {
                        Color c = NGUIText.ParseColor(text, index + 1);
                        // A colour tag counts only if the six characters round-trip through parse
                        // and encode, so "[hello!]" is not taken for a colour.
                        if (NGUIText.EncodeColor(c) == text.Substring(index + 1, 6).ToUpper()) return 8;
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// This was copied from the NGUI UILabel class so that this function could be used to estimate the number of characters in the label
    /// independently of the actual need to calculate that info for the label.
    /// </summary>
    static public bool ParseCharsLength(string text, ref int index)
    {
        int offset = GetCharsLength(text, index);
        if (offset != 0)
        {
            index += offset;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wraps text into the NGUIText rectangle set up by the caller and gives back the wrapped,
    /// per-line localized string. Returns false when the rect or line height is under 1, or when no
    /// line fits.
    /// </summary>
    static public bool EvaluateWrappedText(string text, out string wrappedText)
    {
        if (NGUIText.rectWidth < 1 ||
            NGUIText.rectHeight < 1 ||
            NGUIText.finalLineHeight < 1f)
        {
            wrappedText = string.Empty;
            return false;
        }

        // A maxLines of 0 or less means the height limit alone decides the line count.
        float height = NGUIText.maxLines <= 0
                            ? NGUIText.rectHeight
                            : Mathf.Min(NGUIText.rectHeight,
                            NGUIText.finalLineHeight * NGUIText.maxLines);

        int maxLineCount = NGUIText.maxLines <= 0 ? 1000000 : NGUIText.maxLines;
        // The 0.01 guards against float error: a height of 3 lines' worth that divides to 2.9999
        // still floors to 3.
        maxLineCount = Mathf.FloorToInt(Mathf.Min(maxLineCount, height / NGUIText.finalLineHeight) + 0.01f);

        if (maxLineCount == 0)
        {
            wrappedText = string.Empty;
            return false;
        }

        // Empty input becomes a single space so Prepare and the loop have one glyph to measure.
        if (string.IsNullOrEmpty(text))
            text = " ";

        NGUIText.Prepare(text);
        text = Localization.Localize(text); // add for Localization

        var current = new StringBuilder();
        var finalText = new StringBuilder(); //store the final wrapped text
        int end = text.Length;
        float remainingWidth = NGUIText.rectWidth;
        int start = 0, offset = 0, lineCount = 1, previousChar = 0;
        bool lineIsEmpty = true;

        // Run through all characters
        for (; offset < end; ++offset)
        {
            char ch = text[offset];

            if (ch == '\n')
            {
                if (lineCount == maxLineCount)
                    break;

                remainingWidth = NGUIText.rectWidth;

                if (start < offset) current.Append(text, start, offset - start + 1);
                else current.Append(ch);

                lineIsEmpty = true;
                ++lineCount;
                start = offset + 1;
                previousChar = 0;
                //append line and empty builder
                finalText.Append(Localization.Localize(current.ToString()));
                current.Length = 0;
                // Capacity is cleared along with Length, freeing the buffer between lines instead
                // of reusing it.
                current.Capacity = 0;
                continue;
            }

            // A space closes a word: the word and its space move into the line, making it
            // non-empty so later overflow can wrap at this point.
            if (ch == ' ' && previousChar != ' ' && start < offset)
            {
                current.Append(text, start, offset - start + 1);
                lineIsEmpty = false;
                start = offset + 1;
                previousChar = ch;
            }

            // When encoded symbols such as [RrGgBb] or [-] are encountered, skip past them
            if (NGUIText.encoding && ParseCharsLength(text, ref offset)) { --offset; continue; }

            // Get the symbol at this character's position
            var symbol = NGUIText.useSymbols ? NGUIText.GetSymbol(text, offset, end) : null;

            float glyphWidth;

            // If this is a valid symbol, let's use it!
            if (symbol == null)
            {
                // Find the glyph for this character
                glyphWidth = NGUIText.GetGlyphWidth(ch, previousChar);

                // Can't print this character
                if (glyphWidth == 0f) continue;
                // Reduce the width
                remainingWidth -= NGUIText.finalSpacingX + glyphWidth;
            }
            else
            {
                glyphWidth = symbol.advance * NGUIText.fontScale;
                // Reduce the width
                remainingWidth -= NGUIText.finalSpacingX + glyphWidth;
            }

            if (remainingWidth < 0)
            {
                // Can't fit another character. Time to append a new line.

                if (lineIsEmpty || lineCount == maxLineCount)
                {
                    // The line is already empty -- can't wrap it any further
                    // OR we reached the maximum number of lines
                    current.Append(text, start, Mathf.Max(0, offset - start));
                    // lineCount is compared before it is increased; on the last allowed line the
                    // rest is dropped and the loop stops.
                    if (lineCount++ == maxLineCount) { start = offset; break; }

                    NGUIText.EndLine(ref current);
                    lineIsEmpty = true;

                    // A space at the overflow point is swallowed by the break; any other character
                    // starts the new line and its width is already charged.
                    if (ch == ' ')
                    {
                        start = offset + 1;
                        remainingWidth = NGUIText.rectWidth;
                    }
                    else
                    {
                        start = offset;
                        remainingWidth = NGUIText.rectWidth - (NGUIText.finalSpacingX + glyphWidth);
                    }

                    previousChar = 0;
                }
                else
                {
                    // Skip all spaces
                    for (; start < end && text[start] == ' '; ++start) ;

                    lineIsEmpty = true;
                    remainingWidth = NGUIText.rectWidth;
                    // offset is rewound to just before the first non-space after the break, so the
                    // pending word is measured again on the new line.
                    offset = start - 1;
                    previousChar = 0;

                    if (lineCount++ == maxLineCount) break;
                    NGUIText.EndLine(ref current);
                    continue;
                }
            }
            else previousChar = ch;

            // A symbol takes several characters; the loop's ++offset supplies the last step, and
            // kerning is reset after it.
            if (symbol != null) { offset += symbol.length - 1; previousChar = 0; }
        }

        //append last st after break
        if (start < offset)
        {
            current.Append(text, start, offset - start);
        }

        //append line and empty builder
        if (current.Length > 0)
        {
            finalText.Append(Localization.Localize(current.ToString()));
            current.Length = 0;
            current.Capacity = 0;
        }


        wrappedText = finalText.ToString();

        // True when all text was consumed or the line count stayed within the limits.
        return offset == end || lineCount <= Mathf.Min(NGUIText.maxLines, maxLineCount);
    }
}
