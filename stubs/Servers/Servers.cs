// Stand-in for the build server ("goose") and the text-to-speech web service, which can't be had here. On
// 127.0.0.1 it keeps the jobs (read from a JSON file at start), images and APKs in memory and answers each
// action that GooseWebservice sends with JSON; /translate_tts?q=TEXT speaks TEXT with espeak-ng as WAV.
// Usage: dotnet run --project stubs/Servers -- JOBS.json [PORT]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

/// <summary>
/// Start reads the jobs once, gives each job without a state "open", and shares the jobs, stored
/// images and APKs and the upload-limit flag among the routes. Each /goose/ request runs under a
/// lock on the job list and is chosen by action and subject together. Lock moves the first open job
/// of the jobtype to locked; with resume=true it picks the first locked one instead. Unlock returns
/// a locked job to open, and finish marks a job finished by jobid. Job answers carry deep copies.
/// </summary>
public static class Servers
{
	public const int defaultPort = 8642;

	public static void Main(string[] args)
	{
		var app = Start(args.Length > 0 ? args[0] : "jobs.json", args.Length > 1 ? int.Parse(args[1]) : defaultPort);
		Console.WriteLine("listening on " + app.Urls.First());
		app.WaitForShutdown();
	}

	/// <summary>Starts the server on 127.0.0.1 (port 0: a free one, read back from Urls).</summary>
	public static WebApplication Start(string jobsFile, int port)
	{
		var jobs = JsonNode.Parse(File.ReadAllText(jobsFile)).AsArray().Select(j => j.AsObject()).ToList();
		jobs.ForEach(j => j["state"] ??= "open");
		var images = new Dictionary<string, byte[]>();
		var apks = new Dictionary<string, byte[]>();
		bool uploadLimitReached = false;
		var builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls("http://127.0.0.1:" + port);
		var app = builder.Build();

		app.MapGet("/translate_tts", (string q) => Results.File(Speak(q), "audio/wav"));
		app.Map("/goose/", async (HttpRequest request) =>
		{
			var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
			string Arg(string name) => request.Query[name];
			lock (jobs)
			{
				var ofType = jobs.Where(j => (string)j["jobtype"] == Arg("jobtype")).ToList();
				var byId = jobs.FirstOrDefault(j => j["jobid"]?.ToString() == Arg("jobid"));
				JsonObject job;
				switch (Arg("action") + " " + Arg("subject"))
				{
					case "status ":
						return Answer(new JsonObject
						{
							["status"] = "ok",
							["open"] = jobs.Count(j => (string)j["state"] == "open"),
							["locked"] = jobs.Count(j => (string)j["state"] == "locked"),
							["finished"] = jobs.Count(j => (string)j["state"] == "finished"),
							["images"] = images.Count,
							["apks"] = apks.Count,
							["upload_limit_reached"] = uploadLimitReached,
						});
					case "list jobs":
						return Answer(new JsonObject { ["jobs"] = new JsonArray(ofType.Where(j => (string)j["state"] == "open").Select(j => j.DeepClone()).ToArray()) });
					case "peek jobs":
						return JobAnswer(ofType.FirstOrDefault(j => (string)j["state"] == "open"));
					case "lock jobs":
						job = ofType.FirstOrDefault(j => (string)j["state"] == (Arg("resume") == "true" ? "locked" : "open"));
						if (job != null) job["state"] = "locked";
						return JobAnswer(job);
					case "unlock jobs":
						if (byId != null && (string)byId["state"] == "locked") byId["state"] = "open";
						return JobAnswer(byId);
					case "finish jobs":
						if (byId != null) byId["state"] = "finished";
						return JobAnswer(byId);
					case "store image":
					case "store apk":
						var file = form?.Files[Arg("subject") == "apk" ? "apk" : Arg("label")];
						if (file == null) return Answer(new JsonObject { ["status"] = "error", ["error"] = "no file in the form" }, 400);
						var bytes = new MemoryStream();
						file.CopyTo(bytes);
						(Arg("subject") == "apk" ? apks : images)[Arg("appid")] = bytes.ToArray();
						return Answer(new JsonObject { ["status"] = "ok", ["appid"] = Arg("appid"), ["label"] = Arg("label"), ["bytes"] = bytes.Length });
					case "get image":
					case "get apk":
						return (Arg("subject") == "apk" ? apks : images).TryGetValue(Arg("appid"), out var stored)
							? Results.Bytes(stored, Arg("subject") == "apk" ? "application/vnd.android.package-archive" : "image/png")
							: Answer(new JsonObject { ["status"] = "error", ["error"] = "nothing stored for " + Arg("appid") }, 404);
					case "mark_upload_limit_reached ":
						uploadLimitReached = true;
						return Answer(new JsonObject { ["status"] = "ok", ["upload_limit_reached"] = true });
					default:
						return Answer(new JsonObject { ["status"] = "error", ["error"] = "unknown action" }, 400);
				}
			}
		});
		app.Start();
		return app;
	}

	static IResult Answer(JsonObject json, int status = 200) => Results.Text(json.ToJsonString(), "application/json", null, status);

	static IResult JobAnswer(JsonObject job) => job == null
		? Answer(new JsonObject { ["status"] = "none", ["job"] = null })
		: Answer(new JsonObject { ["status"] = "ok", ["job"] = job.DeepClone() });

	/// <summary>The text spoken by espeak-ng, as WAV.</summary>
	static byte[] Speak(string text)
	{
		var start = new ProcessStartInfo("espeak-ng") { RedirectStandardOutput = true };
		start.ArgumentList.Add("--stdout");
		start.ArgumentList.Add(text);
		using var espeak = Process.Start(start);
		var wav = new MemoryStream();
		espeak.StandardOutput.BaseStream.CopyTo(wav);
		espeak.WaitForExit();
		return wav.ToArray();
	}
}
