/*
 * Lists booster kinds; values start at 50, so ExtraMoves is 50 and DiffuseBomb is 55.
 */
using UnityEngine;

public enum Boosters
{
	ExtraMoves = 50,
	SpecialPunch,
	ColourBomb,
	SwapItems,
	Joker,
	DiffuseBomb
}
