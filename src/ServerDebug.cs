/*
 * Logs msg, formatted with args by string.Format, to Unity's console.
 */
using UnityEngine;

public class ServerDebug {

	public ServerDebug() {
	}

	public static void Log(string msg, params object[] args)
	{
		Debug.Log(string.Format(msg, args));
	}
}
