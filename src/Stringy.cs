using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/*
 * Allows us to get easy access to the game's strings
 * 
 */

public class Stringy : MonoBehaviour {
	
	public TextAsset	GameStrings;

	/// <summary>
	/// Keys are "id/type"; each list holds that pair's strings in file order. It is static, so
	/// every instance and scene shares it.
	/// </summary>
	public	static Dictionary<string, List<string>> byID = new Dictionary<string, List<string>>();
	
	/// <summary>
	/// Returns an empty string and logs a warning when the key or the index is missing.
	/// </summary>
	public static string Get(string id, string type, int pos = 0) {
		if (byID.ContainsKey(id + "/" + type)) {
			if (byID[id + "/" + type].Count > pos) {
				return byID[id + "/" + type][pos];
			} else {
				Debug.LogWarning("Stringy: no id/type pos: " + id + "/" + type + " " + pos);
			}
		} else {
			Debug.LogWarning("Stringy: no id/type: " + id + "/" + type);
		}
		return string.Empty;
	}
	/// <summary>
	/// Looks up the "global" id.
	/// </summary>
	public static string Get(string type, int pos = 0) {
		return Get("global", type, pos);
	}

	public static int Count(string id, string type) {
		if (byID.ContainsKey(id + "/" + type)) {
			return byID[id + "/" + type].Count;
		}
		return 0;
	}

	
	/// <summary>
	/// Example: Wrap("aaa bbb ccc", 5) breaks at the first space, giving "aaa" and "bbb ccc" on
	/// separate lines.
	/// </summary>
	public static string Wrap(string s, int cols) {	// wraps a string into multiple lines no longer than cols
		
		if (s == null) {
			Debug.LogWarning("tried to wrap null");
			return null;
		}
		
		string os = s;			// original string
		int pos = 0;
		int lastSpace = -1;		// index of the last space
		int num = 0;			// num chars since the last line-wrap
		
		foreach(char c in s) {
			
			if (c == ' ' || c == '\n') {		// space or manual line-wrap
				if (num >= cols) {		// number of chars since the last line wrap exceeds our limit
					if (num == cols) {	// we're lucky, we end a line exactly at the limit
						lastSpace = pos;
					}
					
					if (lastSpace > 0 && c == ' ') {	// we have a record of a space to break at
						// Inserting before the recorded space and then dropping "\n " turns that
						// space into the break. This also strips a space after any newline already
						// in the string.
						os = os.Insert(lastSpace, "\n");
						os = os.Replace("\n ", "\n");	// remove leading spaces
						
						num = (pos - lastSpace);	// restart counting the number of chars since the last wrap
						lastSpace = -1;		// that space is used up
					}
				} else {
					lastSpace = pos;		// record a space to break at
				}
			}
			if (c == '\n') {
				// Set to 0 here, then the increment below makes the newline count as 1.
				num = 0;
			}
			
			num++;		// increment our counter
			pos++;		
		}
		
		if (num >= cols && lastSpace > 0) {			// line wrap the remainder of the string
			os = os.Insert(lastSpace, "\n");
			os = os.Replace("\n ", "\n");	// remove leading spaces
			
			num = (pos - lastSpace);
		}
		
		return os;
	}

	// Use this for initialization
	private void Awake() {
		
		// Parses only once, because the dictionary is static and shared.
		if (byID.Count == 0) {							// only parse the xml if we're not already loaded (only loads once)
			
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.LoadXml(GameStrings.text);
			
			var levels 		= xmldoc.GetElementsByTagName("level");
			var sections	= xmldoc.GetElementsByTagName("section");
			var globals		= xmldoc.GetElementsByTagName("global");
			var credits		= xmldoc.GetElementsByTagName("credits");
			
			// A later list replaces an earlier one with the same id/type, so on a clash credits
			// win over globals, sections and levels.
			LoopNodeList(levels);
			LoopNodeList(sections);
			LoopNodeList(globals);
			LoopNodeList(credits);
		}
	}
	
	void LoopNodeList(XmlNodeList nodeList) {
		
		var currentLang 	= "en";
		var backupLang		= "en";
		
		
		foreach (XmlNode node in nodeList) { 						// levels, global, sections, basically top level items
			// Every top-level node must carry an "id" attribute.
			string id = node.Attributes["id"].Value;
			
			foreach (XmlNode lv in node.ChildNodes) { 			// msg_game, msg_tutorial, etc.
				string type = lv.Name;
				
				if (lv.Name == "level") { continue; }			// don't do the leaderboard strings
				
				byID[id + "/" + type] = new List<string>();
				
				bool gotGoodLang = false;
				foreach (XmlNode msgType in lv.ChildNodes) {
					
					if (msgType.Name == currentLang) {
						// Turns a literal backslash-n into a newline and unescapes "&amp;".
						string s = msgType.InnerXml.Replace("\\n","\n").Replace("&amp;", "&");
						byID[id + "/" + type].Add(s);
						gotGoodLang = true;
					}
					
					if (!gotGoodLang && msgType.Name == backupLang) {
						string s = msgType.InnerXml.Replace("\\n","\n").Replace("&amp;", "&");
						byID[id + "/" + type].Add(s);
					}
				}				
			}
		}
	}
}
