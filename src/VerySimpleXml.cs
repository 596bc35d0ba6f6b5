/*
 * Builds tab-indented XML start and end tags as plain strings, and pulls a tag's inner text out of
 * one line by finding its start and end tags.
 */
using System;

public class VerySimpleXml {
	
	/// <summary>
	/// Always returns at least one tab: num of 3 gives three tabs, while 0 or a negative num still
	/// gives one.
	/// </summary>
	public static string Indent(int num) {
		string s = "\t";
		
		for(int i=0; i<num-1; i++) {
			s += "\t";
		}
		
		return s;
	}
	
	public static string StartNode(string nodeName) {
		return "<" + nodeName + ">";
	}
	public static string StartNode(string nodeName, int indent) {
		return Indent(indent) + StartNode(nodeName);
	}

	public static string EndNode(string nodeName) {
		return "</" + nodeName + ">";
	}
	public static string EndNode(string nodeName, int indent) {
		return Indent(indent) + EndNode(nodeName);
	}

	public static string NodeValue(string line, string nodeName) {
		string startNodeStr	= StartNode(nodeName);		
		string endNodeStr 	= EndNode(nodeName);
		
		int valStart = line.IndexOf(startNodeStr) + startNodeStr.Length;
		
		return line.Substring(valStart, line.IndexOf(endNodeStr)-valStart);
	}
	
}
