using UnityEngine;
using System.Collections;

public class SpeechManager : MonoBehaviour {
    public static SpeechManager singleton;
	public AudioSource src;
    public AudioSource srcIntro;
	public AudioSource musicSrc;
    public TextMesh dynamicTextMesh; // Should only really use on 3D games
    public string url = "http://translate.google.com/translate_tts";

	// Always use
	void Awake () {
		if (singleton == null) singleton = this;
	}
	
	// Use this for initialization
	IEnumerator Start () {

        string dynamicName = dynamicTextMesh.text;
        dynamicName = dynamicName.Replace(" ", "%20");
        dynamicName = dynamicName.Replace(".xml", string.Empty);
        Debug.Log("Slots name: " + dynamicName);
        
        WWW w = new WWW(url + "?tl=en&q=Welcome%20To%20" + dynamicName + "%20slots");
		yield return w;

        srcIntro.clip = w.GetAudioClip(false, false, AudioType.MPEG); //fails memory leak in some versions of unity iOS when true
		srcIntro.Play();

        WWW w2 = new WWW(url + "?tl=en&q=" + dynamicName + "!");
		yield return w2;

		src.clip = w2.GetAudioClip(false, false, AudioType.MPEG);
	}
	
	public void PlayAmazingMusic () {
		StopCoroutine("PlayMusic");	// Start may still be fetching the speech
		StartCoroutine("PlayMusic");
	}
	
	IEnumerator PlayMusic () {
		musicSrc.Play();
		yield return new WaitForSeconds(3.8f);
		src.Play();
	}
}
