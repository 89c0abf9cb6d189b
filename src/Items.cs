/*
 * Bag through Glove take the values 1 to 5; None is set to 99, so 0 names no item.
 */
using UnityEngine;

public enum Items
{
	Bag = 1,
	Bee,
	Bell,
	ButterFly,
	Glove,
	None = 99
}
