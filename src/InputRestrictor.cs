/*
 * Hooks a character filter into the input field on the same object. The filter rejects a typed
 * character by returning the null character, which TMP_InputField does not insert.
 */
using System;
using UnityEngine;
using TMPro;

/// Restricts some characters that would be problematic during XML Saving
public class InputRestrictor : MonoBehaviour
{
    public char[] forbiddenCharacters;

    public bool onlyForbidClosingPointyBrackets = true;

    private void Start()
    {
        var input = GetComponent<TMP_InputField>();
        if(input)
        {
            input.onValidateInput = new TMP_InputField.OnValidateInput(Validate);
        }
    }

    char Validate(string text, int pos, char ch)
    {
        // While this flag is set, forbiddenCharacters is never checked. A '>' is refused after any
        // earlier '<', and a '<' is refused before any later '>', so typing '>' into "a<b" at
        // position 3 is rejected.
        if(onlyForbidClosingPointyBrackets)
        {
            if(ch == '>')
            {
                for(int i = 0; i < pos; i++)
                {
                    if(text[i] == '<')
                        return '\0';
                }
            }
            else if(ch == '<')
            {
                for(int i = pos; i < text.Length; i++)
                {
                    if(text[i] == '>')
                        return '\0';
                }
            }
        }
        else if(Array.Exists(forbiddenCharacters, p => p == ch))
        {
            return '\0';
        }

        return ch;
    }
}
