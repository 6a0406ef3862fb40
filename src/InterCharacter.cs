/// <summary>
/// One remote player's character, as GameMain.m_InterCharDataList holds it: the player's guid, the
/// CharacterData on his character object, and whether he is still online.
/// </summary>
public class InterCharacter
{
    public uint guid;
    public CharacterData InterCharData;
    public bool m_isOnline;
}
