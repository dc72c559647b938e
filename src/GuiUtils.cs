/*
 * Declares an empty utility class with no members or behaviour.
 */
using UnityEngine;

public class GuiUtils
{
}
