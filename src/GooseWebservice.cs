using LitJson;
using System.Collections;
using UnityEngine;

public class GooseWebservice : MonoBehaviour
{
	public delegate void Callback(JsonData jsonObject);

	public delegate void TextureCallback(Texture2D texture, string label);

	public delegate void APKCallback(byte[] bytes);

	public bool debug;

	public string url = "http://builds.example/goose/";

	private static GooseWebservice _instance;

	/// <summary>
	/// Job types offered by the debug buttons that list open jobs.
	/// </summary>
	private string[] _jobtypes = new string[]
	{
		"Build",
		"Publish",
		"Update Publication",
		"Update Build"
	};

	/// <summary>
	/// The latest APK download, kept so FetchAPKProgress can read it.
	/// </summary>
	private WWW apkWWW;

	public static GooseWebservice Instance
	{
		get
		{
			// Created lazily. An existing GameObject named GooseWebservice is reused; otherwise a
			// new one is made with this component added.
			if (_instance == null)
			{
				GameObject gameObject = GameObject.Find("GooseWebservice");
				if (gameObject == null)
				{
					gameObject = new GameObject("GooseWebservice");
					_instance = gameObject.AddComponent<GooseWebservice>();
				}
				else
				{
					Debug.Log("Reusing instance");
					_instance = gameObject.GetComponent<GooseWebservice>();
				}
			}
			return _instance;
		}
	}

	private IEnumerator ListOpenBuildJobsRoutine(string jobtype)
	{
		// The job type goes through EscapeURL because it can contain spaces, as in "Update Build".
		string args = "?json&action=list&subject=jobs&state=open_unlocked&jobtype=" + WWW.EscapeURL(jobtype);
		Log(url + args);
		using WWW www = new WWW(url + args);
		// Only the reply text is logged and nothing reaches a caller; the using block disposes the
		// request when the routine ends.
		while (!www.isDone)
		{
			yield return null;
		}
		Debug.Log(www.text);
	}

