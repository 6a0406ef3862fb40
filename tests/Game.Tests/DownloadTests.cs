/*
 * Runs the game's FileLoader against a Server that each test instance starts on loopback, with its
 * three ports set to 0 and the real gate port read back for the URL. Download starts a load and
 * pumps engine frames until its done or failure callback fires, or 10 seconds pass. The tests
 * cover a whole download with progress, resuming from a partial .tmp, restarting when the .tmp
 * already covers the file, and cutting a longer .tmp on overwrite. They also cover a scene change
 * mid-load, a repeated failure on a missing URL, GetFileStatus and a ResultInfo round trip. The
 * server's log lines show the byte offset each request asked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using Zentanex.Unity.Communication.Client.Models;

/// <summary>FileLoader, the game's resumable HTTP download (a ".tmp" file, a Range request), against the stand-in gate.</summary>
public class DownloadTests : IDisposable
{
	readonly Server m_server;
	readonly List<string> m_log = new List<string>();
	/// <summary>
	/// A new folder for each test instance, so one test's files are not seen by another; Dispose
	/// deletes it with its contents.
	/// </summary>
	readonly string m_dir = Path.Combine(Path.GetTempPath(), "game-tests-download-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// The expected bytes, read from the build output, that every finished download is compared
	/// against.
	/// </summary>
	readonly byte[] m_whole = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Music", "song03", "song03MOD1.txt"));

	public DownloadTests()
	{
		EngineHost.Reset();
		Settings s = Settings.Load(Path.Combine(AppContext.BaseDirectory, "settings.txt"));
		// Each "key=value" line passed to Set overrides the loaded setting; Url reads the gate
		// port back from m_server.GatePort rather than using a fixed number.
		foreach (string line in new[] { "gate_port=0", "dispatch_port=0", "game_port=0" })
			s.Set(line);
		m_server = new Server(s);
		// The assertions read m_log under the same lock, so a read never overlaps an Add.
		m_server.Log = line => { lock (m_log) m_log.Add(line); };
		// Log is assigned before Start, so lines logged from Start onward land in m_log.
		m_server.Start();
		Directory.CreateDirectory(m_dir);
	}

	public void Dispose()
	{
		m_server.Stop();
		EngineHost.Reset();
		Directory.Delete(m_dir, true);
	}

	string Url
	{
		get { return "http://127.0.0.1:" + m_server.GatePort + "/Download/Music/song03/song03MOD1.txt"; }
	}

	string Local
	{
		get { return Path.Combine(m_dir, "song03MOD1.txt"); }
	}

	// Frames, with real time for the socket threads between them, until the download ends.
	static FileLoader.FileLoaderInfo Download(string url, string dir, bool overwrite, List<long> progress = null)
	{
		FileLoader.FileLoaderInfo done = null, failed = null;
		// A null progress list makes the progress callback a no-op; the two arguments before
		// overwrite are the target folder and null.
		FileLoader.Instance.Load(url, f => done = f, f => progress?.Add(f.DownloadedFileSize), f => failed = f, dir, null, overwrite);
		DateTime end = DateTime.UtcNow.AddSeconds(10);
		while (done == null && failed == null && DateTime.UtcNow < end)
		{
			EngineHost.RunFrame();
			Thread.Sleep(5);
		}
		// Failure is asserted first, so a refused download is reported as a failure and not only
		// as a missing result.
		Assert.Null(failed);
		Assert.NotNull(done);
		return done;
	}

	[Fact]
	public void AFileComesDownWithProgressAndASecondCallAfterAnInterruptionFetchesOnlyTheRest()
	{
		List<long> progress = new List<long>();
		FileLoader.FileLoaderInfo done = Download(Url, m_dir, true, progress);

		Assert.Equal(m_whole, File.ReadAllBytes(Local));
		Assert.False(File.Exists(Local + ".tmp"));
		Assert.Equal(m_whole.Length, progress.Last());
		Assert.Equal(m_whole.Length, done.TotalFileSize);

		// interrupted after 50 bytes (marked, to tell them from the server's): the .tmp is left, no file
		File.Delete(Local);
		File.WriteAllBytes(Local + ".tmp", Enumerable.Repeat((byte)'x', 50).ToArray());
		// overwrite is false, so the 50-byte .tmp is resumed instead of replaced.
		done = Download(Url, m_dir, false);

		// The 50 'x' bytes are kept and the server's bytes follow from offset 50, so only the rest
		// of the file was fetched.
		Assert.Equal(Enumerable.Repeat((byte)'x', 50).Concat(m_whole.Skip(50)).ToArray(), File.ReadAllBytes(Local));
		Assert.Equal(m_whole.Length, done.TotalFileSize);
		Assert.True(done.isDone);
		lock (m_log)
			Assert.Contains(m_log, l => l.EndsWith("song03MOD1.txt from byte 50"));
	}

	[Fact]
	public void ATmpAsLongAsTheFileIsRefusedByTheGateAndTheDownloadStartsAgainFromZero()
	{
		// For an N-byte file this .tmp asks for bytes from N on; the log shows that request, and
		// the file still comes out whole, so the loader fetched again from zero.
		File.WriteAllBytes(Local + ".tmp", Enumerable.Repeat((byte)'x', m_whole.Length).ToArray());
		Download(Url, m_dir, false);

		Assert.Equal(m_whole, File.ReadAllBytes(Local));
		lock (m_log)
			Assert.Contains(m_log, l => l.EndsWith("song03MOD1.txt from byte " + m_whole.Length));
	}

	[Fact]
	public void WithOverwriteALongerTmpLeftFromBeforeIsCutToTheNewBytes()
	{
		// The .tmp is 100 bytes longer than the file; with overwrite, both the result and
		// DownloadedFileSize equal the file's length, so none of the surplus remains.
		File.WriteAllBytes(Local + ".tmp", Enumerable.Repeat((byte)'x', m_whole.Length + 100).ToArray());
		FileLoader.FileLoaderInfo done = Download(Url, m_dir, true);

		Assert.Equal(m_whole, File.ReadAllBytes(Local));
		Assert.Equal(m_whole.Length, done.DownloadedFileSize);
	}

	// The loader outlives a scene change: a download running through one still comes down whole.
	[Fact]
	public void ADownloadRunningAtASceneChangeStillComesDownWhole()
	{
		FileLoader.FileLoaderInfo done = null;
		FileLoader.Instance.Load(Url, f => done = f, null, null, m_dir);
		// The scene changes while the load is in flight; RunUntil then pumps frames for up to 5
		// seconds.
		Application.LoadLevel("GameLabby");
		Assert.True(Host.RunUntil(() => done != null, 5f), "the download did not end");
		Assert.Equal(m_whole, File.ReadAllBytes(Local));
	}

	// A refused download ends: a second load of the URL asks the gate again and fails again, not joins the first.
	[Fact]
	public void AFailedDownloadEndsAndTheNextLoadOfItsUrlAsksAgain()
	{
		string missing = Url.Replace("song03MOD1", "nosuch");
		// Each round sets a new failure callback and must see it called, so the second load needs
		// its own refusal for the same URL.
		for (int i = 0; i < 2; i++)
		{
			FileLoader.FileLoaderInfo failed = null;
			FileLoader.Instance.Load(missing, null, null, f => failed = f, m_dir);
			Assert.True(Host.RunUntil(() => failed != null, 5f), "load " + (i + 1) + " did not fail");
		}
	}

	[Theory]
	[InlineData(false, false, -1)]   // FILE_NOT_EXIST
	[InlineData(false, true, 0)]     // FILE_NOT_FINISHED: a partial download to resume
	[InlineData(true, true, 1)]      // FILE_OK: a finished file wins over a .tmp
	public void GetFileStatusTellsAFinishedFileFromAPartialOneFromNone(bool file, bool tmp, int status)
	{
		if (file)
			File.WriteAllText(Local, "a");
		if (tmp)
			File.WriteAllText(Local + ".tmp", "a");

		Assert.Equal(status, FileLoader.Instance.GetFileStatus(Local));
	}

	[Theory]
	[InlineData(true, "", null)]
	[InlineData(false, "歌曲下载失败", "song03")]
	[InlineData(true, "ok", 42)]
	public void AResultInfoComesBackFromItsBytesWithItsAdditionalData(bool done, string message, object data)
	{
		// ToArray serializes and Create parses the bytes back; the tuple checks all three fields
		// in one assertion, with AdditionalData as null, a string and a boxed int.
		ResultInfo back = ResultInfo.Create(new ResultInfo { OperationDone = done, Message = message, AdditionalData = data }.ToArray());

		Assert.Equal((done, message, data), (back.OperationDone, back.Message, back.AdditionalData));
	}
}
