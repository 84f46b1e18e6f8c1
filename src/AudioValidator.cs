/*
 * Plays a clip as feedback for each typed character that the input label's bitmap font has no
 * glyph for.
 */
using UnityEngine;

public class AudioValidator : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1.0f;
    public float pitch = 1.0f;
    
    private void OnInput(string text)
    {
        // Labels rendered with a TrueType font are skipped entirely; only bitmap fonts are
        // checked.
        if (gameObject.GetComponent<UIInput>() != null && gameObject.GetComponent<UIInput>().label.trueTypeFont != null)
        {
            return;
        }
        for (int i = 0, imax = text.Length; i < imax; ++i)
        {
            char ch = text[i];
            // Control characters are ignored. One sound plays per missing glyph, so three
            // unsupported characters play it three times.
            if (ch >= ' ' && ch != 8 && ch != '\r' && ch != '\n')
            {
                BMGlyph glyph = this.GetComponent<UIInput>().label.bitmapFont.bmFont.GetGlyph((int)ch);
                if (glyph == null)
                {
                    if (audioClip != null)
                    {
                        NGUITools.PlaySound(audioClip, volume, pitch);
                    }
                }
            }
        }
    }
}
