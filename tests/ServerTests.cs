/*
 * Runs the slots3d scene against a local HTTP server loaded from a jobs JSON file, checking speech
 * requests, job queue calls, image and APK transfers and the debug GUI buttons. The constructor
 * starts the server before the session, so the first URL the server reports can be handed to the
 * scene as its server address. Goose runs a goose command and parses the JSON that follows the
 * last callback line. Dispose ends the session first and then stops the server.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using LitJson;
using Microsoft.AspNetCore.Builder;
using Xunit;

/// <summary>The slots3d scene against the stand-in build and speech server, started on a free loopback port.</summary>
public class ServerTests : Session
{
	readonly WebApplication server;

	public ServerTests()
	{
		// Port 0 leaves the choice of port to the system, so the URL read on the next line carries
		// the port actually in use.
		server = Servers.Start("stubs/Servers/jobs.json", 0);
		Start("slots3d", server.Urls.First());
	}

	/// <summary>
	/// Substring(10) drops the ten characters of "callback: ". Last throws when no such line was
	/// printed, which fails the test.
	/// </summary>
	JsonData Goose(string call) => JsonMapper.ToObject(Run("goose " + call).Split('\n').Last(l => l.StartsWith("callback: ")).Substring(10));

	static int Spoken(string text)
	{
		// With --stdout the WAV goes to standard output. Its byte count must match the size the
		// scene prints for the same phrase.
		var espeak = Process.Start(new ProcessStartInfo("espeak-ng", new[] { "--stdout", text }) { RedirectStandardOutput = true });
		var wav = new MemoryStream();
		espeak.StandardOutput.BaseStream.CopyTo(wav);
		return (int)wav.Length;
	}

	[Fact]
	public void TheMachinesNameIsSpokenAtStartAndAfterTheWinMusic()
	{
		// output already holds the startup printout, so the intro line is found whether it came at
		// start or during the two-second wait.
		string printed = output + Run("wait 2");
		Assert.Contains("SpeechIntro plays " + server.Urls.First() + "/translate_tts?tl=en&q=Welcome%20To%20Lucky%20slots (" +
			Spoken("Welcome To Lucky slots") + " bytes)", printed);
		// Key C forces a win. During the first second only the win music plays, and the spoken
		// line follows within the next three seconds.
		printed = Run("key C", "wait 1");
		Assert.Contains("Music plays AmazingMusic", printed);
		Assert.DoesNotContain("Speech plays", printed);
		Assert.Contains("Speech plays " + server.Urls.First() + "/translate_tts?tl=en&q=Lucky! (" + Spoken("Lucky!") + " bytes)", Run("wait 3"));
	}

	[Fact]
	public void JobsArePeekedLockedResumedUnlockedAndFinished()
	{
		// Peeks leave jobs open, so after job 1 is locked the next build peek gives 2. At the end
		// job 1 is unlocked, 3 is finished and 4 is still locked, leaving 3 open, 1 locked and 1
		// finished of the five.
		Assert.Equal(5, (int)Goose("Status")["open"]);
		Assert.Equal("1", (string)Goose("PeekNextBuildJob")["job"]["jobid"]);
		Assert.Equal("3", (string)Goose("PeekNextPublishJob")["job"]["jobid"]);
		Assert.Equal("4", (string)Goose("PeekNextUpdateBuildJob")["job"]["jobid"]);
		Assert.Equal("locked", (string)Goose("LockNextBuildJob")["job"]["state"]);
		Assert.Equal("3", (string)Goose("LockNextPublishJob")["job"]["jobid"]);
		Assert.Equal("4", (string)Goose("LockNextUpdateBuildJob")["job"]["jobid"]);
		Assert.Equal("2", (string)Goose("PeekNextBuildJob")["job"]["jobid"]);
		Assert.Equal("1", (string)Goose("ResumeLockedBuildJob")["job"]["jobid"]);
		Assert.Equal("3", (string)Goose("ResumeLockedPublishJob")["job"]["jobid"]);
		Assert.Equal("open", (string)Goose("Unlock 1")["job"]["state"]);
		Assert.Equal("finished", (string)Goose("Finish 3 Publish")["job"]["state"]);
		Assert.True((bool)Goose("MarkUploadLimitReached")["upload_limit_reached"]);
		var status = Goose("Status");
		Assert.Equal(new[] { 3, 1, 1 }, new[] { (int)status["open"], (int)status["locked"], (int)status["finished"] });
		Assert.True((bool)status["upload_limit_reached"]);

		// Nothing answers at this port, so the request fails and its callback receives null.
		GooseWebservice.Instance.url = "http://127.0.0.1:1/goose/";
		Assert.Contains("callback: null", Run("goose Status"));
	}

	[Fact]
	public void ImagesAndApksAreSentAndFetchedBack()
	{
		var apk = Path.GetTempFileName();
		// The 3,000,000 zero bytes must come back whole, with fetch progress reaching 1.00.
		File.WriteAllBytes(apk, new byte[3_000_000]);
		Assert.Equal(69, (int)Goose("SendImage 172 icon Assets/AppStore/icon.png")["bytes"]);
		Assert.Contains("callback: icon texture 1x1 of 69 bytes", Run("goose FetchTexture 172 icon"));
		Assert.Equal(3_000_000, (int)Goose("SendAPK 172 " + apk)["bytes"]);
		string fetched = Run("goose FetchAPK 172");
		Assert.Contains("progress: 1.00", fetched);
		Assert.Contains("callback: apk of 3000000 bytes", fetched);
	}

	[Fact]
	public void TheDebugGuiCallsTheServer()
	{
		// Each button is followed by a one-second wait because the reply is printed only after the
		// request completes.
		Assert.Contains("\"open\":5", Run("gui Status", "wait 1"));
		Assert.Contains("{\"status\":\"ok\",\"appid\":\"172\",\"label\":\"icon\",\"bytes\":69}", Run("gui Send Icon", "wait 1"));
		Assert.Contains("\"jobid\":\"1\"", Run("gui Peek Next Build Job", "wait 1"));
		Assert.Contains("{\"jobs\":[{\"jobid\":\"4\"", Run("gui Get Open Jobs of type: Update Build", "wait 1"));
	}

	public override void Dispose()
	{
		base.Dispose();
		server.StopAsync().Wait();
	}
}
