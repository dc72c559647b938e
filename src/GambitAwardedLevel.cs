/*
 * Serializable record pairing a name with a level number, with no behaviour.
 */
using System;
using UnityEngine;

using Launchie;

[System.Serializable]
public class GambitAwardedLevel{
	public string name;
	public int level;
}
