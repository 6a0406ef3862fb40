/*
 * Tests that an offline boot reads the locale, version, server and song configs and opens the
 * login panel, that version strings compare part by part as numbers, and that the song list loader
 * reads a list file written to the persistent data path into MusicProxy's song table.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void OfflineBootReadsTheConfigsAndShowsTheLoginPanel()
	{
		Host.Boot(offline: true);

		Assert.Equal("cn", AppInfo.Locale);
		Assert.Equal("1.0.0", AppInfo.MyAppVersion);
		Assert.Equal("127.0.0.1", AppInfo.GameServer.ip);
		Assert.Equal(new[] { 1, 2, 3 }, MusicProxy.Instance.MusicDict.Keys);
		Assert.NotNull(GameObject.Find("PanelParent/LoginPanel/QuickStart"));
		Assert.NotNull(GameObject.Find("PanelParent/LoginPanel/Facebook"));
	}

	/// <summary>
	/// "1.10.0" beats "1.9.9", so parts are compared as numbers, not as text.
	/// </summary>
	[Theory]
	[InlineData("1.0.0", "1.0.1", -1)]
	[InlineData("1.10.0", "1.9.9", 1)]
	[InlineData("2.0.1", "2.0.1", 0)]
	[InlineData("1.0.0", "2.0", -1)]
	public void VersionsCompareNumbersThenPartCount(string a, string b, int expected)
	{
		Assert.Equal(expected, vVersion.compareVersion(a, b));
	}

	[Fact]
	public void MusicListReadsAttributesAndStopsAtADuplicateId()
	{
		Host.Boot(offline: true);
		string file = Application.persistentDataPath + LanguageUtil.getLanguagePath("musicList");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, "<MusicList>"
			+ "<Music ID=\"7\" DiffType=\"2\" Type=\"3\" Diff=\"4\" Artist=\"A\" Name=\"N\" BPM=\"99.5\" sell_price=\"10\" basescore=\"100\" basesexp=\"5\" basecoin=\"6\" ResBaseName=\"s7\" Hide=\"1\" MusicFactor=\"1.5\"/>"
			+ "<Music ID=\"7\" DiffType=\"1\" Type=\"1\" Diff=\"1\" Artist=\"B\" Name=\"M\" BPM=\"1\" sell_price=\"0\" basescore=\"1\" basesexp=\"1\" basecoin=\"1\" ResBaseName=\"s8\" Hide=\"0\"/>"
			+ "<Music ID=\"9\" DiffType=\"1\" Type=\"1\" Diff=\"1\" Artist=\"C\" Name=\"O\" BPM=\"1\" sell_price=\"0\" basescore=\"1\" basesexp=\"1\" basecoin=\"1\" ResBaseName=\"s9\" Hide=\"0\"/>"
			+ "</MusicList>");
		try
		{
			// Clearing the private static singleton makes Instance build a new loader, which reads
			// the file written above.
			typeof(MusicListLoader).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// Emptied so that only entries from this file can be counted.
			MusicProxy.Instance.MusicDict.Clear();
			bool called = false;
			MusicListLoader.Instance.LoadMusicListLocalOrServer(() => called = true);

			Assert.True(called);
			// Only ID 7 remains, taken from the first entry: the second ID 7 stops the read, so ID
			// 9 is never added.
			Music music = Assert.Single(MusicProxy.Instance.MusicDict.Values);
			Assert.Equal(7, music.Id);
			Assert.Equal(99.5f, music.BPM);
			Assert.Equal(10, music.MusicPrice);
			Assert.Equal(5, music.BaseExp);
			Assert.Equal("s7", music.BaseName);
			Assert.Equal(1.5f, music.MusicFactor);
			Assert.Equal(1, music.IsLockHide);
		}
		finally
		{
			File.Delete(file);
			// Reset again so that later tests do not get the loader built from this file.
			typeof(MusicListLoader).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}
}
