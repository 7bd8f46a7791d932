using System;
[Serializable]
public struct Emoji
{
    public string Code;
    public string SpriteName;
}
