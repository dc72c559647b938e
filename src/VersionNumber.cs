using System;
using UnityEngine;

public class VersionNumber {
	static VersionNumber mInstance;
	string mVerStr = "1.0";
	
	public VersionNumber() {
		try {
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
		VersionNumber mine = this;
		string[] mayParts = mine.mVerStr.Split(new char[] { '.' });
		string[] isParts = vn.mVerStr.Split(new char[] { '.' });
		for (int i=0; i<Math.Max(mayParts.Length, isParts.Length); i++) {
			int may = i >= mayParts.Length ? 0 : int.Parse(mayParts[i]);
			int isIt = i >= isParts.Length ? 0 : int.Parse(isParts[i]);
			if (may < isIt)
				return true;
			if (may > isIt)
				return false;
		}
		return false;
	}
	
}
