/// <summary>
/// Download state of one song, written by the download progress code.
/// </summary>
public class MusicStatus
{
	public bool IsDownloading;
	public int DownloadingPercent;
}
