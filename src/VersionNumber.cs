/*
 * Holds a dotted version string, either given or read from the trimmed version text resource, and
 * compares versions part by part.
 */
using System;
using UnityEngine;

public class VersionNumber {
	static VersionNumber mInstance;
	string mVerStr = "1.0";
	
	public VersionNumber() {
		try {
			// If loading fails, the exception is logged and the default 1.0 is kept.
			mVerStr = Resources.Load<TextAsset>("version").text.Trim();
		} catch(Exception ex) {
			Debug.LogException(ex);
		}
	}
	
	public VersionNumber(string s) {
		mVerStr = s;
	}
	
	public static VersionNumber Instance {
		get {
			if (mInstance == null)
				mInstance = new VersionNumber();
			return mInstance;
		}
	}
	
	public override string ToString() { return mVerStr; }
	
	public bool IsBefore(VersionNumber vn) {
		string[] myParts = mVerStr.Split(new char[] { '.' });
		string[] otherParts = vn.mVerStr.Split(new char[] { '.' });
		for (int i=0; i<Math.Max(myParts.Length, otherParts.Length); i++) {
			// Missing parts count as 0, so 1.2 equals 1.2.0. Parts compare as integers, so 1.2
			// comes before 1.10.
			int mine = i >= myParts.Length ? 0 : int.Parse(myParts[i]);
			int other = i >= otherParts.Length ? 0 : int.Parse(otherParts[i]);
			if (mine < other)
				return true;
			if (mine > other)
				return false;
		}
		return false;
	}
	
}
