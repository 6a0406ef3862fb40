using UnityEngine;

/// <summary>
/// The waiting room's change-song list: the recommended-song cards of SetMusicInfo, reachable
/// through sInstance so that a new recommendation from the server (GameData.SetRecommendSong)
/// refreshes the open list.
/// </summary>
public class ChangeSong : SetMusicInfo
{
	public static ChangeSong sInstance = null;

	void Awake()
	{
		sInstance = this;
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	public void UpdateChangeSongList()
	{
		UpdateMusicItem();
	}
}
