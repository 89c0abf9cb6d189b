/*
 * Reward kinds numbered 1 to 4, from SoftCurrency up to Booster, leaving 0 unused.
 */
using UnityEngine;


public enum Rewards
{
	SoftCurrency = 1,
	HardCurrency,
	PvPCurrency,
	Booster

}
