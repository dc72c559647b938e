/*
 * Wrappers that expose one PlayerPrefs key as a typed property. Each setter writes and saves at
 * once. The string, bool and int wrappers read PlayerPrefs on every get, while the secure bool
 * decrypts its stored string once and caches the result.
 */
using UnityEngine;

public class PrefBackedVar {
	string mPrefName;
	string mDef;
	public PrefBackedVar(string pref) {
		mPrefName = pref;
	}

	public PrefBackedVar(string pref, string def) {
		mPrefName = pref;
		mDef = def;
	}
				
	public string Value {
		get {
			// Falls back to mDef, which is null when the one-argument constructor was used.
			return PlayerPrefs.GetString(mPrefName, mDef);
		}
		set {
			PlayerPrefs.SetString(mPrefName, value);
			PlayerPrefs.Save();
		}
	}
}


public class BoolPrefBackedVar {
	public bool mValue;
	public string mPrefName;
	bool mDefaultValue;
	
	public BoolPrefBackedVar(string pref, bool def) {
		mPrefName = pref;
		mDefaultValue = def;
	}

	public bool Value {
		get {
			// Stored as 1 or 0; any positive stored int reads as true.
			return (PlayerPrefs.GetInt(mPrefName, mDefaultValue ? 1 : 0) > 0);
		}
		set {
			// mValue mirrors the last value set; the getter does not read it.
			mValue = value;
			PlayerPrefs.SetInt(mPrefName, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}

public class IntPrefBackedVar {
	public int mValue;
	public string mPrefName;
	int mDefaultValue;
	
	public IntPrefBackedVar(string pref, int def) {
		mPrefName = pref;
		mDefaultValue = def;
	}
	
	public int Value {
		get {
			return PlayerPrefs.GetInt(mPrefName, mDefaultValue);
		}
		set {
			mValue = value;
			PlayerPrefs.SetInt(mPrefName, value);
			PlayerPrefs.Save();
		}
	}
}

public class SecureBoolPrefBackedVar {
	public bool mValue;
	public string mPrefName;
	bool mInitialized;
	bool mDefaultValue;

	/// <summary>
	/// Both strings include the key name, so an encrypted value copied from another key does not
	/// decrypt to a match.
	/// </summary>
	string truestr {
		get {
			return "true" + mPrefName;
		}
	}
	string falsestr {
		get {
			return mPrefName + "false";
		}
	}

	public SecureBoolPrefBackedVar(string pref, bool def) {
		mPrefName = pref;
		mDefaultValue = def;
	}

	
	public bool Value {
		get {
			if (!mInitialized) {
				string raw = PlayerPrefs.GetString(mPrefName, null);
				// GetString with a null default returns null only when the key is absent.
				if (raw == null) { // pref was not set
					mValue = mDefaultValue;
				}
				else { // pref is set, make sure it hasn't been tampered with
					try {
						string protectedValue = SecurityUtils.Decrypt(raw);
						if (protectedValue == truestr) {
							mValue = true;
						}
						else if (protectedValue == falsestr) {
							mValue = false;
						}
						else { // data is corrupted, reset to default
							mValue = mDefaultValue;
						}
					} catch {
						// A failed decryption is handled like a mismatch and yields the default.
						mValue = mDefaultValue;
					}
				}
			}

			// Set after the first read so later reads return the cached value without touching
			// PlayerPrefs.
			mInitialized = true;
			return mValue;
		}
		set {
			// Updates the cache as well as storage, so a read after a set returns the new value.
			mValue = value;
			PlayerPrefs.SetString(mPrefName, SecurityUtils.Encrypt(value ? truestr : falsestr));
			PlayerPrefs.Save();
		}
	}
}
