/*
 * Finds and clears runs of matching jewels on the 7 by 7 tilesArr grid. fnCheckIfMatchFound scans
 * every row and then every column, building each run in the shared pair list and storing the kept
 * runs in Pairs under keys counting up from 101. When a special piece should be created, its cell
 * and kind code go into specialIndexDict under the same key. fnSortingDictionary then drops or
 * trims runs that overlap cells claimed by five-or-more shapes and merges runs that share a
 * TWO_MATCH cell. fnDestroyMatches takes one run and its key, places any special piece and empties
 * or detonates the run's cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameControll : MonoBehaviour {
	/// <summary>
	/// Coroutine that clears one run. The keyval entry in specialIndexDict holds [x, y, kind]. When
	/// it exists, the kind goes to the cell at x, y. If that cell is already special, it goes to
	/// the first non-special cell of the run, and if every cell is special it is written to the
	/// target cell's isDouble. Each cell then has obstacles around it checked. Special cells are
	/// detonated through fnCheckingForObjectsToBeDestroyed, and plain cells are emptied.
	/// </summary>
	IEnumerator fnDestroyMatches (List<ConnectorItem> match,int keyval) {
		// Yielding first means nothing below runs inside the call that started the coroutine; the
		// rest resumes on a later frame.
		yield return new WaitForSeconds (0f);
		int newSpecialType = -1;
		bool special = false;
		int [] newPos =  new int[3];
		if (specialIndexDict.ContainsKey (keyval)) {
			newPos = specialIndexDict[keyval];
			special = true;
			newSpecialType = newPos[2];
		}
		// The match sound plays only for three-cell runs; an unset or empty isSoundOn preference
		// counts as sound on.
		if (match.Count == 3) {
			if (string.IsNullOrEmpty (PlayerPrefs.GetString ("isSoundOn")) || PlayerPrefs.GetString ("isSoundOn").Equals ("true")) {
				audioSource.clip = gamePlaySound.match3SoundClip;
				audioSource.Play ();
			}
		}
		if (special) {
			bool specialPlaced = false;
			if (!tilesArr[newPos[0],newPos[1]].isSpecial) {
				tilesArr[newPos[0],newPos[1]].specialType = newSpecialType;
				specialPlaced = true;
			}
			else {
				foreach (ConnectorItem item in match) {
					if (!item.isSpecial) {
						item.specialType = newSpecialType;
						specialPlaced = true;
						break;
					}
				}
			}
			// Reached only when the target cell and every cell of the run are already special.
			if (!specialPlaced) {
				tilesArr[newPos[0],newPos[1]].isDouble = newSpecialType;
			}
		}
		foreach (ConnectorItem item in match) {
			findObstaclesAroundItem (item.point);
			if (item.isSpecial) {
				// Yielding the started coroutine waits for it to finish, so special cells detonate
				// one after another in run order before later cells are emptied.
				yield return StartCoroutine( fnCheckingForObjectsToBeDestroyed(item));
			}
			else {
				item.emptyCell ();
			}
		}
	}
	/// <summary>
	/// Picks the cell for a new special piece. It prefers a cell at point1 or point2 and otherwise
	/// picks a random cell. The list must not be empty, or list[randomIndex] throws.
	/// </summary>
	void FnSetSpecialIndex (List<ConnectorItem> list) {
		// Only spIndex[0] and spIndex[1] are written here; callers set spIndex[2] themselves, so
		// whether they do it before or after this call makes no difference.
		bool pickRandom = true;
		foreach (ConnectorItem item in list) {
			if (item.point.Equals (point1)||item.point.Equals (point2)) {
			spIndex [0] = item.point.x;
			spIndex [1] = item.point.y;
			pickRandom = false;
			break;
		}
		}
		if (pickRandom) {
			int randomIndex = Random.Range (0, list.Count);
			ConnectorItem item = list [randomIndex];
			spIndex [0] = item.point.x;
			spIndex [1] = item.point.y;
		}
	}
	/// <summary>
	/// Returns true when any run was kept in Pairs or SpecialPair already holds entries. Pairs and
	/// specialIndexDict are rebuilt on each call, and colomnTriggered, every matchNo and every tag
	/// are reset first. The scan state lives in the fields pair, spIndex, continousCount and
	/// startIndex, which carry a pending run across steps, lines and both scans.
	/// </summary>
	bool fnCheckIfMatchFound () {
		bool isMatchExist = false;
		for (int k = 0; k < colomnTriggered.Length; k++) {
			colomnTriggered[k] = false;		
		}
		// keyVal is incremented before each Add, so keys start at 101; the same key ties a run in
		// Pairs to its entry in specialIndexDict.
		int keyVal = 100;
		 bool isMatch = false;
		Pairs = new Dictionary<int, List<ConnectorItem>> ();
		specialIndexDict = new Dictionary<int, int[]> ();
		//Checking for horizontal matches

		foreach (ConnectorItem item in tilesArr) {
			// Each scan pass over a cell steps its tag up one level, from NO_MATCH to ONE_MATCH to
			// TWO_MATCH. Each ItemState name must exist as a Unity tag, because assigning an
			// undefined tag throws.
			item.matchNo = 0;
			item.tag = ItemState.NO_MATCH.ToString();
		}

		// Row scan: i is the first index and k walks the second. precedingItem is the run's first
		// cell and continousCount its length. The first cell is compared with itself, so a valid
		// start counts as one.
		for (int i = 0; i < 7; i++) {
			continousCount = 0;
			startIndex = 0;
			ConnectorItem precedingItem = tilesArr [i, startIndex];
			for (int k = 0; k < 7; k++) {
				// A start that is empty, blocked, or a SPECIALCROSS with a nonzero matchNo cannot
				// begin a run, so the start moves to the next cell and this step is skipped. At
				// the last column the start stays where it is.
				if (precedingItem.cell.IsEmpty||precedingItem.cell.hasBlock||(precedingItem.matchNo!=0 && precedingItem.specialType==(int)ConnectorItem.SpecialTilesType.SPECIALCROSS)) {
					continousCount=0;
					if (k + 1 < 7) {
						startIndex = k + 1;
						precedingItem = tilesArr [i, startIndex];
					}
					continue;
				}
				ConnectorItem item = tilesArr [i,k];
				bool isLine = false;
				// When checkIfLineExistBetweentwoCells reports true for this cell and its left
				// neighbour, the cell cannot extend the run even if the types agree.
				if(k-1>=0 && tilesArr[i,k-1]!=null){
					isLine = checkIfLineExistBetweentwoCells(item,tilesArr[i,k-1]);
				}
				if (item.cell.isJewel && item.cell.cellType.Equals (precedingItem.cell.cellType) && !isLine && item.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && item.matchNo == 0) {
					continousCount++;
				} else {
					// A cell that can never start a run resets the count and moves the start past
					// it. Any other mismatching cell begins a new run of one at k.
					if(item.matchNo!=0 || item.cell.hasBlock || item.cell.IsEmpty || item.specialType==(int)ConnectorItem.SpecialTilesType.SPECIALCROSS){
						continousCount = 0;
						if(k+1<7){
							startIndex = k+1;
						}
					}
					else{
						continousCount = 1;
						startIndex = k;
					}

					precedingItem = tilesArr[i,startIndex];
				}
				// While a run keeps growing this block runs on every step and rebuilds pair from
				// startIndex to k, so pair ends up holding the longest run. Example: same-type
				// cells at columns 1 to 4 reach counts 3 and then 4, leaving pair with four cells
				// and kind 1.
				if (continousCount >= 3) {
					pair = new List<ConnectorItem>();

					for (int c = startIndex; c <= k; c++) {
						ConnectorItem thisItem = tilesArr [i, c];
						
						thisItem.tag = ItemState.ONE_MATCH.ToString ();
						
						pair.Add (thisItem);
					}
					bool isPreviousAdded = false;
					bool isNextAdded = false;
					// Kind codes in spIndex[2] are 1 for a row run of four and 2 for a column run
					// of four. A run of five or more gets 4 when a same-type neighbour sits beside
					// its middle cell and 5 when it is straight. A run of three sets none.
					switch (continousCount) {
					case 4:
						FnSetSpecialIndex (pair);
						spIndex[2]=1;
						break;
					case 5:
						// For five cells the middle is pair[2]. The cells at first index x plus or
						// minus one are added when they would match it under the scan's own rules.
						ConnectorItem middleItem = pair [2];
						if (middleItem.point.x + 1 < 7) {
							ConnectorItem nextItem = tilesArr [middleItem.point.x + 1, middleItem.point.y];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, nextItem);
							if (nextItem.cell.isJewel && nextItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && nextItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && nextItem.matchNo == 0) {
								nextItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (nextItem);
								isNextAdded=true;
							}
						}
						if (middleItem.point.x - 1 >= 0) {
							ConnectorItem previousItem = tilesArr [middleItem.point.x - 1, middleItem.point.y];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, previousItem);
							if (previousItem.cell.isJewel && previousItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && previousItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && previousItem.matchNo == 0) {
								previousItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (previousItem);
								isPreviousAdded = true;
							}
						}
						// A side neighbour closes the shape: the count and start are reset so the
						// run stops growing. Every cell gets matchNo 5, which stops later scans
						// from reusing it and lets fnSortingDictionary find runs that overlap this
						// shape.
						if (isPreviousAdded || isNextAdded) {
							spIndex[2]=4;
							
							continousCount = 0;
							if(k+1<7){
								startIndex = k+1;
								precedingItem = tilesArr [i, startIndex];
							}
							foreach (ConnectorItem item1 in pair) {
								item1.matchNo = 5;
							}
						} else {
							spIndex[2]=5;
						}
						FnSetSpecialIndex (pair);
						break;
					case 6:
						// In a six-cell run pair[3] is the middle of the last five cells. When a
						// side neighbour joins, the first cell is untagged and dropped so that
						// five straight cells remain.
						middleItem = pair [3];
						if (middleItem.point.x + 1 < 7) {
							ConnectorItem nextItem = tilesArr [middleItem.point.x + 1, middleItem.point.y];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, nextItem);
							if (nextItem.cell.isJewel && nextItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist &&nextItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && nextItem.matchNo == 0) {
								nextItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (nextItem);
								isNextAdded=true;
							}
						}
						if (middleItem.point.x - 1 >= 0) {
							ConnectorItem previousItem = tilesArr [middleItem.point.x - 1, middleItem.point.y];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, previousItem);
							if (previousItem.cell.isJewel && previousItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist &&previousItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && previousItem.matchNo == 0) {
								previousItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (previousItem);
								isPreviousAdded = true;
							}
						}
						if (isPreviousAdded || isNextAdded) {
							pair [0].tag = ItemState.NO_MATCH.ToString ();
							pair [0].matchNo=0;
							pair.RemoveAt (0);
							spIndex[2]=4;
							
							continousCount = 0;
							if(k+1<7){
								startIndex = k+1;
								precedingItem = tilesArr [i, startIndex];
							}
							foreach (ConnectorItem item1 in pair) {
								item1.matchNo = 5;
							}
						} else {
							spIndex[2]=5;
						}
						FnSetSpecialIndex (pair);
						break;
					case 7:
						// In a seven-cell run pair[4] is the middle of the last five cells, and
						// the first two cells are untagged and dropped when a side neighbour
						// joins.
						middleItem = pair [4];
						if (middleItem.point.x + 1 < 7) {
							ConnectorItem nextItem = tilesArr [middleItem.point.x + 1, middleItem.point.y];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, nextItem);
							if (nextItem.cell.isJewel && nextItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist&&nextItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && nextItem.matchNo == 0) {
								nextItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (nextItem);
								isNextAdded=true;
							}
						}
						if (middleItem.point.x - 1 >= 0) {
							ConnectorItem previousItem = tilesArr [middleItem.point.x - 1, middleItem.point.y];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, previousItem);
							if (previousItem.cell.isJewel && previousItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && previousItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && previousItem.matchNo == 0) {
								previousItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (previousItem);
								isPreviousAdded = true;
							}
						}
						if (isPreviousAdded || isNextAdded) {
							pair [0].tag = ItemState.NO_MATCH.ToString ();
							pair [0].matchNo=0;
							pair.RemoveAt (0);
							pair [0].tag = ItemState.NO_MATCH.ToString ();
							pair [0].matchNo=0;
							pair.RemoveAt (0);
							spIndex[2]=4;
							
							continousCount = 0;
							if(k+1<7){
								startIndex = k+1;
								precedingItem = tilesArr [i, startIndex];
							}
							foreach (ConnectorItem item1 in pair) {
								item1.matchNo = 5;
							}
						} else {
							spIndex[2]=5;
						}
						// For seven cells every cell in pair is marked 5, whether or not a side
						// neighbour joined.
						foreach (ConnectorItem item1 in pair) {
							item1.matchNo = 5;
						}
						FnSetSpecialIndex (pair);
						break;
					default:
								
						break;
					}
				} else {
					// A count below three flushes the pending run. It is kept only if some cell
					// has an explodeLevel other than LEVELONE, and spIndex is stored only for runs
					// longer than three with no LEVELONE cell. spIndex is then replaced by a new
					// array so the stored one is not overwritten. A run that reaches a line's end
					// waits for the next such step, which may fall in the next line or scan.
					if (pair.Count > 2) {
						bool hasOtherLevel = false;
						bool hasLevelOne = false;
						foreach (ConnectorItem item1 in pair) {
							if (item1.explodeLevel != (int)ConnectorItem.ExplodeLevel.LEVELONE) {
								hasOtherLevel = true;
							}
							else {
								hasLevelOne = true;
							}
						}
						if (hasOtherLevel) {
							keyVal++;
							Pairs.Add (keyVal, pair);
							if (pair.Count > 3 && !hasLevelOne) {
								specialIndexDict.Add (keyVal, spIndex);
							}
						}
						spIndex = new int[3];

						pair = new List<ConnectorItem> ();
					}
				}
			}
		}
		
		//Checking for vertical matches
		
		for (int i = 0; i < 7; i++) {
			
			// Column scan: i is the second index and k walks the first. Unlike the row scan, any
			// start with a nonzero matchNo is skipped, and so is any SPECIALCROSS start.
			continousCount = 0;
			startIndex = 0;
			ConnectorItem precedingItem = tilesArr [startIndex, i];
			for (int k = 0; k < 7; k++) {
				if (precedingItem.cell.IsEmpty||precedingItem.cell.hasBlock||precedingItem.matchNo!=0 || precedingItem.specialType==(int)ConnectorItem.SpecialTilesType.SPECIALCROSS) {
					continousCount=0;
					if (k + 1 < 7) {
						startIndex = k + 1;
						precedingItem = tilesArr [startIndex, i];
					}
					continue;
				}
				ConnectorItem item = tilesArr [k,i];
				bool isLine=false;
				if(k-1>=0 && tilesArr[k-1,i]!=null){
					isLine = checkIfLineExistBetweentwoCells (item,tilesArr[k-1,i]);
				}
				if (item.cell.isJewel && item.cell.cellType.Equals (precedingItem.cell.cellType) && !isLine && item.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && item.matchNo == 0) {
					continousCount++;
				} else {
					if(item.matchNo!=0 || item.cell.hasBlock || item.cell.IsEmpty || item.specialType==(int)ConnectorItem.SpecialTilesType.SPECIALCROSS){
						continousCount = 0;
						if(k+1<7){
							startIndex = k+1;
						}
					}
					else{
						continousCount = 1;
						startIndex = k;
					}
					precedingItem = tilesArr[startIndex,i];
				}
				if (continousCount >= 3) {
					pair = new List<ConnectorItem>();

					for(int c =startIndex;c<=k;c++){
						ConnectorItem thisItem = tilesArr[c,i];
						// Because pair is rebuilt on each growing step, a cell can be promoted
						// here more than once. fnSortingDictionary merges through a TWO_MATCH cell
						// only when another run really contains it.
						if(thisItem.CompareTag(ItemState.NO_MATCH.ToString())){
							thisItem.tag = ItemState.ONE_MATCH.ToString();
						}
						else if(thisItem.CompareTag(ItemState.ONE_MATCH.ToString())){
							thisItem.tag = ItemState.TWO_MATCH.ToString ();
							
						}
						pair.Add (thisItem);
					}

					bool isPreviousAdded=false;
					bool isNextAdded=false;
					switch (continousCount) {
					case 3:
						break;
					case 4:
						FnSetSpecialIndex (pair);
						spIndex[2]=2;
						break;
					case 5:
						// This follows the same rules as the row scan, but the side neighbours are
						// at second index y plus or minus one.
						ConnectorItem middleItem = pair [2];
						if (middleItem.point.y + 1 < 7) {
							ConnectorItem nextItem = tilesArr [middleItem.point.x, middleItem.point.y + 1];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, nextItem);
							if (nextItem.cell.isJewel && nextItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && nextItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && nextItem.matchNo == 0) {
								nextItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (nextItem);
								isNextAdded =true;
							}
						}
						if (middleItem.point.y - 1 >= 0) {
							ConnectorItem previousItem = tilesArr [middleItem.point.x, middleItem.point.y - 1];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, previousItem);
							if (previousItem.cell.isJewel && previousItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && previousItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && previousItem.matchNo == 0) {
								previousItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (previousItem);
								isPreviousAdded =true;
							}
						}
						if (isPreviousAdded || isNextAdded) {
							spIndex[2]=4;

							continousCount = 0;
							if(k+1<7){
								startIndex = k+1;
								precedingItem = tilesArr [startIndex,i];
							}
							foreach (ConnectorItem item1 in pair) {
								item1.matchNo = 5;
							}
						} else {
							spIndex[2]=5;
						}
						FnSetSpecialIndex (pair);
						break;
					case 6:
						middleItem = pair [3];
						if (middleItem.point.y + 1 < 7) {
							ConnectorItem nextItem = tilesArr [middleItem.point.x, middleItem.point.y + 1];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, nextItem);
							if (nextItem.cell.isJewel && nextItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && nextItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && nextItem.matchNo == 0) {
								nextItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (nextItem);
								isNextAdded =true;
							}
						}
						if (middleItem.point.y - 1 >= 0) {
							ConnectorItem previousItem = tilesArr [middleItem.point.x, middleItem.point.y - 1];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, previousItem);
							if (previousItem.cell.isJewel && previousItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && previousItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && previousItem.matchNo == 0) {
								previousItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (previousItem);
								isPreviousAdded =true;
							}
						}
						if (isPreviousAdded || isNextAdded) {
							pair [0].tag = ItemState.NO_MATCH.ToString ();
							pair [0].matchNo=0;
							pair.RemoveAt (0);
							foreach (ConnectorItem item1 in pair) {
								item1.matchNo = 5;
							}
							spIndex[2]=4;
							
							continousCount = 0;
							if(k+1<7){
								startIndex = k+1;
								precedingItem = tilesArr [startIndex, i];
							}
						}
						else{
							spIndex[2]=5;
						}
						FnSetSpecialIndex (pair);
						break;
					case 7:
						middleItem = pair [4];
						if (middleItem.point.y + 1 < 7) {
							ConnectorItem nextItem = tilesArr [middleItem.point.x, middleItem.point.y + 1];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, nextItem);
							if (nextItem.cell.isJewel && nextItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && nextItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && nextItem.matchNo == 0) {
								nextItem.tag = ItemState.ONE_MATCH.ToString ();

								pair.Add (nextItem);
								isNextAdded =true;
							}
						}
						if (middleItem.point.y - 1 >= 0) {
							ConnectorItem previousItem = tilesArr [middleItem.point.x, middleItem.point.y - 1];
							bool isLineExist = checkIfLineExistBetweentwoCells (middleItem, previousItem);
							if (previousItem.cell.isJewel && previousItem.cell.cellType.Equals (middleItem.cell.cellType) && !isLineExist && previousItem.specialType!=(int)ConnectorItem.SpecialTilesType.SPECIALCROSS && previousItem.matchNo == 0) {
								previousItem.tag = ItemState.ONE_MATCH.ToString ();
								pair.Add (previousItem);
								isPreviousAdded =true;
							}
						}
						if (isPreviousAdded || isNextAdded) {
							pair [0].tag = ItemState.NO_MATCH.ToString ();
							pair [0].matchNo=0;
							pair.RemoveAt (0);
							pair [0].tag = ItemState.NO_MATCH.ToString ();
							pair [0].matchNo=0;
							pair.RemoveAt (0);
							spIndex[2]=4;
							
							continousCount = 0;
						}
						else{
							spIndex[2]=5;
						}
						foreach (ConnectorItem item1 in pair) {
							item1.matchNo = 5;
						}
						FnSetSpecialIndex (pair);
						break;
					default:
						break;
					}
					
				} else {
					if (pair.Count > 2) {
						bool hasOtherLevel = false;
						bool hasLevelOne = false;
						foreach (ConnectorItem item1 in pair) {
							if (item1.explodeLevel != (int)ConnectorItem.ExplodeLevel.LEVELONE) {
								hasOtherLevel = true;
							}
							else {
								hasLevelOne = true;
							}
						}
						if (hasOtherLevel) {
							keyVal++;
							Pairs.Add (keyVal, pair);
							if (pair.Count > 3 && !hasLevelOne) {
								specialIndexDict.Add (keyVal, spIndex);
							}
						}
						pair = new List<ConnectorItem> ();
						spIndex = new int[3];

					}
				}
			}
		}
		// A run still pending after the last column has no later step to flush it, so it is
		// flushed here under the same rules.
		if (pair.Count > 2) {
			bool hasOtherLevel = false;
			bool hasLevelOne = false;
			foreach (ConnectorItem item1 in pair) {
				if (item1.explodeLevel != (int)ConnectorItem.ExplodeLevel.LEVELONE) {
					hasOtherLevel = true;
				}
				else {
					hasLevelOne = true;
				}
			}
			if (hasOtherLevel) {
				keyVal++;
				Pairs.Add (keyVal, pair);
				if (pair.Count > 3 && !hasLevelOne) {
					specialIndexDict.Add (keyVal, spIndex);
				}
			}
			spIndex = new int[3];
			pair = new List<ConnectorItem> ();
		}
		fnSortingDictionary ();
		// SpecialPair is not filled here, yet any entries already in it also make the result true.
		if (Pairs.Count > 0 || SpecialPair.Count > 0) {
			isMatchExist = true;
		}
		return isMatchExist;
	}


	/// <summary>
	/// Post-processes Pairs using parallel key and run arrays. Runs are sorted largest first. Runs
	/// of three or four that overlap claimed cells are trimmed or dropped. Two runs sharing a
	/// TWO_MATCH cell are merged under the earlier run's key, with a kind 3 special at the shared
	/// cell. Runs of five or more skip the trimming and merging. Pairs is rebuilt, and
	/// specialIndexDict entries for merged keys are replaced.
	/// </summary>
	void fnSortingDictionary(){
		if (Pairs.Count > 0) {
			int[] key1 =new int[Pairs.Count];
			List<ConnectorItem>[] val = new List<ConnectorItem>[Pairs.Count];
			int i = 0;
			foreach (KeyValuePair<int, List<ConnectorItem>> it in Pairs) {
				key1[i] = it.Key;
				val[i] = it.Value;
				i++;
			}

			// Keys are swapped together with their runs so each key stays with its own list; the
			// order among equal sizes is not fixed.
			for (int j = 0; j < key1.Length; j++) {
				for (int k = j+1; k < key1.Length; k++) {
					if(val[j].Count <val[k].Count){
						List<ConnectorItem> tempValue = val[j];
						val[j] = val[k];
						val[k] = tempValue;
								
						int tempKey = key1[j];
						key1[j] = key1[k];
						key1[k] = tempKey;

					}
				}
			}
			for (int l = 0; l < key1.Length; l++) {
					if(val[l].Count >4){
						continue;
					}
				int duplicateCount = 0;
				List<ConnectorItem> run = val[l];
				foreach (ConnectorItem item in run) {
					// A nonzero matchNo means a run of five or more claimed the cell during this
					// check.
					if(item.matchNo != 0){
						duplicateCount++;
					}
				}
				// Each tag steps down one level to undo this run's mark. The cleared list is then
				// skipped by the merge and left out of Pairs.
				if(run.Count == 3 && duplicateCount != 0){
					foreach (ConnectorItem item in val[l]) {
						if(item.CompareTag(ItemState.TWO_MATCH.ToString())){
							item.tag = ItemState.ONE_MATCH.ToString();
							
						}
						else if(item.CompareTag(ItemState.ONE_MATCH.ToString())){
							item.tag = ItemState.NO_MATCH.ToString();
							
						}
					}
					val[l].Clear();
				}
				// A four-cell run with one claimed cell at either end keeps the other three as a
				// run of three. With the claimed cell in the middle, or with two or more claimed,
				// the whole run is dropped. Example: a claimed cell at index 0 is untagged and
				// removed, leaving the former indices 1 to 3.
				if(run.Count == 4){
					
					if(duplicateCount==1){
						if(val[l][0].matchNo != 0){
						if(val[l][0].CompareTag(ItemState.TWO_MATCH.ToString())){
							val[l][0].tag = ItemState.ONE_MATCH.ToString();
							
						}
						else if(val[l][0].CompareTag(ItemState.ONE_MATCH.ToString())){
							val[l][0].tag = ItemState.NO_MATCH.ToString();
							
						}
						val[l].RemoveAt(0);
					}
					else if(val[l][3].matchNo != 0){
						if(val[l][3].CompareTag(ItemState.TWO_MATCH.ToString())){
							val[l][3].tag = ItemState.ONE_MATCH.ToString();
							
						}
						else if(val[l][3].CompareTag(ItemState.ONE_MATCH.ToString())){
							val[l][3].tag = ItemState.NO_MATCH.ToString();
							
						}
						val[l].RemoveAt(3);

					}
					else{
						foreach (ConnectorItem item in val[l]) {
							if(item.CompareTag(ItemState.TWO_MATCH.ToString())){
								item.tag = ItemState.ONE_MATCH.ToString();
								
							}
							else if(item.CompareTag(ItemState.ONE_MATCH.ToString())){
								item.tag = ItemState.NO_MATCH.ToString();
								
							}
						}
						val[l].Clear();
					}
					}
					else if(duplicateCount>1){
						foreach (ConnectorItem item in val[l]) {
							if(item.CompareTag(ItemState.TWO_MATCH.ToString())){
								item.tag = ItemState.ONE_MATCH.ToString();
								
							}
							else if(item.CompareTag(ItemState.ONE_MATCH.ToString())){
								item.tag = ItemState.NO_MATCH.ToString();
								
							}
						}
						val[l].Clear();
					}
				}
			}
			Dictionary <int, List<ConnectorItem>> modifiedDictionary = new Dictionary<int, List<ConnectorItem>>();
			Dictionary<int,int[]> modifiedSpecialIndex = new Dictionary<int, int[]>();
			// Only runs of one to four cells take part. For each TWO_MATCH cell, the later runs,
			// which are no larger after the sort, are searched for the same cell.
			for (int m = 0; m < key1.Length; m++) {
				List<ConnectorItem> run = val[m];
				if(run.Count >4 || run.Count == 0){
					continue;
				}
				bool merged = false;
				foreach (ConnectorItem item in run) {
					if( item.CompareTag(ItemState.TWO_MATCH.ToString())){
						for (int m1 = m+1; m1 < key1.Length; m1++) {

							List<ConnectorItem> otherRun = val[m1];
							if(otherRun.Count >4 || otherRun.Count==0){
								continue;
							}
							if(otherRun.Contains(item)){

								// The earlier run's cells are appended to the later run without
								// duplicates. Example: a row run of three and a column run of
								// three sharing one cell give five cells, and the shared cell
								// becomes a kind 3 special.
								merged = true;
								foreach (ConnectorItem item1 in run) {
									if(!otherRun.Contains(item1)){
										otherRun.Add(item1);
									}	
								}
								
								// A copy is stored because val[m1] is cleared next, and otherRun is
								// that same list.
								List<ConnectorItem> mergedCopy = new List<ConnectorItem>();
								foreach (ConnectorItem x in otherRun) {
									mergedCopy.Add(x);
								}
									modifiedDictionary.Add(key1[m],mergedCopy);
								modifiedSpecialIndex.Add(key1[m],new int[]{item.point.x,item.point.y,3});
								// val[m] now refers to the same list that is cleared next, so both
								// entries end up empty and only modifiedDictionary holds the
								// merged cells.
								val[m] = otherRun;
								val[m1].Clear();
							}
							
							if(merged){
								break;
								
							}

						}
					}
					// Each run merges at most once; the break stops the search through its
					// remaining cells.
					if(merged){
						merged = false;
						break;
					}
				}
			}
			// Merged keys map to their copy, and other runs stay only while at least three cells
			// remain, so dropped and absorbed runs vanish with their keys.
			Pairs.Clear ();
			for (int m2 = 0; m2 < val.Length; m2++) {
				if(modifiedDictionary.ContainsKey(key1[m2])){
					Pairs.Add(key1[m2],modifiedDictionary[key1[m2]]);
				}
				else if(val[m2].Count >= 3){
					Pairs.Add(key1[m2],val[m2]);
				}

			}
			// The kind 3 entry replaces any earlier special entry for the merged key, for example
			// the kind 1 of a row run of four.
			foreach (KeyValuePair <int,int[]> it1 in modifiedSpecialIndex) {
				if(specialIndexDict.ContainsKey(it1.Key)){
					specialIndexDict.Remove(it1.Key);
				}
 				specialIndexDict.Add(it1.Key,it1.Value);
			}
		}
	}
}
