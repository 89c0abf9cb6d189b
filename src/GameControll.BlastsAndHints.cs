/*
 * Resolves special-tile blasts on the board, finds a move to hint, and reshuffles the board when
 * no move is left, all over the shared tilesArr grid indexed 0..6 on each axis.
 * fnCheckingForObjectsToBeDestroyed clears a row, a column, a 3x3 block or a colour. For each
 * special tile it hits, it yields on a nested run of itself, so a chain finishes depth first
 * before the sweep goes on; plain tiles go to FnCheckTileToClear. fnCheckForPossibleHint returns
 * the first swap it finds through the hintItems field. fnReshuffleItemsForNoPossibleMove
 * reshuffles free jewels until fnCheckIfMatchFound is false and that hint list is non-empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using System;
using UnityEngine.UI;

public partial class GameControll : MonoBehaviour
{
	/// <summary>
	/// Coroutine for one special tile: it reads p.specialType, then scores, plays sound and
	/// animation, and clears the affected tiles. In the branches that recurse, p's state changes
	/// before its sweep starts: it is reset to plain, or for a first chocolate blast moved to
	/// LEVELONE with explode false. A nested blast that reaches p again therefore does not recurse
	/// into it. Each nested run is started with StartCoroutine and yielded on, so the outer sweep
	/// waits for the whole chain.
	/// </summary>
	public IEnumerator fnCheckingForObjectsToBeDestroyed(ConnectorItem p)
	{
		// Waiting zero seconds still suspends the coroutine until a later frame, so the blast
		// never runs inside the frame that started it.
		yield return new WaitForSeconds(0.0f);
		// Unity's bool conversion is false for a null or destroyed object, so a tile removed
		// before this resumes is ignored.
		if (p)
		{
			GameObject g=null;
			switch (p.specialType)
			{
			case (int)ConnectorItem.SpecialTilesType.NONE:
				{
					break;
				}
			case (int)ConnectorItem.SpecialTilesType.STRIPEDHORIZONTAL:
				{
					p.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
					p.isSpecial = false;
					// Each horizontal blast scores 180, plus 100 more below if p carries a lock.
					updateGameScore(180);

					// The row effect is drawn on the overlay sprite at p's slot, stretched to 1920
					// by 150 before the Row trigger fires.
					animSprites[p.point.x, p.point.y].SetActive(true);
					animSprites[p.point.x, p.point.y].GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 150.0f);
					animSprites[p.point.x, p.point.y].GetComponent<Animator>().SetTrigger("Row");

					// Walks x from 0 to 6 along p's row, skipping p. Special tiles are blasted
					// through a nested run that this loop waits on; plain tiles go to
					// FnCheckTileToClear.
					for (int i = 0; i < 7; i++)
					{
						if (i != p.point.x)
						{
							if (tilesArr[i, p.point.y].isSpecial)
							{
								// A chocolate at LEVELONE with explode false, the state its own
								// first blast leaves it in, is passed over, so a sweep cannot set
								// off its second blast. The same test guards every sweep in this
								// method.
								if (tilesArr[i, p.point.y].specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE && tilesArr[i, p.point.y].explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE && !tilesArr[i, p.point.y].explode)
									continue;

								yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[i, p.point.y]));
							}
							else
							{
								FnCheckTileToClear(tilesArr[i, p.point.y]);
							}
						}
					}

					// A locked tile loses its lock instead of playing the normal match sound: 100
					// more points, the lock object is destroyed and the LockedGem animation runs
					// on the same overlay sprite.
					if (p.isLocked && p.gemLock != null)
					{
						updateGameScore(100);

						Destroy(p.gemLock);
						// Sound plays when the isSoundOn preference is missing or empty, or equals
						// "true", so sound is on by default.
						if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
						{
							p.audioSource.clip = instance.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
							p.audioSource.Play();
						}
						instance.animSprites[p.point.x, p.point.y].SetActive(true);
						instance.animSprites[p.point.x, p.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
						p.isLocked = false;
					}
					else 
					{
						if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
						{
							p.audioSource.clip = instance.GetComponent<GamePlaySounds>().match4v4SoundClip;
							p.audioSource.Play();
						}
					}

					// p is rebuilt only after its row has been swept and its lock handled.
					p.CreateNewitem();
					break;
				}
			case (int)ConnectorItem.SpecialTilesType.STRIPEDVERTICAL:
				{
					updateGameScore(180);

					p.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
					p.isSpecial = false;
					animSprites[p.point.x, p.point.y].SetActive(true);
					animSprites[p.point.x, p.point.y].GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 150.0f);
					// Same overlay as the row blast, but the Coloumn trigger picks the vertical
					// effect.
					animSprites[p.point.x, p.point.y].GetComponent<Animator>().SetTrigger("Coloumn");

					// colomnTriggered marks a column as swept. Only the first vertical blast in a
					// column plays its sound and sweeps y 0..6. A later one in the same column,
					// such as a second striped tile reached by that sweep, adds 120 instead, for
					// 300 together with the 180 above. Nothing in this method clears the flag.
					if (!colomnTriggered[p.point.x])
					{
						colomnTriggered[p.point.x] = true;
						if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
						{
							p.audioSource.clip = instance.GetComponent<GamePlaySounds>().match4v4SoundClip;
							p.audioSource.Play();
						}

						for (int i = 0; i < 7; i++)
						{
							if (i != p.point.y)
							{
								if (tilesArr[p.point.x, i].isSpecial)
								{
									if (tilesArr[p.point.x, i].specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE && tilesArr[p.point.x, i].explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE && !tilesArr[p.point.x, i].explode)
										continue;

									yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[p.point.x, i]));
								}
								else
								{
									FnCheckTileToClear(tilesArr[p.point.x, i]);
								}
							}
						}
						
					}
					else
					{
						updateGameScore(120);
					}

					if (p.isLocked && p.gemLock != null)
					{
						updateGameScore(100);

						Destroy(p.gemLock);
						if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
						{
							p.audioSource.clip = instance.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
							p.audioSource.Play();
						}
						instance.animSprites[p.point.x, p.point.y].SetActive(true);
						instance.animSprites[p.point.x, p.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
						p.isLocked = false;
					}
					p.CreateNewitem();
					break;
				}
			case (int)ConnectorItem.SpecialTilesType.CHOCOLATE:
				{
					// Chocolate fires its first blast from LEVELZERO or LEVELTWO, and its second
					// from LEVELONE only once explode is true. LEVELONE with explode false matches
					// neither branch, so the run ends after the initial yield.
					if (p.explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELTWO || p.explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELZERO)
					{
						if (!p.cell.IsEmpty)
						{
							animSprites[p.point.x, p.point.y].SetActive(true);
							animSprites[p.point.x, p.point.y].GetComponent<RectTransform>().sizeDelta = new Vector2(1058f, 1058f);
							// The tint comes from colors indexed by the tile's colour value minus
							// one, so colour 3 uses colors[2]. The effect is skipped when the cell
							// is empty.
							animSprites[p.point.x, p.point.y].GetComponent<Image>().color = colors[(int)p.cell.cellType - 1];
							animSprites[p.point.x, p.point.y].GetComponent<Animator>().SetTrigger("Chocolate");
						}

						if (p.isLocked && p.gemLock != null)
						{
							updateGameScore(100);

							Destroy(p.gemLock);
							if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
							{
								p.audioSource.clip = instance.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
								p.audioSource.Play();
							}
							instance.animSprites[p.point.x, p.point.y].SetActive(true);
							instance.animSprites[p.point.x, p.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
							p.isLocked = false;
						}
						else
						{
							if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
							{
								p.audioSource.clip = instance.GetComponent<GamePlaySounds>().matchLvLSoundClip;
								p.audioSource.Play();
							}
						}

						// The first blast scores 500 and, unlike the other branches, does not
						// rebuild p, so the tile stays on the board at LEVELONE with explode
						// false.
						updateGameScore(500);

						p.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELONE;
						p.explode = false;

						// Visits the 3x3 block around p, clipped to 0..6 and skipping p itself.
						// For p at (0,6), i runs 0..1 and j runs 5..6, leaving 3 neighbours.
						for (int i = p.point.x - 1; i <= p.point.x + 1; i++)
						{
							if (i < 0 || i >= 7)
								continue;

							for (int j = p.point.y - 1; j <= p.point.y + 1; j++)
							{
								if (j < 0 || j >= 7 || (i == p.point.x && j == p.point.y))
									continue;

								if (tilesArr[i, j].isSpecial)
								{
									if (tilesArr[i, j].specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE && tilesArr[i, j].explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE && !tilesArr[i, j].explode)
										continue;

									yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[i, j]));
								}
								else 
								{
									// An empty neighbour is refilled with CreateNewitem instead of
									// going through FnCheckTileToClear.
									if (tilesArr[i, j].cell.IsEmpty)
										tilesArr[i, j].CreateNewitem();
									else
										FnCheckTileToClear(tilesArr[i, j]);
								}
							}
						}
					}
					else if (p.explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE && p.explode)
					{
						// Second blast: p becomes a plain tile at LEVELZERO before the same 3x3
						// sweep, scores 480, and is rebuilt after the sweep.
						if (!p.cell.IsEmpty)
						{
							animSprites[p.point.x, p.point.y].SetActive(true);
							animSprites[p.point.x, p.point.y].GetComponent<RectTransform>().sizeDelta = new Vector2(1058f, 1058f);
							animSprites[p.point.x, p.point.y].GetComponent<Image>().color = colors[(int)p.cell.cellType - 1];
							animSprites[p.point.x, p.point.y].GetComponent<Animator>().SetTrigger("Chocolate");
						}

						p.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
						p.isSpecial = false;
						p.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELZERO;
						p.explode = false;

						updateGameScore(480);

						if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
						{
							p.audioSource.clip = instance.GetComponent<GamePlaySounds>().matchLvLSoundClip;
							p.audioSource.Play();
						}

						for (int i = p.point.x - 1; i <= p.point.x + 1; i++)
						{
							if (i < 0 || i >= 7)
								continue;

							for (int j = p.point.y - 1; j <= p.point.y + 1; j++)
							{
								if (j < 0 || j >= 7 || (i == p.point.x && j == p.point.y))
									continue;

								if (tilesArr[i, j].isSpecial)
								{
									if (tilesArr[i, j].specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE && tilesArr[i, j].explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE && !tilesArr[i, j].explode)
										continue;

									yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[i, j]));

								}
								else 
								{
									if (tilesArr[i, j].cell.IsEmpty)
										tilesArr[i, j].CreateNewitem();
									else
										FnCheckTileToClear(tilesArr[i, j]);
								}
							}
						}

						p.CreateNewitem();
					}
					break;
				}
			case (int)ConnectorItem.SpecialTilesType.FIVE_1:
				{
					var ownType = (int)p.cell.cellType;

					// Random.Range on ints excludes the upper bound, so targetType is in 1..5. If it
					// hits the tile's own colour, it moves to the colour below, or above when the
					// tile is colour 1. For example, ownType 3 gives 2 and ownType 1 gives 2.
					var targetType = UnityEngine.Random.Range(1, 6);
					if (targetType == ownType)
					{
						if (ownType - 1 >= 1)
							targetType = ownType - 1;
						else
							targetType = ownType + 1;
					}

					// A colour blast scores 980 however many tiles it repaints.
					updateGameScore(980);

					if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
					{
						p.audioSource.clip = instance.GetComponent<GamePlaySounds>().match5spV6spSoundClip;
						p.audioSource.Play();
					}

					// Repainted tiles are gathered first, so the Dust effects are attached only
					// after every matching tile has changed colour. These tiles are only animated
					// here; none is passed to FnCheckTileToClear or blasted as a special.
					System.Collections.ArrayList repaintedTiles = new System.Collections.ArrayList();

					foreach (ConnectorItem tile in tilesArr)
					{
						// Every tile of colour targetType, except cross tiles, is repainted with this
						// tile's colour (ownType) and a matching sprite before its Destroy animation.
						// Specials keep their special suffix in the sprite path.
						if (((int)tile.cell.cellType == targetType) && (tile.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS))
						{
							string selectedImage = string.Empty;
							// The sprite path is AliIcons/ followed by the new colour, plus an
							// underscore and the special value for specials; colour 2 on a tile of
							// special value s loads AliIcons/2_s.
							if (tile.specialType != (int)ConnectorItem.SpecialTilesType.NONE)
								selectedImage = "AliIcons/" + ownType + "_" + tile.specialType;
							else
								selectedImage = "AliIcons/" + ownType;

							Sprite spr = Resources.Load(selectedImage, typeof(Sprite)) as Sprite;
							tile.GetComponentInChildren<SpriteRenderer>().sprite = spr;
							// The colour changes after the sprite load. Because ownType differs
							// from targetType, a repainted tile no longer matches the test, so no
							// tile is repainted twice in this loop.
							tile.cell.cellType = (CellData.TileTypes)ownType;

							tile.GetComponentInChildren<Animator>().SetTrigger("Destroy");
							repaintedTiles.Add(tile);
						}
					}

					// p is reset after the scan; its colour is ownType, never targetType, so the
					// scan does not touch it.
					p.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
					p.isSpecial = false;

					foreach (ConnectorItem tile in repaintedTiles)
					{
						// Each Dust effect is a new animElement instance parented to the tile,
						// placed at its local centre with z -0.5 and unit scale.
						g = Instantiate(animElement);
						g.transform.parent = tile.transform;
						g.transform.localPosition = new Vector3(0, 0, -0.5f);
						g.transform.localScale = Vector3.one;
						g.GetComponent<Animator>().SetTrigger("Dust");
					}

					p.CreateNewitem();
					break;
				}
			case (int)ConnectorItem.SpecialTilesType.SPECIALCROSS:
				{
					// The 480 is added before the state test, so a cross at LEVELTWO, or at
					// LEVELONE with explode false, still scores but does nothing else.
					updateGameScore(480);

					if (p.explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELZERO || (p.explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE && p.explode))
					{
						p.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
						p.isSpecial = false;
						p.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELZERO;
						p.explode = false;

						// The cross picks any colour in 1..5 and does not exclude its own. Cross
						// tiles and this tile, reset just above, are skipped by the colour test,
						// so it is not cleared twice.
						var targetType = UnityEngine.Random.Range(1, 6);
						if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
						{
							p.audioSource.clip = instance.GetComponent<GamePlaySounds>().match5spV6spSoundClip;
							p.audioSource.Play();
						}

						// The first pass fires the Destroy animation on every matching tile at
						// once, so they all start together before any clearing.
						foreach (ConnectorItem tile in tilesArr)
						{
							if (((int)tile.cell.cellType == targetType) && (tile.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS) && tile != p)
							{
								tile.GetComponentInChildren<Animator>().SetTrigger("Destroy");
							}
						}

						// The second pass clears them by x then y. It re-reads each tile's colour
						// when it gets there, so a tile whose colour changed during an earlier
						// nested blast is judged by its current colour.
						for (int i = 0; i < 7; i++)
						{
							for (int j = 0; j < 7; j++)
							{
								ConnectorItem tile = tilesArr[i, j];
								if (((int)tile.cell.cellType == targetType) && (tile.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS) && tile != p)
								{
									if (tile.isSpecial)
									{
										yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tile));
									}
									else
									{
										FnCheckTileToClear(tile);
									}
								}
							}
						}

						// p is rebuilt once every matching tile has been handled.
						p.CreateNewitem();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Looks for a move and stores the result in the hintItems field as well as returning it.
	/// Checks run in priority order and the first hit returns: a LEVELONE tile; then an empty list
	/// while spinner, minionMove or bombUpdate is set; then special-tile swaps; then swaps that
	/// would make a line of three. An empty list means no move was found. Every pattern also needs
	/// checkIfLineExistBetweentwoCells to be false between each pair of neighbouring tiles it uses.
	/// </summary>
	System.Collections.ArrayList fnCheckForPossibleHint()
	{
		hintItems = new System.Collections.ArrayList();

		foreach (ConnectorItem p in tilesArr)
		{
			// Any tile at LEVELONE wins outright, and the list then holds that one tile rather
			// than a pair.
			if (p.explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE)
			{
				hintItems.Add(p);
				return hintItems;
			}
		}

		if (spinner || minionMove || bombUpdate)
			return hintItems;

		foreach (ConnectorItem p in tilesArr)
		{
			if (p.isSpecial)
			{
				// A special tile is paired with its neighbour at y+1, y-1, x+1 and x-1, in that
				// order. Any special neighbour counts, and a special whose type value is FIVE_1 or
				// higher also counts with an unlocked jewel.
				int x = p.point.x;
				int y = p.point.y;

				if (y + 1 < 7)
				{
					ConnectorItem p1 = tilesArr[x, y + 1];
					if (!checkIfLineExistBetweentwoCells(p, p1))
					{
						// The >= test compares the enum's numeric values, so it admits FIVE_1 and
						// every special type with a higher value.
						if (p1.isSpecial || (p.specialType >= (int)ConnectorItem.SpecialTilesType.FIVE_1 && p1.cell.isJewel && !p1.isLocked))
						{
							hintItems.Add(p);
							hintItems.Add(tilesArr[x, y + 1]);
							return hintItems;
						}
					}
				}

				if (y - 1 >= 0)
				{
					ConnectorItem p1 = tilesArr[x, y - 1];
					if (!checkIfLineExistBetweentwoCells(p, p1))
					{
						if (p1.isSpecial || (p.specialType >= (int)ConnectorItem.SpecialTilesType.FIVE_1 && p1.cell.isJewel && !p1.isLocked))
						{
							hintItems.Add(p);
							hintItems.Add(p1);
							return hintItems;
						}
					}
				}

				if (x + 1 < 7)
				{
					ConnectorItem p1 = tilesArr[x + 1, y];
					if (!checkIfLineExistBetweentwoCells(p, p1))
					{
						if (p1.isSpecial || (p.specialType >= (int)ConnectorItem.SpecialTilesType.FIVE_1 && p1.cell.isJewel && !p1.isLocked))
						{
							hintItems.Add(p);
							hintItems.Add(p1);
							return hintItems;
						}
					}
				}

				if (x - 1 >= 0)
				{
					ConnectorItem p1 = tilesArr[x - 1, y];
					if (!checkIfLineExistBetweentwoCells(p, p1))
					{
						if (p1.isSpecial || (p.specialType >= (int)ConnectorItem.SpecialTilesType.FIVE_1 && p1.cell.isJewel && !p1.isLocked))
						{
							hintItems.Add(p);
							hintItems.Add(p1);
							return hintItems;
						}
					}
				}
			}
		}

		// Pattern scan over every slot, x then y. Each pattern returns two tiles to swap: the slot
		// that completes the line, which must be an unlocked jewel, and the matching tile that
		// moves into it, which must pass IsFreeToMatch.
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 7; y++)
			{
				ConnectorItem p = tilesArr[x, y];

				// Vertical patterns start only from a jewel that is not a cross.
				if (p.cell.isJewel && p.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
				{
					if (y + 1 < 7)
					{
						ConnectorItem q1 = tilesArr[x, y + 1];
						// p and q1 at (x,y) and (x,y+1) share a colour. Each check below looks for
						// a third tile of that colour one swap away from the end slot y+2 or y-1.
						if ((p.cell.cellType == q1.cell.cellType) && (p.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS) && !checkIfLineExistBetweentwoCells(p, q1))
						{
							if (y + 3 < 7)
							{
								// Example: with p, q1 and (x,y+3) all red, swapping r1 at (x,y+2)
								// with s1 gives red at y..y+2.
								ConnectorItem r1 = tilesArr[x, y + 2];
								ConnectorItem s1 = tilesArr[x, y + 3];
								if (s1.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(q1, r1)
									&& !checkIfLineExistBetweentwoCells(r1, s1) && !r1.isLocked && r1.cell.isJewel && s1.IsFreeToMatch)
								{
									hintItems.Add(r1);
									hintItems.Add(s1);
									return hintItems;
								}
							}

							if (y + 2 < 7 && x + 1 < 7)
							{
								ConnectorItem r1 = tilesArr[x, y + 2];
								ConnectorItem r2 = tilesArr[x + 1, y + 2];
								if (r2.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(q1, r1) && !checkIfLineExistBetweentwoCells(r1, r2)
									&& !r1.isLocked && r1.cell.isJewel && r2.IsFreeToMatch)
								{
									hintItems.Add(r1);
									hintItems.Add(r2);
									return hintItems;
								}
							}

							if (y + 2 < 7 && x - 1 >= 0)
							{
								ConnectorItem r1 = tilesArr[x, y + 2];
								ConnectorItem l1 = tilesArr[x - 1, y + 2];
								if (l1.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(q1, r1) && !checkIfLineExistBetweentwoCells(r1, l1)
									&& !r1.isLocked && r1.cell.isJewel && l1.IsFreeToMatch)
								{
									hintItems.Add(r1);
									hintItems.Add(l1);
									return hintItems;
								}
							}

							// Below the pair, l1 at (x,y-1) is the slot. It can be filled from
							// (x+1,y-1), (x-1,y-1) or (x,y-2).
							if (x + 1 < 7 && y - 1 >= 0)
							{
								ConnectorItem l1 = tilesArr[x, y - 1];
								ConnectorItem lr1 = tilesArr[x + 1, y - 1];
								if (lr1.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(p, l1) && !checkIfLineExistBetweentwoCells(l1, lr1)
									&& !l1.isLocked && l1.cell.isJewel && lr1.IsFreeToMatch)
								{
									hintItems.Add(l1);
									hintItems.Add(lr1);
									return hintItems;
								}
							}

							if (x - 1 >= 0 && y - 1 >= 0)
							{
								ConnectorItem l1 = tilesArr[x, y - 1];
								ConnectorItem ll1 = tilesArr[x - 1, y - 1];
								if (ll1.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(p, l1) && !checkIfLineExistBetweentwoCells(l1, ll1)
									&& !l1.isLocked && l1.cell.isJewel && ll1.IsFreeToMatch)
								{
									hintItems.Add(l1);
									hintItems.Add(ll1);
									return hintItems;
								}
							}

							if (y - 2 >= 0)
							{
								ConnectorItem l1 = tilesArr[x, y - 1];
								ConnectorItem ll1 = tilesArr[x, y - 2];
								if (ll1.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(p, l1) && !checkIfLineExistBetweentwoCells(l1, ll1)
									&& !l1.isLocked && l1.cell.isJewel && ll1.IsFreeToMatch)
								{
									hintItems.Add(l1);
									hintItems.Add(ll1);
									return hintItems;
								}
							}
						}
					}

					// Gap pattern: p and q2 at (x,y+2) match, with q3 between them. If (x,y+3)
					// also matches, swapping p with q3 lines up y+1..y+3; otherwise a match at
					// (x+1,y+1) or (x-1,y+1) moves into q3's slot.
					if (y + 2 < 7 && p.IsFreeToMatch)
					{
						ConnectorItem q2 = tilesArr[x, y + 2];
						if ((p.cell.cellType == q2.cell.cellType) && (q2.IsFreeToMatch))
						{
							ConnectorItem q3 = tilesArr[x, y + 1];
							if (!checkIfLineExistBetweentwoCells(p, q3) && !checkIfLineExistBetweentwoCells(q3, q2) && q3.cell.isJewel && !q3.isLocked)
							{
								if (y + 3 < 7)
								{
									ConnectorItem q4 = tilesArr[x, y + 3];
									if ((q4.cell.cellType == p.cell.cellType) && (q4.IsFreeToMatch) && !checkIfLineExistBetweentwoCells(q2, q4))
									{
										hintItems.Add(p);
										hintItems.Add(q3);
										return hintItems;
									}
								}

								if (x + 1 < 7)
								{
									ConnectorItem q4 = tilesArr[x + 1, y + 1];
									if ((q4.cell.cellType == p.cell.cellType) && (q4.IsFreeToMatch) && !checkIfLineExistBetweentwoCells(q3, q4))
									{
										hintItems.Add(q4);
										hintItems.Add(q3);
										return hintItems;
									}
								}

								if (x - 1 >= 0)
								{
									ConnectorItem q4 = tilesArr[x - 1, y + 1];
									if ((q4.cell.cellType == p.cell.cellType) && (q4.IsFreeToMatch) && !checkIfLineExistBetweentwoCells(q3, q4))
									{
										hintItems.Add(q4);
										hintItems.Add(q3);
										return hintItems;
									}
								}
							}
						}
					}
				}

				// Horizontal pair: p and r1 at (x+1,y) match. A third tile is sought for slot
				// (x+2,y) from (x+3,y), (x+2,y+1) or (x+2,y-1), or for slot (x-1,y) from
				// (x-1,y+1), (x-1,y-1) or (x-2,y). This block and the next are gated by
				// IsFreeToMatch rather than the jewel and cross test above.
				if (x + 1 < 7 && p.IsFreeToMatch)
				{
					ConnectorItem r1 = tilesArr[x + 1, y];
					if ((p.cell.cellType == r1.cell.cellType) && !checkIfLineExistBetweentwoCells(p, r1) && r1.IsFreeToMatch)
					{
						if (x + 3 < 7)
						{
							ConnectorItem r2 = tilesArr[x + 2, y];
							ConnectorItem r3 = tilesArr[x + 3, y];
							if (r3.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(r1, r2) && !checkIfLineExistBetweentwoCells(r2, r3)
								&& !r2.isLocked && r2.cell.isJewel && r3.IsFreeToMatch)
							{
								hintItems.Add(r2);
								hintItems.Add(r3);
								return hintItems;
							}
						}

						if (y + 1 < 7 && x + 2 < 7)
						{
							ConnectorItem r2 = tilesArr[x + 2, y];
							ConnectorItem r3 = tilesArr[x + 2, y + 1];
							if (r3.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(r1, r2) && !checkIfLineExistBetweentwoCells(r2, r3)
								&& !r2.isLocked && r2.cell.isJewel && r3.IsFreeToMatch)
							{
								hintItems.Add(r2);
								hintItems.Add(r3);
								return hintItems;
							}
						}

						if (x + 2 < 7 && y - 1 >= 0)
						{
							ConnectorItem r2 = tilesArr[x + 2, y];
							ConnectorItem r3 = tilesArr[x + 2, y - 1];
							if (r3.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(r1, r2) && !checkIfLineExistBetweentwoCells(r2, r3)
								&& !r2.isLocked && r2.cell.isJewel && r3.IsFreeToMatch)
							{
								hintItems.Add(r2);
								hintItems.Add(r3);
								return hintItems;
							}
						}

						if (y + 1 < 7 && x - 1 >= 0)
						{
							ConnectorItem r2 = tilesArr[x - 1, y];
							ConnectorItem r3 = tilesArr[x - 1, y + 1];
							if (r3.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(p, r2) && !checkIfLineExistBetweentwoCells(r2, r3)
								&& !r2.isLocked && r2.cell.isJewel && r3.IsFreeToMatch)
							{
								hintItems.Add(r2);
								hintItems.Add(r3);
								return hintItems;
							}
						}

						if (y - 1 >= 0 && x - 1 >= 0)
						{
							ConnectorItem r2 = tilesArr[x - 1, y];
							ConnectorItem r3 = tilesArr[x - 1, y - 1];
							if (r3.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(p, r2) && !checkIfLineExistBetweentwoCells(r2, r3)
								&& !r2.isLocked && r2.cell.isJewel && r3.IsFreeToMatch)
							{
								hintItems.Add(r2);
								hintItems.Add(r3);
								return hintItems;
							}
						}

						if (x - 2 >= 0)
						{
							ConnectorItem r2 = tilesArr[x - 1, y];
							ConnectorItem r3 = tilesArr[x - 2, y];
							if (r3.cell.cellType == p.cell.cellType && !checkIfLineExistBetweentwoCells(p, r2) && !checkIfLineExistBetweentwoCells(r2, r3)
								&& !r2.isLocked && r2.cell.isJewel && r3.IsFreeToMatch)
							{
								hintItems.Add(r2);
								hintItems.Add(r3);
								return hintItems;
							}
						}
					}
				}

				// Horizontal gap pattern: p and (x+2,y) match around r2. If (x+3,y) matches too,
				// swapping p with r2 lines up x+1..x+3; otherwise a match at (x+1,y+1) or
				// (x+1,y-1) moves into r2's slot.
				if (x + 2 < 7 && p.IsFreeToMatch)
				{
					ConnectorItem r1 = tilesArr[x + 2, y];
					if ((p.cell.cellType == r1.cell.cellType) && r1.IsFreeToMatch)
					{
						ConnectorItem r2 = tilesArr[x + 1, y];
						if (!checkIfLineExistBetweentwoCells(p, r2) && !checkIfLineExistBetweentwoCells(r2, r1) && r2.cell.isJewel && !r2.isLocked)
						{
							if (x + 3 < 7)
							{
								ConnectorItem r3 = tilesArr[x + 3, y];
								if ((r3.cell.cellType == p.cell.cellType) && (r3.IsFreeToMatch) && !checkIfLineExistBetweentwoCells(r1, r3))
								{
									hintItems.Add(p);
									hintItems.Add(r2);
									return hintItems;
								}
							}

							if (y + 1 < 7)
							{
								ConnectorItem r3 = tilesArr[x + 1, y + 1];
								if ((r3.cell.cellType == p.cell.cellType) && (r3.IsFreeToMatch) && !checkIfLineExistBetweentwoCells(r2, r3))
								{
									hintItems.Add(r3);
									hintItems.Add(r2);
									return hintItems;
								}
							}

							if (y - 1 >= 0)
							{
								ConnectorItem r3 = tilesArr[x + 1, y - 1];
								if ((r3.cell.cellType == p.cell.cellType) && (r3.IsFreeToMatch) && !checkIfLineExistBetweentwoCells(r2, r3))
								{
									hintItems.Add(r3);
									hintItems.Add(r2);
									return hintItems;
								}
							}
						}
					}
				}
			}
		}

		// Reached with an empty list when no pattern matched.
		return hintItems;
	}

	/// <summary>
	/// Coroutine that moves free jewels into new slots until the board has a move and no ready-made
	/// match, then slides every tile to its grid position. It writes to cells, tilesArr, each
	/// tile's point and hintItems, and increments shuffcount once per pass.
	/// </summary>
	IEnumerator fnReshuffleItemsForNoPossibleMove()
	{
		if (String.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
		{
			audioSource.clip = gamePlaySound.randomShuffleClip; 
			audioSource.Play();
		}

		// hintItems is cleared up front; it is refilled at the end of every pass.
		hintItems = new System.Collections.ArrayList();

		// Free jewels, meaning unlocked ones with isJewel set, tween to their parent's local
		// origin over 0.2 s. The wait below lets that finish before any data moves.
		foreach (ConnectorItem item in tilesArr)
		{
			if (item.cell.isJewel && !item.isLocked)
			{
				TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, 0, 0));
				HOTween.To(item.transform, 0.2f, parms);
			}
		}

		yield return new WaitForSeconds(0.2f);

		// Each pass rebuilds the free lists, because the previous pass moved tiles between slots.
		do
		{
			shuffcount++;
			var freeItems = new List<ConnectorItem>();
			var freePoints = new List<CellPoint>();
			foreach (ConnectorItem item in tilesArr)
			{
				if (item.cell.isJewel && !item.isLocked)
				{
					freeItems.Add(item);
					freePoints.Add(item.point);
				}
			}
			foreach (ConnectorItem item in freeItems)
			{
				// An item already moved as an earlier item's partner now sits on a point removed
				// from freePoints, so it is skipped. Example: an item at (1,2) draws (4,5); the
				// partner then holds point (1,2), which has been removed, so it does not swap
				// again.
				if (freePoints.Contains(item.point))
				{
					int rand = UnityEngine.Random.Range(0, freePoints.Count);
					var partner = FindTileAt(freePoints[rand]);
					var itemPoint = item.point;
					var partnerPoint = partner.point;
					// cells, tilesArr and both points are swapped together, keeping tilesArr[x,
					// y].point equal to (x, y); the hint scan and the final tween read positions
					// through that.
					var cell = cells[itemPoint.x, itemPoint.y];
					cells[itemPoint.x, itemPoint.y] = cells[partnerPoint.x, partnerPoint.y];
					cells[partnerPoint.x, partnerPoint.y] = cell;
					var tile = tilesArr[itemPoint.x, itemPoint.y];
					tilesArr[itemPoint.x, itemPoint.y] = tilesArr[partnerPoint.x, partnerPoint.y];
					tilesArr[partnerPoint.x, partnerPoint.y] = tile;
					item.point = partnerPoint;
					partner.point = itemPoint;
					// Both the partner's slot and this item's old slot (now partner.point) are
					// removed, so each position takes part in at most one swap per pass. If a tile
					// draws its own slot, nothing moves.
					freePoints.RemoveAt(rand);
					freePoints.Remove(partner.point);
				}
			}
			yield return new WaitForSeconds(0.2f);

			// Passes repeat while fnCheckIfMatchFound reports a match or the hint list is empty. A
			// LEVELONE tile anywhere makes that list non-empty, which ends the loop.
			hintItems = fnCheckForPossibleHint();

		} while ((fnCheckIfMatchFound() || (hintItems.Count == 0)));

		foreach (ConnectorItem tile in tilesArr)
		{
			// Every tile, locked or not, slides to x = -2.64 + x * cellWidth and y = 2.64 - y *
			// cellHeight, so index y grows downward; tile (0,0) goes to (-2.64, 2.64).
			TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(-2.64f + (tile.point.x) * cellWidth, 2.64f + (tile.point.y) * -cellHeight, 0));
			HOTween.To(tile.transform, 0.2f, parms);
		}

		// The final wait lets the 0.2 s tweens end before a caller waiting on this coroutine
		// resumes.
		yield return new WaitForSeconds(0.2f);
	}
}
