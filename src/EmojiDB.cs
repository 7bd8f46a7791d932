/*
 * Replaces emoji codes in text with TextMeshPro sprite tags from the icons_character_status sheet.
 * It looks each code up in a dictionary from code to sprite name, built from Emojis on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "AssetDB/Emoji DB", fileName = "new EmojiDB")]
public class EmojiDB : ScriptableObject
{
    public Emoji[] Emojis;

    private Dictionary<string, string> _emojiDictionary;

    public string ReplaceEmojiCodesWithSprites(string text)
    {
        // The dictionary is built only once, so later changes to Emojis are not picked up; when
        // two entries share a code, the last one wins.
        if (_emojiDictionary == null)
        {
            _emojiDictionary = new Dictionary<string, string>();
            foreach (Emoji emoji in Emojis)
            {
                _emojiDictionary[emoji.Code] = emoji.SpriteName;
            }
        }

        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        // Only whole words separated by single spaces match, so a code with punctuation attached,
        // such as a trailing comma, stays as plain text.
        var words = text.Split(' ');
        string sprite;
        var modified = false;
        for(int i = 0; i < words.Length; i++)
        {
            if(_emojiDictionary.TryGetValue(words[i], out sprite))
            {
                words[i] = $"<sprite=\"icons_character_status\" name=\"{sprite}\">";
                // Two spaces are appended only when the last word was replaced; an emoji earlier
                // in the text adds no padding.
                if (i == words.Length - 1)
                {
                    modified = true;
                }
            }
        }
        // Fix trailing emojis getting cut off
        var res = string.Join(" ", words);
        return modified ? res + "  " : res;
    }
}
