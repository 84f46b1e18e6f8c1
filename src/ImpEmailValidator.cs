/*
 * Filters each character typed into the UIInput on the same object. Start hooks Validate into the
 * input, and Validate returns the character to insert or (char)0 to reject it. Email mode walks
 * the existing text to find an '@' and count dots after it, then applies rules based on the
 * previous character. AlphanumericExtended accepts any printable ASCII character.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class ImpEmailValidator : MonoBehaviour
{
    public Validation typeOfValidation;

    public enum Validation
    {
        Email,
        AlphanumericExtended,
    };

    void Start()
    {
        // The hook is assigned in Start, so no filtering happens before Start has run.
        GetComponent<UIInput>().onValidate = Validate;
    }

    char Validate(string text, int charIndex, char addedChar)
    {
        if (typeOfValidation == Validation.Email)
        {
            int TrailingDots = 0;

            bool hitAtSymbol = false;

            // The first character must be a letter or digit. Anything else falls through to the
            // final rejection.
            if (text.Length == 0)
            {
                if ((addedChar >= 'A' && addedChar <= 'Z') || (addedChar >= 'a' && addedChar <= 'z') ||
                    (addedChar >= '0' && addedChar <= '9'))
                {
                    return addedChar;
                }
            }

            if (text.Length > 0)
            {
                for (int i = 0; i < text.Length; ++i)
                {
                    if (text[i] == '@')
                    {
                        hitAtSymbol = true;

                        // Rejects everything once 62 or more characters follow the '@'. For
                        // example, with '@' at index 5 and a length of 68, 5 <= 5 holds.
                        if (i <= text.Length - 63)
                        {
                            return (char)0;
                        }

                        // Right after '@', a digit is accepted and ASCII punctuation is rejected.
                        // Letters fall through to the rules below.
                        if (text.Length - 1 == i)
                        {
                            if (addedChar >= '0' && addedChar <= '9')
                                return addedChar;
                            if ((addedChar >= '!' && addedChar <= '@') || (addedChar >= '[' && addedChar <= '_') ||
                                (addedChar >= '{' && addedChar <= '~'))
                                return (char)0;
                        }

                        for (int j = i + 1; j < text.Length; ++j)
                        {
                            if (text[j] == '.')
                            {
                                // Counts dots after the '@'. Any count above zero switches to the
                                // domain rules further down.
                                TrailingDots++;
                            }
                        }
                    }
                }
                // Without an '@', text of exactly 30 characters accepts only '@'.
                if (!hitAtSymbol && text.Length == 30 && addedChar != '@')
                {
                    return (char)0;
                }

                // Applies before any dot follows an '@', which includes all text that has no '@'
                // yet. Here letters, including uppercase, and digits pass unchanged.
                if (TrailingDots == 0)
                {
                    if ((addedChar >= 'A' && addedChar <= 'Z') || (addedChar >= 'a' && addedChar <= 'z') ||
                        (addedChar >= '0' && addedChar <= '9'))
                    {
                        return addedChar;
                    }
                    // After '@', a hyphen is allowed unless the previous character is also a
                    // hyphen.
                    if (addedChar == '-' && text[text.Length - 1] != '-')
                    {
                        if (hitAtSymbol)
                        {
                            return addedChar;
                        }
                    }
                    // Before '@', the separators '_', '.' and '-' are allowed, but never two in a
                    // row.
                    if (addedChar == '_' || addedChar == '.' || addedChar == '-')
                    {
                        if (text[text.Length - 1] != '.' && text[text.Length - 1] != '_' && text[text.Length - 1] != '-' &&
                            !hitAtSymbol)
                        {
                            return addedChar;
                        }
                    }
                    // A single '@' is allowed, and it may not follow a separator.
                    if (addedChar == '@' && text[text.Length - 1] != '.' && text[text.Length - 1] != '_' &&
                        text[text.Length - 1] != '-' && !hitAtSymbol)
                    {
                        return addedChar;
                    }
                }


                // Once past the earlier rules, uppercase letters are lowercased, so 'Q' becomes
                // 'q'. After a dot in the domain, digits fail every remaining check and are
                // rejected.
                if (addedChar >= 'A' && addedChar <= 'Z')
                {
                    return (char)(addedChar - 'A' + 'a');
                }
                else if (addedChar >= 'a' && addedChar <= 'z')
                {
                    return addedChar;
                }

                // Also admits a dot after the '@', as long as the previous character is not a
                // separator.
                if (addedChar == '.' && text[text.Length - 1] != '.' && text[text.Length - 1] != '_' &&
                    text[text.Length - 1] != '-')
                {
                    return addedChar;
                }
            }
        }
        else if (typeOfValidation == Validation.AlphanumericExtended)
        {
            // Accepts the printable ASCII range, from space (32) to tilde (126).
            if (addedChar >= 32 && addedChar <= 126)
            {
                return addedChar;
            }
        }

        return (char)0;
    }
}