	public void SendImage(string appid, string label, string filename, Callback callback)
	{
		WWW www = SendImageWWW(appid, label, filename);
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW SendImageWWW(string appid, string label, string filename)
	{
		// appid is appended as given, while label is escaped; the label also names the form field
		// that holds the file bytes.
		string args = "?json&action=store&subject=image&appid=" + appid + "&label=" + WWW.EscapeURL(label);
		Log(url + args + " " + filename);
		WWWForm form = new WWWForm();
		// The file is read synchronously before any request exists, so a missing file throws here
		// and no request starts.
		byte[] contents = System.IO.File.ReadAllBytes(filename);
		form.AddBinaryData(label, contents);
		// Passing a form makes WWW send a POST.
		return new WWW(url + args, form);
	}

	public void SendAPK(string appid, string filename, Callback callback)
	{
		WWW www = SendAPKWWW(appid, filename);
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW SendAPKWWW(string appid, string filename)
	{
		string args = "?json&action=store&subject=apk&appid=" + appid;
		Log(url + args + " " + filename);
		WWWForm form = new WWWForm();
		byte[] contents = System.IO.File.ReadAllBytes(filename);
		Debug.Log("Sending apk: " + contents.Length + " bytes");
		// The APK bytes go under the fixed field name apk.
		form.AddBinaryData("apk", contents);
		return new WWW(url + args, form);
	}

	public void Status(Callback callback)
	{
		WWW www = StatusWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW StatusWWW()
	{
		string args = "?json&action=status";
		Log(url + args);
		return new WWW(url + args);
	}

	public void PeekNextBuildJob(Callback callback)
	{
		WWW www = PeekNextBuildJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW PeekNextBuildJobWWW()
	{
		string args = "?json&action=peek&subject=jobs&jobtype=Build";
		Log(url + args);
		return new WWW(url + args);
	}

	public void PeekNextUpdateBuildJob(Callback callback)
	{
		WWW www = PeekNextUpdateBuildJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW PeekNextUpdateBuildJobWWW()
	{
		// This query writes the space in "Update Build" as %20 directly instead of going through
		// EscapeURL.
		string args = "?json&action=peek&subject=jobs&jobtype=Update%20Build";
		Log(url + args);
		return new WWW(url + args);
	}

	public void PeekNextPublishJob(Callback callback)
	{
		WWW www = PeekNextPublishJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW PeekNextPublishJobWWW()
	{
		string args = "?json&action=peek&subject=jobs&jobtype=Publish";
		Log(url + args);
		return new WWW(url + args);
	}

	public void LockNextPublishJob(Callback callback)
	{
		WWW www = LockNextPublishJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW LockNextPublishJobWWW()
	{
		string args = "?json&action=lock&subject=jobs&jobtype=Publish";
		Log(url + args);
		return new WWW(url + args);
	}

	public void LockNextBuildJob(Callback callback)
	{
		WWW www = LockNextBuildJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW LockNextBuildJobWWW()
	{
		string args = "?json&action=lock&subject=jobs&jobtype=Build";
		Log(url + args);
		return new WWW(url + args);
	}

	public void LockNextUpdateBuildJob(Callback callback)
	{
		WWW www = LockNextUpdateBuildJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW LockNextUpdateBuildJobWWW()
	{
		string args = "?json&action=lock&subject=jobs&jobtype=Update%20Build";
		Log(url + args);
		return new WWW(url + args);
	}

	public void ResumeLockedBuildJob(Callback callback)
	{
		WWW www = ResumeLockedBuildJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW ResumeLockedBuildJobWWW()
	{
		// Resume reuses the lock action with resume=true; the Peek, Lock and Resume calls differ
		// only in these query values.
		string args = "?json&action=lock&subject=jobs&jobtype=Build&resume=true";
		Log(url + args);
		return new WWW(url + args);
	}

	public void ResumeLockedPublishJob(Callback callback)
	{
		WWW www = ResumeLockedPublishJobWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW ResumeLockedPublishJobWWW()
	{
		string args = "?json&action=lock&subject=jobs&jobtype=Publish&resume=true";
		Log(url + args);
		return new WWW(url + args);
	}

	public void FetchAPK(string appID, APKCallback callback)
	{
		StartCoroutine(FetchAPKRoutine(appID, callback));
	}

	public float FetchAPKProgress()
	{
		// Valid only once FetchAPK has been called. StartCoroutine runs FetchAPKRoutine up to its
		// first yield, which assigns apkWWW, so progress is readable as soon as FetchAPK returns.
		// A later FetchAPK replaces the download being tracked.
		return apkWWW.progress;
	}

	private IEnumerator FetchAPKRoutine(string appID, APKCallback callback)
	{
		string args = "?json&action=get&subject=apk&appid=" + appID;
		Log(url + args);
		apkWWW = new WWW(url + args);
		while (!apkWWW.isDone)
		{
			// Polls ten times a second rather than every frame, then hands the downloaded bytes to
			// the callback.
			yield return new WaitForSeconds(0.1f);
		}
		callback(apkWWW.bytes);
	}

	public void FetchTexture(string imageID, string label, TextureCallback callback)
	{
		StartCoroutine(FetchTextureRoutine(imageID, label, callback));
	}

	private IEnumerator FetchTextureRoutine(string imageID, string label, TextureCallback callback)
	{
		// The image ID is sent as the appid parameter.
		string args = "?json&action=get&subject=image&appid=" + imageID;
		Log(url + args);
		using WWW www = new WWW(url + args);
		// Yielding the WWW resumes once it is done. The texture is read before the using block
		// disposes the request, and label is passed back so one callback can tell requests apart.
		yield return www;
		callback(www.texture, label);
	}

	private IEnumerator HandleWWWResultRoutine(WWW www, Callback callback)
	{
		while (!www.isDone)
		{
			yield return null;
		}
		Debug.Log(www.text);
		// A failed request (no answer, or an error page) gives the callback null.
		JsonData data = null;
		if (www.error == null)
		{
			data = JsonMapper.ToObject(www.text);
		}
		else
		{
			Debug.LogError(www.error);
		}
		// Disposed only after text and error have been read; the callback receives the parsed
		// data, not the request.
		www.Dispose();
		// A null callback is allowed and simply skips notification.
		if (callback != null)
		{
			callback(data);
		}
	}

	public void Unlock(string jobid, Callback callback)
	{
		WWW www = UnlockWWW(jobid);
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW UnlockWWW(string jobid)
	{
		string args = "?json&action=unlock&subject=jobs&jobid=" + jobid;
		Log(url + args);
		return new WWW(url + args);
	}

	public void Finish(string jobid, string jobtype, Callback callback)
	{
		WWW www = FinishWWW(jobid, jobtype);
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW FinishWWW(string jobid, string jobtype)
	{
		// jobtype is escaped, but jobid is appended as given.
		string args = "?json&action=finish&subject=jobs&jobtype=" + WWW.EscapeURL(jobtype) + "&jobid=" + jobid;
		Log(url + args);
		return new WWW(url + args);
	}

	public void MarkUploadLimitReached(Callback callback)
	{
		WWW www = MarkUploadLimitReachedWWW();
		StartCoroutine(HandleWWWResultRoutine(www, callback));
	}

	public WWW MarkUploadLimitReachedWWW()
	{
		string args = "?json&action=mark_upload_limit_reached";
		Log(url + args);
		return new WWW(url + args);
	}

	/// <summary>
	/// All request URLs are logged through here.
	/// </summary>
	private void Log(string msg)
	{
		Debug.Log(msg);
	}

	private void OnGUI()
	{
		// OnGUI runs on every GUI event, so the test buttons are drawn only while debug is set.
		if (debug)
		{
			TestSuiteGUI();
		}
	}

	private void TestStatusCallback(JsonData data)
	{
		Debug.Log("Test returned:");
		Debug.Log(data);
	}

	/// <summary>
	/// Send Icon posts a fixed file under the label icon with a fixed app ID; the loop adds one
	/// list button per entry in _jobtypes.
	/// </summary>
	private void TestSuiteGUI()
	{
		if (GUILayout.Button("Status"))
		{
			Status(TestStatusCallback);
		}
		if (GUILayout.Button("Send Icon"))
		{
			SendImage("172", "icon", "Assets/AppStore/icon.png", TestStatusCallback);
		}
		if (GUILayout.Button("Peek Next Build Job"))
		{
			PeekNextBuildJob(TestStatusCallback);
		}
		foreach (string jobtype in _jobtypes)
		{
			if (GUILayout.Button("Get Open Jobs of type: " + jobtype))
			{
				StartCoroutine(ListOpenBuildJobsRoutine(jobtype));
			}
		}
	}
}
