using UnityEngine;

/// <summary>
/// A mode button of the multiplayer mode panel: LabbySelectedMusic.OnClickMusicModel reads the dance
/// mode the button stands for (set on the button in its prefab).
/// </summary>
public class glMultiButtonController : MonoBehaviour
{
    public GameData.DanceMode m_danceMode;
}
