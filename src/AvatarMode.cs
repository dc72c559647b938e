/*
 * AvatarMode says whether an avatar is available, selected or locked.
 */
using UnityEngine;

[ExecuteInEditMode]
public enum AvatarMode {
	Available,
	Selected,
	Locked
}
