/*
 * Four drop modes: NONE is the default 0, followed by TOP, TOPLEFT and TOPRIGHT as 1 to 3.
 */
using UnityEngine;

public enum DROPMODE
{
	NONE,
	TOP,
	TOPLEFT,
	TOPRIGHT,
}
