/*
 * Lists collectable kinds; values start at 50, so Diamond is 50 and Jelly1X is 55.
 */
using UnityEngine;

public enum  Collectables
{
	Diamond = 50,
	CollectBox3X,
	CollectBox2X,
	CollectBox1X,
	Jelly2X,
	Jelly1X
}
