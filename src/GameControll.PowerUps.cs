/*
 * Runs the power-up effects, the minion and spinner moves, and the conversion of leftover moves
 * into special jewels, all as coroutines on the partial GameControll. The power-up handlers lock
 * touch input through CanTouchTheCell while they work. They pick target tiles, play a sound and
 * spawned animations, then clear, weaken or unlock those targets. Afterwards they run
 * moveGridsDown and then CheckForDestroy, so the board settles before touch returns and
 * OnPowerUpSelectedEvent reports the outcome. Minion and spinner moves read a snapshot of
 * blockedCells, and the grid code assumes a 7 by 7 board indexed x then y, with y growing downward
 * on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public partial class GameControll : MonoBehaviour
{
    /// <summary>
    /// Converts leftover moves into special jewels one at a time, then detonates them. count is the
    /// number of moves left, and each loop pass lowers it and shows it in movesText, even once no
    /// candidate jewels remain, so the counter always runs down to zero. Example: count 3 with two
    /// eligible jewels makes two specials, and the third pass only ticks the counter to 0.
    /// </summary>
    private IEnumerator specialCollectionGameOver(int count)
    {
        // A zero-second wait still yields, so the collection runs on a later frame rather than
        // inside the caller's call.
        yield return new WaitForSeconds(0);
        // Only plain jewels qualify. Locked tiles and tiles that are already special are left out,
        // so no tile is converted twice.
        ArrayList jewelItems = new ArrayList();
        foreach (ConnectorItem tile in tilesArr)
        {
            if (tile.cell.isJewel && !tile.isLocked && !tile.isSpecial)
            {
                jewelItems.Add(tile);
            }
        }
        ArrayList specials = new ArrayList();
        while (count > 0)
        {
            if (jewelItems.Count > 0)
            {
                yield return new WaitForSeconds(0.15f);
                int j = UnityEngine.Random.Range(0, jewelItems.Count);
                // Range with int arguments excludes the upper bound, so j is a valid index and
                // type is 1 or 2. The type picks the sprite variant and is stored as specialType.
                int type = UnityEngine.Random.Range(1, 3);

                ConnectorItem jewel = (ConnectorItem)jewelItems[j];
                // Removing the chosen jewel from the candidates means it cannot be drawn again.
                jewelItems.RemoveAt(j);
                // The resource path pairs the jewel's numeric cell type with the variant. Example:
                // type 2 on a jewel whose cellType is 3 loads "AliIcons/3_2".
                string path = "AliIcons/" + (int)jewel.cell.cellType + "_" + type;
                Sprite specialSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
                jewel.GetComponentInChildren<SpriteRenderer>().sprite = specialSprite;
                jewel.isSpecial = true;
                jewel.specialType = type;
                specials.Add(jewel);
            }
            count--;
            movesText.text = "" + count;
        }
        // Detonation walks the whole grid in array order and treats every tile that is special at
        // that moment, including any that were special before this call. For each one it runs the
        // destruction, the fall in moveGridsDown and CheckForDestroy in full before moving on.
        foreach (ConnectorItem tile in tilesArr)
        {
            if (tile.isSpecial)
            {
                yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tile));
                yield return new WaitForSeconds(0.2f);
                yield return StartCoroutine(moveGridsDown());
                yield return StartCoroutine(CheckForDestroy());
            }
        }
        // totalMoves is zeroed and touch reopened only after every special has been handled.
        totalMoves = 0;
        CanTouchTheCell = true;
    }

    /// <summary>
    /// Starts one move per minion block (type 41) without waiting for it, so all minions hop at the
    /// same time. The loop walks a copy of blockedCells, so changes that the started coroutines
    /// make to that list before their first yield cannot break the enumeration.
    /// </summary>
    IEnumerator checkForMinionAndMove()
    {
        yield return new WaitForSeconds(0f);
        ArrayList dummyblockedCells = new ArrayList(blockedCells);
        foreach (BlockManager block in dummyblockedCells)
        {
            if (block.blockType == 41)
            {
                StartCoroutine(moveMinionOnBoard(block));
            }
        }
    }
    /// <summary>
    /// Moves a minion to a random eligible tile. Its old tile is emptied with noAddScore set, the
    /// minion takes the target's point, and the target is marked as a block cell before the minion
    /// slides there over 0.2 seconds. With no target the minion stays, but the same 0.2-second wait
    /// still runs.
    /// </summary>
    IEnumerator moveMinionOnBoard(BlockManager minion)
    {
        ConnectorItem item = getConnectorItem();
        ConnectorItem pItem = FindTileAt(minion.blockPoint);
        if (item != null)
        {
            pItem.cell.cellType = CellData.TileTypes.Empty;
            pItem.noAddScore = true;
            pItem.emptyCell();
            Vector3 pos = item.transform.localPosition;
            minion.blockPoint = item.point;
            item.minonChange();
            item.cell.cellType = CellData.TileTypes.block;

            TweenParms parms = new TweenParms().Prop("localPosition", pos);
            HOTween.To(minion.transform, 0.2f, parms);
        }
        yield return new WaitForSeconds(0.2f);
    }
    /// <summary>
    /// Picks the target for moveMinionOnBoard: a random occupied tile with no block that is not
    /// moving, not locked and not a bomb.
    /// </summary>
    ConnectorItem getConnectorItem()
    {
        ConnectorItem item = null;
        // With no such target on the board there is none to find, and the minion stays.
        bool found = false;
        foreach (ConnectorItem tile in tilesArr)
            found |= !tile.cell.IsEmpty && !tile.cell.hasBlock && !tile._moving && !tile.isLocked && tile.cell.cellType != CellData.TileTypes.bomb;
        if (!found)
            return null;
        // Samples x and y in 0..6 until a tile passes. The loop only ends because the scan above
        // found a match, so both conditions must stay identical or it could spin forever.
        while (true)
        {
            int x = UnityEngine.Random.Range(0, 7);
            int y = UnityEngine.Random.Range(0, 7);
            item = FindTileAt(x, y);
            if (!item.cell.IsEmpty && !item.cell.hasBlock && !item._moving && !item.isLocked && item.cell.cellType != CellData.TileTypes.bomb)
            {
                break;
            }
        }
        return item;
    }
    /// <summary>
    /// Hammer power-up on one tapped tile. hammerActive is cleared first, so every event raised
    /// below reports the hammer as off. Without level 1 or a remaining sachinPowerUpCount, nothing
    /// happens at all and no event is raised.
    /// </summary>
    IEnumerator removeHammeredCell(ConnectorItem item)
    {
        hammerActive = false;
        if (levelNo == 1 || UserProfileData.Instance.sachinPowerUpCount > 0)
        {
            tutorialText.SetActive(false);
            // Tapping an empty cell ends the turn without using a charge and before touch is
            // locked.
            if (item.cell.IsEmpty)
            {
                if (OnPowerUpSelectedEvent != null)
                {
                    OnPowerUpSelectedEvent((int)Constants.PowerUpType.HAMMER, hammerActive);
                }
                yield break;
            }
            CanTouchTheCell = false;
            if (item.cell.hasBlock)
            {
                BlockManager block = FindBlockAt(item.point);
                // Block types 20 and 43 resist the hammer: touch is restored, the event fires and
                // no charge is spent.
                if (block.blockType == 20 || block.blockType == 43 )
                {
                    CanTouchTheCell = true;
                    if (OnPowerUpSelectedEvent != null)
                    {
                        OnPowerUpSelectedEvent((int)Constants.PowerUpType.HAMMER, hammerActive);
                    }
                    yield break;
                }
            }
            // Sound plays when the isSoundOn preference is unset or "true", so sound is on by
            // default.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.sachinPowerUpSoundClip;
                audioSource.Play();
            }

            GameObject crack = Instantiate(animElement);
            crack.transform.parent = item.transform;
            crack.transform.localPosition = new Vector3(0, 0, -2.5f);
            crack.transform.localScale = Vector3.one;
            bat.SetActive(true);
            // Places the bat in UI units of 150 per cell around the board centre (3,3), with y
            // flipped and shifted down 75. Example: point (0,0) gives (-450, 375), and point (3,3)
            // gives (0, -75).
            bat.GetComponent<RectTransform>().localPosition = new Vector2((item.point.x - 3) * 150, (3 - item.point.y) * 150 - 75);
            bat.GetComponent<Animator>().SetTrigger("Bat");
            crack.GetComponent<Animator>().SetTrigger("Crack");

            // The half-second wait lets the bat and crack animations play before the tile changes.
            yield return new WaitForSeconds(0.5f);

            // After the wait, exactly one effect applies to the tile, checked in this order: block
            // removal, bomb update, special blast, or a plain refill through CreateNewitem.
            if (item.cell.hasBlock)
            {
                BlockManager block = FindBlockAt(item.point);
                int multiplier = 0;
                // The score multiplier comes from the block sprite's name, which must parse as an
                // integer or int.Parse throws. Names 39 or 26 give 1, 38 or 25 give 2, and 37 or
                // 24 give 3. A type 41 block gives 1 whatever its sprite, and anything else gives
                // 0, so sprite 38 adds 200.
                int spriteNumber = int.Parse(block.GetComponent<SpriteRenderer>().sprite.name);
                if (spriteNumber == 39)
                {
                    multiplier = 1;

                }
                if (spriteNumber == 38)
                {
                    multiplier = 2;
                }
                if (spriteNumber == 37)
                {
                    multiplier = 3;
                }
                if (spriteNumber == 26)
                {
                    multiplier = 1;
                }
                if (spriteNumber == 25)
                {
                    multiplier = 2;
                }
                if (spriteNumber == 24)
                {
                    multiplier = 3;
                }
                if (block.blockType == 41)
                {
                    multiplier = 1;
                }
                updateGameScore(100 * multiplier);
                block.removeBlock();
            }
            else if (item.cell.cellType == CellData.TileTypes.bomb)
            {
                // A bomb hit sets nextBombType to 5 and scores 100 before updateBomb runs.
                item.nextBombType = 5;
                updateGameScore(100);
                item.updateBomb();
            }
            else if (item.isSpecial)
            {
                yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(item));
            }
            else
            {
                item.CreateNewitem();
            }
            // A gem lock is handled after the tile effect, on top of it. It is removed, its break
            // plays through animSprites at the same point, and it scores 100 more.
            if (item.isLocked && item.gemLock != null)
            {
                item.isLocked = false;
                Destroy(item.gemLock);
                if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                {
                    item.audioSource.clip = GameControll.instance.gameObject.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
                    item.audioSource.Play();
                }
                GameControll.instance.animSprites[item.point.x, item.point.y].SetActive(true);
                GameControll.instance.animSprites[item.point.x, item.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
                updateGameScore(100);
            }
            // The charge drops only when above zero, so the free level-1 use never drives the
            // count negative.
            if (UserProfileData.Instance.sachinPowerUpCount > 0)
            {
                UserProfileData.Instance.sachinPowerUpCount--;
            }
            GameObject.FindWithTag("Sachin").GetComponent<Text>().text = "" + UserProfileData.Instance.sachinPowerUpCount;

            // Each of the four neighbours inside the 7 by 7 grid may share a line blocker with
            // this tile. An untouched line (type 0) first earns 100 and is bumped to type 1. When
            // updateLineLayer then reports it spent, it is removed under both endpoint keys and
            // from LineBlockerCells, then destroyed.
            ArrayList points = getFourPoints(item.point);
            foreach (CellPoint p in points)
            {
                if (p.x >= 0 && p.x < 7 && p.y >= 0 && p.y < 7)
                {
                    GameObject line = this.FindLineAt(p, item.point);
                    if (line)
                    {
                        LineBlocker lineScript = line.GetComponent<LineBlocker>();
                        if (lineScript.type == 0)
                        {
                            GameControll.instance.updateGameScore(100);
                            lineScript.type++;
                        }
                        bool toDestroy = lineScript.updateLineLayer(line);
                        if (toDestroy)
                        {
                            lineBlockers.Remove(p);
                            lineBlockers.Remove(item.point);
                            LineBlockerCells.Remove(line);
                            Destroy(line);
                        }
                    }
                }
            }

            // After a short pause the grid falls and matches are checked again before touch
            // returns.
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(moveGridsDown());
            yield return StartCoroutine(CheckForDestroy());
            // On level 1 the tutorial moves on to the SALMAN step and shows its arrow.
            if (levelNo == 1)
            {
                currDemo = DemoModes.SALMAN;
                Camera.main.GetComponent<UIManager>().salmanArrow.SetActive(true);
                tutorialText.SetActive(true);
            }
            if (OnPowerUpSelectedEvent != null)
            {
                OnPowerUpSelectedEvent((int)Constants.PowerUpType.HAMMER, hammerActive);
            }
            CanTouchTheCell = true;
            // Every block's gridType is reset to -1 once the turn is over.
            foreach (BlockManager block in blockedCells)
            {
                block.gridType = -1;
            }
        }
    }

    /// <summary>
    /// Hits up to six tiles at once. There is no charge check or decrement here, and touch stays
    /// locked for the whole run.
    /// </summary>
    public IEnumerator FnHandleFisher()
    {
        CanTouchTheCell = false;
        ArrayList randomSix = new ArrayList();
        // The pointer position in world space is where every glass animation starts.
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        ArrayList random = new ArrayList();
        // Candidates are all non-empty tiles except those holding a block of type 20 or 43.
        foreach (ConnectorItem tile in tilesArr)
        {
            if (tile.cell.IsEmpty)
                continue;
            if (tile.cell.hasBlock)
            {
                BlockManager block = FindBlockAt(tile.point);
                if (block.blockType == 20 || block.blockType == 43)
                {
                }
                else
                {
                    random.Add(tile);
                }
            }
            else
            {
                random.Add(tile);
            }
        }
        bool special = false;
        // The first special in grid order is taken, not a random one. Removing inside the foreach
        // works only because break follows at once; an ArrayList enumerator throws if the list
        // changes and iteration continues.
        foreach (ConnectorItem item in random)
        {
            if (!special && item.isSpecial)
            {
                randomSix.Add(item);
                special = true;
                random.Remove(item);
                break;
            }
        }
        bool obst = false;
        // Likewise, the first block or bomb in grid order is taken as the single obstacle.
        foreach (ConnectorItem item in random)
        {
            if (!obst)
            {
                if (item.cell.hasBlock || item.cell.cellType == CellData.TileTypes.bomb)
                {
                    randomSix.Add(item);
                    obst = true;
                    random.Remove(item);
                    break;
                }
            }
        }

        // At most one special and one obstacle, a block or a bomb, are chosen first. The rest, up
        // to six, are filled from plain tiles. The fill never takes a cell with a block, and each
        // candidate drawn leaves the list, so a board with fewer plain tiles ends the fill.
        int chosenCount = randomSix.Count;
        while (chosenCount < 6 && random.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, random.Count);
            ConnectorItem itm = (ConnectorItem)random[randomIndex];
            random.RemoveAt(randomIndex);
            if (!randomSix.Contains(itm) && !itm.cell.hasBlock && !itm.cell.IsEmpty)
            {
                randomSix.Add(itm);
                chosenCount++;
            }
        }
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
        {
            audioSource.clip = gamePlaySound.rajnikanthPowerUpSoundClip;
            audioSource.Play();
        }
        foreach (ConnectorItem item in randomSix)
        {
            // Position is set in world space before parenting, and assigning parent keeps the
            // world position. So each glass starts at the pointer and tweens to (0,0,-2.5) inside
            // its tile over 0.5 seconds.
            GameObject glass = Instantiate(animElement);
            glass.transform.position = new Vector3(pos.x, pos.y, -2.5f);
            glass.transform.parent = item.transform;
            glass.transform.localScale = Vector3.one ;
            glass.GetComponent<Animator>().SetTrigger("SunGlass");
            TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, 0, -2.5f));
            HOTween.To(glass.transform, 0.5f, parms);
        }
        // Tile effects apply only after the glasses have arrived.
        yield return new WaitForSeconds(0.5f);
        foreach (ConnectorItem item in randomSix)
        {
            // Neighbouring line blockers are weakened, but untouched lines earn no bonus here,
            // unlike with the hammer.
            ArrayList points = getFourPoints(item.point);
            foreach (CellPoint p in points)
            {
                if (p.x >= 0 && p.x < 7 && p.y >= 0 && p.y < 7)
                {
                    GameObject line = this.FindLineAt(p, item.point);
                    if (line)
                    {
                        LineBlocker lineScript = line.GetComponent<LineBlocker>();
                        bool toDestroy = lineScript.updateLineLayer(line);
                        if (toDestroy)
                        {
                            lineBlockers.Remove(p);
                            lineBlockers.Remove(item.point);
                            LineBlockerCells.Remove(line);
                            Destroy(line);
                        }
                    }
                }
            }
            if (item.point.x >= 0 && item.point.x < 7 && item.point.y >= 0 && item.point.y < 7)
            {
                bool ok = false;
                // Enditem is the tile the grid holds at this point now, and it is passed to the
                // block's updateLayer.
                ConnectorItem Enditem = FindTileAt(item.point.x, item.point.y);
                // Per tile, only the first matching effect applies through ok: removing a gem lock
                // comes first, then a block layer, then a bomb, a special blast or a plain clear.
                if (item.isLocked && item.gemLock != null)
                {
                    item.isLocked = false;
                    Destroy(item.gemLock);
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        item.audioSource.clip = GameControll.instance.gameObject.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
                        item.audioSource.Play();
                    }
                    GameControll.instance.animSprites[item.point.x, item.point.y].SetActive(true);
                    GameControll.instance.animSprites[item.point.x, item.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
                    updateGameScore(100);
                    ok = true;
                }
                if (!ok && item.cell.hasBlock)
                {
                    BlockManager block = FindBlockAt(item.point);
                    block.removed = false;
                    block.updateLayer((int)Enditem.cell.cellType, Enditem);
                    ok = true;
                }
                if (!ok)
                {
                    if (item.cell.cellType == CellData.TileTypes.bomb)
                    {
                        item.nextBombType = 5;
                        updateGameScore(100);
                        item.updateBomb();
                    }
                    else if (item.isSpecial)
                    {
                        // The special's blast is awaited, so the remaining tiles in randomSix wait
                        // for it to finish.
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(item));
                    }
                    else
                    {
                        FnCheckTileToClear(item);
                    }
                    ok = true;
                }
            }
        }

        yield return new WaitForSeconds(0.2f);
        yield return StartCoroutine(moveGridsDown());
        yield return StartCoroutine(CheckForDestroy());
        // On level 1 the tutorial moves on to the SACHIN step and shows its arrow.
        if (levelNo == 1)
        {
            currDemo = DemoModes.SACHIN;
            Camera.main.GetComponent<UIManager>().sachinArrow.SetActive(true);
            tutorialText.SetActive(true);
        }
        if (OnPowerUpSelectedEvent != null)
        {
            // The event reports the RANDOM power-up as off.
            OnPowerUpSelectedEvent((int)Constants.PowerUpType.RANDOM, false);
        }
        CanTouchTheCell = true;
        foreach (BlockManager block in blockedCells)
        {
            block.gridType = -1;
        }
    }

    /// <summary>
    /// Bomb power-up that hits conItem and up to eight neighbours. Unlike the hammer, an empty
    /// centre is not rejected. Touch is locked before the immune-block check, which restores it
    /// when it exits.
    /// </summary>
    public IEnumerator FnHandleBomber(ConnectorItem conItem)
    {
        bombActive = false;
        if (levelNo == 1 || UserProfileData.Instance.salmanKhanPowerUpCount > 0)
        {
            CanTouchTheCell = false;
            tutorialText.SetActive(false);
            if (conItem.cell.hasBlock)
            {
                BlockManager block = FindBlockAt(conItem.point);
                if (block.blockType == 20 || block.blockType == 43)
                {
                    CanTouchTheCell = true;
                    if (OnPowerUpSelectedEvent != null)
                    {
                        OnPowerUpSelectedEvent((int)Constants.PowerUpType.BOMB, bombActive);
                    }
                    yield break;
                }
            }
            ArrayList bombEffectlist = new ArrayList();
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.salmanPowerUpSoundClip;
                audioSource.Play();
            }

            // The list holds the centre, then every in-bounds neighbour, column by column.
            // Example: a corner at (0,0) yields the centre, (0,1), (1,0) and (1,1), while an
            // interior cell yields nine entries.
            bombEffectlist.Add(conItem);
            GameObject anim = Instantiate(animElement);
            anim.transform.parent = conItem.transform;
            // The blast animation sits at the centre's world position, drawn in front at z -1.5.
            anim.transform.position = new Vector3(conItem.transform.position.x, conItem.transform.position.y, -1.5f);
            anim.transform.localScale = Vector3.one;
            anim.GetComponent<Animator>().SetTrigger("Salman");
            CellPoint point = conItem.point;
            if ((point.x - 1) >= 0)
            {
                if ((point.y - 1) >= 0)
                {
                    bombEffectlist.Add(tilesArr[point.x - 1, point.y - 1]);
                }
                bombEffectlist.Add(tilesArr[point.x - 1, point.y]);
                if ((point.y + 1) < 7)
                {
                    bombEffectlist.Add(tilesArr[point.x - 1, point.y + 1]);
                }
            }
            if ((point.y - 1) >= 0)
            {
                bombEffectlist.Add(tilesArr[point.x, point.y - 1]);
            }
            if ((point.y + 1) < 7)
            {
                bombEffectlist.Add(tilesArr[point.x, point.y + 1]);
            }
            if ((point.x + 1) < 7)
            {
                if ((point.y - 1) >= 0)
                {
                    bombEffectlist.Add(tilesArr[point.x + 1, point.y - 1]);
                }
                bombEffectlist.Add(tilesArr[point.x + 1, point.y]);
                if ((point.y + 1) < 7)
                {
                    bombEffectlist.Add(tilesArr[point.x + 1, point.y + 1]);
                }
            }
            yield return new WaitForSeconds(0.35f);
            foreach (ConnectorItem item in bombEffectlist)
            {
                // Shards spawn at the centre in world space and fly to each non-empty neighbour.
                // The centre itself gets none.
                if (!item.cell.IsEmpty && !item.Equals(conItem))
                {
                    GameObject glass = Instantiate(animElement, conItem.transform.position, Quaternion.identity) as GameObject;
                    glass.transform.parent = item.transform;
                    glass.transform.localScale = Vector3.one;
                    glass.GetComponent<Animator>().SetTrigger("SalmanV");
                    TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, 0, -2.0f));
                    HOTween.To(glass.transform, 0.5f, parms);
                }
            }
            yield return new WaitForSeconds(0.5f);
            foreach (ConnectorItem item in bombEffectlist)
            {
                // Empty cells are skipped entirely, including their line blockers.
                if (!item.cell.IsEmpty)
                {
                    ArrayList points = getFourPoints(item.point);
                    foreach (CellPoint p in points)
                    {
                        if (p.x >= 0 && p.x < 7 && p.y >= 0 && p.y < 7)
                        {
                            GameObject line = this.FindLineAt(p, item.point);
                            if (line)
                            {
                                LineBlocker lineScript = line.GetComponent<LineBlocker>();
                                bool toDestroy = lineScript.updateLineLayer(line);
                                if (toDestroy)
                                {
                                    lineBlockers.Remove(p);
                                    lineBlockers.Remove(item.point);
                                    LineBlockerCells.Remove(line);
                                    Destroy(line);
                                }
                            }
                        }
                    }
                    bool ok = false;
                    ConnectorItem Enditem = FindTileAt(item.point.x, item.point.y);
                    if (item.isLocked && item.gemLock != null)
                    {
                        item.isLocked = false;
                        Destroy(item.gemLock);
                        if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                        {
                            item.audioSource.clip = GameControll.instance.gameObject.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
                            item.audioSource.Play();
                        }
                        GameControll.instance.animSprites[item.point.x, item.point.y].SetActive(true);
                        GameControll.instance.animSprites[item.point.x, item.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
                        updateGameScore(100);
                        ok = true;
                    }
                    // For an immune block, continue skips only that tile's remaining steps. Its
                    // line blockers were already weakened above.
                    if (!ok && item.cell.hasBlock)
                    {
                        BlockManager block = FindBlockAt(item.point);
                        if (block.blockType == 20 || block.blockType == 43)
                        {
                            continue;
                        }
                        block.updateLayer((int)Enditem.cell.cellType, Enditem);
                        ok = true;
                    }
                    if (!ok)
                    {
                        if (item.cell.cellType == CellData.TileTypes.bomb)
                        {
                            item.nextBombType = 5;
                            updateGameScore(100);
                            item.updateBomb();
                        }
                        else if (item.isSpecial)
                        {
                            // Awaiting the special's blast pauses the loop over the remaining
                            // blast tiles.
                            yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(item));
                        }
                        else
                        {
                            FnCheckTileToClear(item);
                        }
                        ok = true;
                    }
                }
            }
            // As with the hammer, the charge drops only when above zero, and the "Salman" label
            // shows the new count.
            if (UserProfileData.Instance.salmanKhanPowerUpCount > 0)
            {
                UserProfileData.Instance.salmanKhanPowerUpCount--;
            }
            GameObject.FindWithTag("Salman").GetComponent<Text>().text = "" + UserProfileData.Instance.salmanKhanPowerUpCount;
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(moveGridsDown());
            yield return StartCoroutine(CheckForDestroy());
            if (OnPowerUpSelectedEvent != null)
            {
                OnPowerUpSelectedEvent((int)Constants.PowerUpType.BOMB, bombActive);
            }
            // On level 1 the bomb ends the tutorial: its arrow hides and the level-success popup
            // is raised.
            if (levelNo == 1)
            {
                Camera.main.GetComponent<UIManager>().salmanArrow.SetActive(false);
                if (OnLevelSucceedPopupEvent != null)
                {
                    OnLevelSucceedPopupEvent();
                }
            }
            foreach (BlockManager block in blockedCells)
            {
                block.gridType = -1;
            }
            // Touch returns last, after every block's gridType is reset.
            CanTouchTheCell = true;
        }
    }
    /// <summary>
    /// Tries a rotation around every spinner block (type 43), one after another without yielding,
    /// over a snapshot of blockedCells.
    /// </summary>
    IEnumerator startSpinning()
    {
        yield return new WaitForSeconds(0f);
        ArrayList dummyblockedCells = new ArrayList(blockedCells);
        foreach (BlockManager block in dummyblockedCells)
        {
            if (block.blockType == 43)
            {
                spinnerRotation(block.blockPoint);
            }
        }
    }
    /// <summary>
    /// Decides whether the spinner at point may rotate its eight neighbours, and calls spinGems if
    /// so.
    /// </summary>
    private void spinnerRotation(CellPoint point)
    {
        bool spinBlocked = false;
        ConnectorItem localItem = FindTileAt(new CellPoint(point.x, point.y));
        // A spinner on the outer ring of the 7 by 7 grid never spins, because it lacks a full
        // ring. Example: (0,3) or (6,6) is blocked, while (1,1) may spin.
        if( (point.x-1) <0 || (point.y-1) <0 || (point.x+1)>= 7 || (point.y+1) >= 7)
        {
            spinBlocked = true;
        }
        else
        {
            for (int i = point.x - 1; i <= (point.x + 1); i++)
            {
                for (int j = point.y - 1; j <= (point.y + 1); j++)
                {
                    ConnectorItem item = FindTileAt(i, j);
                    if (!item.Equals(localItem))
                    {
                        BlockManager block = FindBlockAt(new CellPoint(i, j));
                        // One neighbour with a block, an empty cell or a locked gem stops the
                        // spin. The break only leaves the inner loop, but spinBlocked stays true, so
                        // the result holds.
                        if (item.cell.hasBlock || item.cell.IsEmpty || block != null || (item.isLocked && item.gemLock != null))
                        {
                            spinBlocked = true;
                            break;
                        }
                    }
                }
            }
        }
        if (!spinBlocked)
        {
            // Any line blocker also stops the spin. The first four checks cover lines from the
            // spinner to its orthogonal neighbours, and the other eight cover the edges between
            // consecutive ring cells all the way round.
            if (FindLineAt(point, new CellPoint(point.x - 1, point.y)) != null ||
                FindLineAt(point, new CellPoint(point.x + 1, point.y)) != null ||
                FindLineAt(point, new CellPoint(point.x, point.y - 1)) != null ||
                FindLineAt(point, new CellPoint(point.x, point.y + 1)) != null ||

                FindLineAt(new CellPoint(point.x - 1, point.y - 1), new CellPoint(point.x, point.y - 1)) != null ||
                FindLineAt(new CellPoint(point.x, point.y - 1), new CellPoint(point.x + 1, point.y - 1)) != null ||
                FindLineAt(new CellPoint(point.x + 1, point.y - 1), new CellPoint(point.x + 1, point.y)) != null ||
                FindLineAt(new CellPoint(point.x + 1, point.y), new CellPoint(point.x + 1, point.y + 1)) != null ||
                FindLineAt(new CellPoint(point.x + 1, point.y + 1), new CellPoint(point.x, point.y + 1)) != null ||
                FindLineAt(new CellPoint(point.x, point.y + 1), new CellPoint(point.x - 1, point.y + 1)) != null ||
                FindLineAt(new CellPoint(point.x - 1, point.y + 1), new CellPoint(point.x - 1, point.y)) != null ||
                FindLineAt(new CellPoint(point.x - 1, point.y), new CellPoint(point.x - 1, point.y - 1)) != null)

            {
                spinBlocked = true;
            }
        }
        if (!spinBlocked)
        {
            spinGems(point);
        }
    }
    /// <summary>
    /// Rotates the eight ring tiles one step clockwise on screen, so the top-left tile moves to top
    /// and the left tile moves to top-left. The cells grid, tilesArr and each tile's point change
    /// together, so lookups keep matching positions. All eight tiles and their points are read
    /// before any slot is written, so none is overwritten early, and the centre block stays put.
    /// </summary>
    public void spinGems(CellPoint point)
    {
        int i = point.x;
        int j = point.y;
        BlockManager block = FindBlockAt(point);

        ConnectorItem topLeft = FindTileAt(i - 1, j - 1);
        ConnectorItem top = FindTileAt(i, j - 1);
        ConnectorItem topRight = FindTileAt(i + 1, j - 1);
        ConnectorItem right = FindTileAt(i + 1, j);
        ConnectorItem bottomRight = FindTileAt(i + 1, j + 1);
        ConnectorItem bottom = FindTileAt(i, j + 1);
        ConnectorItem bottomLeft = FindTileAt(i - 1, j + 1);
        ConnectorItem left = FindTileAt(i - 1, j);

        cells[i, j - 1] = topLeft.cell;
        cells[i + 1, j - 1] = top.cell;
        cells[i + 1, j] = topRight.cell;
        cells[i + 1, j + 1] = right.cell;
        cells[i, j + 1] = bottomRight.cell;
        cells[i - 1, j + 1] = bottom.cell;
        cells[i - 1, j] = bottomLeft.cell;
        cells[i - 1, j - 1] = left.cell;

        tilesArr[i, j - 1] = topLeft;
        tilesArr[i + 1, j - 1] = top;
        tilesArr[i + 1, j] = topRight;
        tilesArr[i + 1, j + 1] = right;
        tilesArr[i, j + 1] = bottomRight;
        tilesArr[i - 1, j + 1] = bottom;
        tilesArr[i - 1, j] = bottomLeft;
        tilesArr[i - 1, j - 1] = left;

        CellPoint cp1 = topLeft.point;
        CellPoint cp2 = top.point;
        CellPoint cp3 = topRight.point;
        CellPoint cp4 = right.point;
        CellPoint cp5 = bottomRight.point;
        CellPoint cp6 = bottom.point;
        CellPoint cp7 = bottomLeft.point;
        CellPoint cp8 = left.point;

        // Each tile takes the old point of the tile ahead of it in clockwise order, matching the
        // slots written above.
        topLeft.point = cp2;
        top.point = cp3;
        topRight.point = cp4;
        right.point = cp5;
        bottomRight.point = cp6;
        bottom.point = cp7;
        bottomLeft.point = cp8;
        left.point = cp1;

        // The tiles then slide to their new points over 0.2 seconds while the spinner plays its
        // Spin trigger.
        moveToCellTrasform(topLeft);
        moveToCellTrasform(top);
        moveToCellTrasform(topRight);
        moveToCellTrasform(right);
        moveToCellTrasform(bottomRight);
        moveToCellTrasform(bottom);
        moveToCellTrasform(bottomLeft);
        moveToCellTrasform(left);
        block.GetComponent<Animator>().SetTrigger("Spin");
    }
    /// <summary>
    /// Maps a tile's point to its board position. x grows right from -2.64 by cellWidth and y falls
    /// from 2.64 by cellHeight, so (0,0) is the top-left cell at (-2.64, 2.64). A tween starts only
    /// when the tile is not already there.
    /// </summary>
    void moveToCellTrasform(ConnectorItem tile)
    {
        Vector3 newPosition = new Vector3((-2.64f + (tile.point.x * cellWidth)), (2.64f - (tile.point.y * cellHeight)));
        float distanceToMove = Vector3.Distance(tile.transform.localPosition, newPosition);
        if (distanceToMove > 0)
        {
            TweenParms parms = new TweenParms().Prop("localPosition", newPosition);
            HOTween.To(tile.transform, .2f, parms);
        }
    }

}
