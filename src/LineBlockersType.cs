/*
 * Line blocker kinds: WoodenLineBlocker2X is 0, WoodenLineBlocker1X is 1, and MetalLineBlocker is
 * set to 5.
 */
using UnityEngine;

public enum LineBlockersType
{
	WoodenLineBlocker2X,
	WoodenLineBlocker1X,
	MetalLineBlocker=5
}
