/*
 * Resolves swaps that involve special pieces on the board held in tilesArr, indexed [column, row],
 * and then the remaining normal matches; the special-combo code assumes a 7 by 7 board.
 * fnDestroyMatchObjects drives the process: it takes the first two entries of SpecialPair and
 * awaits fnHandleSpecialCandies on them, then awaits fnDestroyMatches for each group in Pairs,
 * then detonates or clears every piece flagged explodeLater. fnHandleSpecialCandies picks one
 * effect from the two pieces' specialType, changes flags, colours and sprites, adds score and
 * plays clips and animations. It either clears tiles at once or marks them explodeLater for the
 * driver's final sweep. Both coroutines share class state such as Pairs, specialIndexDict, point1,
 * point2 and colomnTriggered, and pause with WaitForSeconds so effects play one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public partial class GameControll : MonoBehaviour
{
    #region functions

    /// <summary>
    /// Coroutine that plays the effect of swapping c1 with c2, choosing a branch by specialType in
    /// a fixed priority. A SPECIALCROSS in either piece wins, then FIVE_1, then CHOCOLATE, and any
    /// other pair falls to the last branch, which clears a row and a column. Special pieces hit by
    /// an effect go through fnCheckingForObjectsToBeDestroyed and are awaited, so each chain
    /// reaction finishes before the next cell is touched.
    /// </summary>
    IEnumerator fnHandleSpecialCandies(ConnectorItem c1, ConnectorItem c2)
    {
        // leadItem and otherItem are set only in the branches with a single piece of a kind.
        // leadItem holds that kind, and otherItem is the partner whose specialType selects the
        // switch case.
        ConnectorItem leadItem = null, otherItem = null;
        ArrayList list = new ArrayList();
        if (c1.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS && c2.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
        {
            // Both crosses lose their special status before the sweep, so the sweep clears them as
            // ordinary tiles instead of detonating them again.
            c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
            c1.isSpecial = false; c2.isSpecial = false;
            updateGameScore(1000);
            // A clip plays when the "isSoundOn" preference is missing or empty, or equals "true";
            // any other stored value mutes it. Every clip in this file is guarded by the same
            // test.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.match5v5SoundClip;
                audioSource.Play();
            }
            animSpecial.SetActive(true);
            // A localPosition of (0, 0) centres the animation on the board. Branches that target a
            // cell use (x - 3) * 150 and (3 - y) * 150 instead.
            animSpecial.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
            animSpecial.GetComponent<Animator>().SetTrigger("5*5");
            // The pause lets the animation begin before any tile disappears.
            yield return new WaitForSeconds(0.3f);
            // Walks all 49 cells from index 6 down to 0 on both axes. Special pieces are awaited
            // one at a time, while plain tiles are cleared without waiting.
            for (int row = 6; row >= 0; row--)
            {
                for (int col = 6; col >= 0; col--)
                {
                    if (tilesArr[col, row].isSpecial)
                    {
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[col, row]));
                    }
                    else
                    {
                        FnCheckTileToClear(tilesArr[col, row]);
                    }
                }
            }

        }
        else if (c1.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS || c2.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
        {
            // Both tests run, but only one can match here, because a pair of crosses already took
            // the branch above.
            if (c1.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
            {
                leadItem = c1; otherItem = c2;
            }
            if (c2.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
            {
                leadItem = c2; otherItem = c1;
            }
            updateGameScore(480);

            // type is the partner's colour. Every case below acts on pieces of this colour,
            // excluding crosses.
            int type = (int)otherItem.cell.cellType;
            list = new ArrayList();
            List<ConnectorItem> lastPair = new List<ConnectorItem>();
            // lastPair ends up as whichever match group Pairs enumerates last. It stays a fresh
            // empty list when Pairs is empty.
            if (Pairs.Count > 0)
                foreach (KeyValuePair<int, List<ConnectorItem>> li in Pairs)
                    lastPair = li.Value;

            // A foreach over a two-dimensional array visits every cell with the last index
            // changing fastest. tilesArr is therefore walked column by column, each column in row
            // order.
            foreach (ConnectorItem item in tilesArr)
            {
                if ((int)item.cell.cellType == type && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                {
                    // A piece joins list when it is tagged NO_MATCH. It also joins when it is not
                    // tagged ONE_MATCH and the last match group has three or fewer pieces. With
                    // Pairs empty, lastPair.Count is 0, so every piece of the colour that is not
                    // tagged ONE_MATCH passes.
                    if (item.CompareTag(ItemState.NO_MATCH.ToString()) || (!item.CompareTag(ItemState.ONE_MATCH.ToString()) && lastPair.Count <= 3))
                        list.Add(item);
                }
            }

            switch (otherItem.specialType)
            {
                // Cross with a plain piece: the two swapped pieces are cleared. Every piece in
                // list then plays its destroy animation and, after 0.3 seconds, is detonated if
                // special or cleared if not.
                case (int)ConnectorItem.SpecialTilesType.NONE:
                    if (c1.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                    {
                        // Only the cross needs its special reset, because the partner reached this
                        // case with specialType NONE.
                        c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c1.isSpecial = false;
                        FnCheckTileToClear(c1); FnCheckTileToClear(c2);
                    }
                    else if (c2.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                    {
                        c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c2.isSpecial = false;
                        FnCheckTileToClear(c2); FnCheckTileToClear(c1);
                    }
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match5spV6spSoundClip;
                        audioSource.Play();
                    }

                    foreach (ConnectorItem item in list)
                    {
                        item.GetComponentInChildren<Animator>().SetTrigger("Destroy");
                    }
                    yield return new WaitForSeconds(0.3f);
                    foreach (ConnectorItem item in list)
                    {
                        if (item.isSpecial)
                            yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(item));
                        else
                            FnCheckTileToClear(item);
                    }
                    list.Clear();
                    break;

                // Cross with a striped piece: nothing is cleared in this loop. Plain pieces of the
                // colour are turned striped and then left for fnDestroyMatchObjects to set off.
                case (int)ConnectorItem.SpecialTilesType.STRIPEDHORIZONTAL:
                case (int)ConnectorItem.SpecialTilesType.STRIPEDVERTICAL:
                    // When Pairs is not empty, lastPair is the same list object stored in Pairs, so
                    // this also empties that match group before fnDestroyMatches runs on it.
                    lastPair.Clear();
                    if (c1.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                    {
                        // The swapped cross is reset and cleared at once, so the board loop below,
                        // which skips crosses, does not reach it.
                        c1.isSpecial = false; c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
                        FnCheckTileToClear(c1);
                    }

                    if (c2.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                    {
                        c2.isSpecial = false; c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
                        FnCheckTileToClear(c2);
                    }
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match4v5SoundClip;
                        audioSource.Play();
                    }

                    // This comes on top of the updateGameScore(480) call made before the switch.
                    updateGameScore(180);

                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS && !item.isSpecial)
                        {
                            // The 0.1 second pause before each conversion makes pieces change one
                            // after another. Eight such pieces take at least 0.8 seconds.
                            yield return new WaitForSeconds(0.1f);
                            // Random.Range with int bounds excludes the upper bound, so
                            // newSpecialType is 1 or 2. The sprite path is built from colour and
                            // kind, for example "AliIcons/4_2" for colour 4 and kind 2.
                            int newSpecialType = UnityEngine.Random.Range(1, 3);
                            string selectedImage = "AliIcons/" + type + "_" + newSpecialType;
                            Sprite spr = Resources.Load(selectedImage, typeof(Sprite)) as Sprite;
                            item.GetComponentInChildren<SpriteRenderer>().sprite = spr;
                            item.specialType = newSpecialType; item.isSpecial = true;
                        }
                        // Every piece of the chosen colour is flagged, so fnDestroyMatchObjects
                        // later detonates or clears those pieces alone.
                        if ((int)item.cell.cellType == type && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                            item.explodeLater = true;
                    }
                    break;

                // Cross with a chocolate piece: nothing is cleared here. The pieces in list are
                // only flagged explodeLater, so the last sweep of fnDestroyMatchObjects sets them
                // off.
                case (int)ConnectorItem.SpecialTilesType.CHOCOLATE:
                    updateGameScore(480);
                    if (c1.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                    {
                        // The cross keeps its specialType and gets explodeLevel LEVELONE, while
                        // the chocolate partner loses its special status.
                        c1.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELONE; c2.isSpecial = false; c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
                    }
                    if (c2.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                    {
                        c2.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELONE; c1.isSpecial = false; c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
                    }
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match5vLSoundClip;
                        audioSource.Play();
                    }

                    // list was filled before the switch, so only pieces that passed the tag test
                    // above are flagged. Chocolates among them are raised to LEVELTWO.
                    foreach (ConnectorItem item in list)
                    {
                        if (item.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE)
                            item.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELTWO;
                        item.explodeLater = true;
                    }
                    break;

                // Cross with a FIVE_1 piece clears the whole board.
                case (int)ConnectorItem.SpecialTilesType.FIVE_1:
                    updateGameScore(980);
                    // These checks use isSpecial rather than specialType; either swapped piece
                    // that is special loses that status.
                    if (c1.isSpecial)
                    {
                        c1.isSpecial = false; c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
                    }
                    if (c2.isSpecial)
                    {
                        c2.isSpecial = false; c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
                    }

                    animSpecial.SetActive(true);
                    animSpecial.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
                    animSpecial.GetComponent<Animator>().SetTrigger("5*4");
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match5v6SoundClip;
                        audioSource.Play();
                    }

                    yield return new WaitForSeconds(0.5f);
                    {
                        // The reverse sweep matches the double-cross branch, with two extra cases.
                        // A blocked cell is looked up with FindBlockAt; blocks of type 20 or 43
                        // are left with their tile untouched, and any other block is marked
                        // destroy and its tile cleared. An empty cell gets a new item instead of
                        // being cleared.
                        for (int row = 6; row >= 0; row--)
                        {
                            for (int col = 6; col >= 0; col--)
                            {
                                if (tilesArr[col, row].isSpecial)
                                {
                                    yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[col, row]));
                                }
                                else if (tilesArr[col, row].cell.hasBlock)
                                {
                                    BlockManager b = FindBlockAt(tilesArr[col, row].point);
                                    if (b.blockType != 20 && b.blockType != 43)
                                    {
                                        b.destroy = true;
                                        FnCheckTileToClear(tilesArr[col, row]);
                                    }
                                }
                                else if (!tilesArr[col, row].cell.IsEmpty)
                                {
                                    FnCheckTileToClear(tilesArr[col, row]);
                                }
                                else
                                {
                                    tilesArr[col, row].CreateNewitem();
                                }
                            }
                        }
                    }

                    // After the sweep, every line blocker is removed. Each GameObject in
                    // LineBlockerCells is destroyed, and both that list and lineBlockers are
                    // emptied.
                    foreach (GameObject line in LineBlockerCells)
                    {
                        Destroy(line);
                    }

                    lineBlockers.Clear();
                    LineBlockerCells.Clear();
                    break;
            }
        }
        else if (c1.specialType == (int)ConnectorItem.SpecialTilesType.FIVE_1 && c2.specialType == (int)ConnectorItem.SpecialTilesType.FIVE_1)
        {
            // Two FIVE_1 pieces: besides c1 and c2, nothing is removed. Every eligible piece on
            // the board is repainted to c1's colour.
            updateGameScore(1960);
            specialIndexDict.Clear();
            int type = (int)c1.cell.cellType;
            c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
            c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
            c1.isSpecial = false;
            c2.isSpecial = false;
            FnCheckTileToClear(c1);
            FnCheckTileToClear(c2);
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.match6v6SoundClip;
                audioSource.Play();
            }

            animSpecial.SetActive(true);
            animSpecial.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
            boyBucket.SetActive(true);
            // colors is indexed with type - 1, so colour values start at 1; colour 1 tints the
            // bucket with colors[0].
            boyBucket.GetComponent<Image>().color = colors[type - 1];
            animSpecial.GetComponent<Animator>().SetTrigger("Boy");
            boyBucket.GetComponent<Animator>().SetTrigger("Bucket");
            yield return new WaitForSeconds(0.4f);

            for (int row = 6; row >= 0; row--)
            {
                for (int col = 6; col >= 0; col--)
                {
                    // A cell is skipped when it is empty, blocked, has TileTypes.Empty, or holds a
                    // cross. Every other piece takes colour type.
                    if (!tilesArr[col, row].cell.IsEmpty && !tilesArr[col, row].cell.hasBlock && tilesArr[col, row].cell.cellType != CellData.TileTypes.Empty && tilesArr[col, row].specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                    {
                        string selectedImage = string.Empty;
                        // A plain piece takes the sprite "AliIcons/" + type. A special up to
                        // FIVE_1 keeps its kind as a suffix, for example "AliIcons/2_1" for colour
                        // 2, kind 1.
                        if (!tilesArr[col, row].isSpecial)
                            selectedImage = "AliIcons/" + type;
                        else if (tilesArr[col, row].specialType <= (int)ConnectorItem.SpecialTilesType.FIVE_1)
                        {
                            selectedImage = "AliIcons/" + type + "_" + tilesArr[col, row].specialType;
                        }
                        Sprite spr = Resources.Load(selectedImage, typeof(Sprite)) as Sprite;
                        tilesArr[col, row].GetComponentInChildren<SpriteRenderer>().sprite = spr;
                        // Setting cellType, not just the sprite, is what the colour tests on
                        // tilesArr read afterwards.
                        tilesArr[col, row].cell.cellType = (CellData.TileTypes)type;
                    }
                }
            }
        }
        else if (c1.specialType == (int)ConnectorItem.SpecialTilesType.FIVE_1 || c2.specialType == (int)ConnectorItem.SpecialTilesType.FIVE_1)
        {
            // Only one piece can be FIVE_1 at this point, since two FIVE_1 pieces took the branch
            // above, and a cross partner took the cross branch.
            if (c1.specialType == (int)ConnectorItem.SpecialTilesType.FIVE_1)
            {
                leadItem = c1; otherItem = c2;
            }
            else if (c2.specialType == (int)ConnectorItem.SpecialTilesType.FIVE_1)
            {
                leadItem = c2; otherItem = c1;
            }

            int type1 = (int)leadItem.cell.cellType;
            int type2 = (int)otherItem.cell.cellType;
            // When the partner has the same colour, a different colour is drawn from 1 to 5. For
            // type1 = 3, typeList becomes {1, 2, 4, 5}, and Random.Range(0, 4) picks an index from
            // 0 to 3.
            if (type2 == type1)
            {
                List<int> typeList = new List<int> { 1, 2, 3, 4, 5 };
                typeList.Remove(type1);
                type2 = typeList[UnityEngine.Random.Range(0, typeList.Count)];
            }
            // This 980 applies to every case below; the striped and chocolate cases add more on
            // top of it.
            updateGameScore(980);
            switch (otherItem.specialType)
            {
                // FIVE_1 with a plain piece: every piece of colour type2 plays destroy, then a
                // dust effect, then is repainted to type1 with any special suffix kept. Pieces of
                // type2 are not cleared; they become type1.
                case (int)ConnectorItem.SpecialTilesType.NONE:
                    specialIndexDict.Clear();
                    c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c1.isSpecial = false;
                    c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c2.isSpecial = false;
                    FnCheckTileToClear(c1);
                    FnCheckTileToClear(c2);
                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type2 && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                        {
                            item.GetComponentInChildren<Animator>().SetTrigger("Destroy");
                        }
                    }
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match5spV6spSoundClip;
                        audioSource.Play();
                    }

                    yield return new WaitForSeconds(0.2f);
                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type2 && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                        {
                            // Each dust effect is an animElement instance parented to the piece.
                            // It sits at z -0.5 in front of the piece, at unit scale.
                            GameObject g = Instantiate(animElement);
                            g.transform.parent = item.transform;
                            g.transform.localPosition = new Vector3(0, 0, -.5f);
                            g.transform.localScale = Vector3.one;
                            g.GetComponentInChildren<Animator>().SetTrigger("Dust");
                        }
                    }

                    yield return new WaitForSeconds(0.2f);
                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type2 && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                        {
                            string selectedImage = string.Empty;
                            if (item.isSpecial)
                            {
                                selectedImage = "AliIcons/" + type1 + "_" + item.specialType;
                            }
                            else
                            {
                                selectedImage = "AliIcons/" + type1;
                            }
                            Sprite spr = Resources.Load(selectedImage, typeof(Sprite)) as Sprite;
                            item.GetComponentInChildren<SpriteRenderer>().sprite = spr;
                            item.cell.cellType = (CellData.TileTypes)type1;
                        }
                    }
                    break;

                // FIVE_1 with a striped piece: pieces of both colours end up as type1 specials.
                // Each one is then detonated in turn.
                case (int)ConnectorItem.SpecialTilesType.STRIPEDHORIZONTAL:
                case (int)ConnectorItem.SpecialTilesType.STRIPEDVERTICAL:
                    updateGameScore(180);
                    specialIndexDict.Clear();
                    list = new ArrayList();
                    c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c1.isSpecial = false;
                    c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c2.isSpecial = false;
                    FnCheckTileToClear(c1); FnCheckTileToClear(c2);
                    foreach (ConnectorItem item in tilesArr)
                    {
                        // Pieces of both colours play destroy, but only type2 pieces receive the
                        // dust effect below.
                        if ((int)item.cell.cellType == type2 || (int)item.cell.cellType == type1)
                        {
                            if (item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                            {
                                item.GetComponentInChildren<Animator>().SetTrigger("Destroy");
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match4v6SoundClip;
                        audioSource.Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type2 && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                        {
                            GameObject g = Instantiate(animElement);
                            g.transform.parent = item.transform;
                            g.transform.localPosition = new Vector3(0, 0, -.5f);
                            g.transform.localScale = Vector3.one;
                            g.GetComponentInChildren<Animator>().SetTrigger("Dust");
                        }
                    }
                    yield return new WaitForSeconds(0.45f);

                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type2 || (int)item.cell.cellType == type1)
                        {
                            if (item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                            {
                                // Every conversion waits 0.1 seconds, so 10 matching pieces add at
                                // least 1 second.
                                yield return new WaitForSeconds(0.1f);
                                string selectedImage = string.Empty;

                                // specialType decides here, not isSpecial. A piece that already
                                // has a kind keeps it; a plain piece gets 1 or 2 and is flagged
                                // special.
                                if (item.specialType != (int)ConnectorItem.SpecialTilesType.NONE)
                                    selectedImage = "AliIcons/" + type1 + "_" + item.specialType;
                                else
                                {
                                    int newSpecialType = UnityEngine.Random.Range(1, 3);
                                    selectedImage = "AliIcons/" + type1 + "_" + newSpecialType;
                                    item.cell.cellType = (CellData.TileTypes)type1;
                                    item.specialType = newSpecialType; item.isSpecial = true;
                                }
                                Sprite spr = Resources.Load(selectedImage, typeof(Sprite)) as Sprite;
                                item.GetComponentInChildren<SpriteRenderer>().sprite = spr;
                                item.cell.cellType = (CellData.TileTypes)type1;
                                list.Add(item);
                            }
                        }
                    }
                    // Detonations start only after all conversions, in the order pieces were added
                    // to list, and each is awaited.
                    foreach (ConnectorItem c in list)
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(c));
                    break;

                // FIVE_1 with a chocolate piece: the steps follow the striped case, but plain
                // pieces become chocolate and locks on matching pieces are broken.
                case (int)ConnectorItem.SpecialTilesType.CHOCOLATE:
                    updateGameScore(480);
                    c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c1.isSpecial = false;
                    c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c2.isSpecial = false;
                    FnCheckTileToClear(c1); FnCheckTileToClear(c2);
                    list = new ArrayList();

                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match6vLSoundClip;
                        audioSource.Play();
                    }

                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type2 || (int)item.cell.cellType == type1)
                        {
                            if (item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                            {
                                item.GetComponentInChildren<Animator>().SetTrigger("Destroy");
                            }
                        }
                    }
                    yield return new WaitForSeconds(0.3f);

                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type2 && item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                        {
                            GameObject g = Instantiate(animElement);
                            g.transform.parent = item.transform;
                            g.transform.localPosition = new Vector3(0, 0, -.5f);
                            g.transform.localScale = Vector3.one;
                            g.GetComponentInChildren<Animator>().SetTrigger("Dust");
                        }
                    }
                    yield return new WaitForSeconds(0.45f);
                    foreach (ConnectorItem item in tilesArr)
                    {
                        if ((int)item.cell.cellType == type1 || (int)item.cell.cellType == type2)
                        {
                            if (item.specialType != (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
                            {
                                yield return new WaitForSeconds(0.1f);
                                string selectedImage = string.Empty;

                                // A locked piece loses its lock first. The lock object is
                                // destroyed, the lock clip plays, "LockedGem" is triggered at the
                                // piece's cell in instance.animSprites, isLocked is set false and
                                // 100 points are added.
                                if (item.isLocked && item.gemLock != null)
                                {
                                    Destroy(item.gemLock);
                                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                                    {
                                        audioSource.clip = instance.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
                                        audioSource.Play();
                                    }

                                    instance.animSprites[item.point.x, item.point.y].SetActive(true);
                                    instance.animSprites[item.point.x, item.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
                                    item.isLocked = false;
                                    instance.updateGameScore(100);
                                }

                                // A special keeps its own suffix. A plain piece takes suffix 3 and
                                // becomes CHOCOLATE, the sprite this case pairs with chocolate.
                                if (item.isSpecial)
                                    selectedImage = "AliIcons/" + type1 + "_" + item.specialType;
                                else
                                {
                                    selectedImage = "AliIcons/" + type1 + "_" + 3;
                                    item.specialType = (int)ConnectorItem.SpecialTilesType.CHOCOLATE;
                                    item.isSpecial = true;
                                }
                                // Every chocolate, whether new or existing, is set to LEVELTWO
                                // before it is detonated.
                                if (item.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE)
                                    item.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELTWO;


                                Sprite spr = Resources.Load(selectedImage, typeof(Sprite)) as Sprite;
                                item.GetComponentInChildren<SpriteRenderer>().sprite = spr;
                                item.cell.cellType = (CellData.TileTypes)type1;
                                list.Add(item);
                            }
                        }
                    }
                    foreach (ConnectorItem c in list)
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(c));
                    break;
            }
        }
        else if (c1.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE && c2.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE)
        {
            // Two chocolates: both are set to LEVELONE, then the 5 by 5 area around point2 is
            // cleared.
            updateGameScore(1000);
            c1.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELONE;
            c2.explodeLevel = (int)ConnectorItem.ExplodeLevel.LEVELONE;
            animSpecial.SetActive(true);
            // Worked example: c1 at (5, 2) places the animation at ((5 - 3) * 150, (3 - 2) * 150)
            // = (300, 150), so cell (3, 3) maps to the centre and larger y maps lower.
            animSpecial.GetComponent<RectTransform>().localPosition = new Vector2((c1.point.x - 3) * 150, (3 - c1.point.y) * 150);
            animSpecial.GetComponent<Animator>().SetTrigger("3*3");
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.matchLvLSoundClip;
                audioSource.Play();
            }

            yield return new WaitForSeconds(.5f);
            foreach (ConnectorItem item in tilesArr)
            {
                // The two swapped chocolates are skipped by the area sweep.
                if (item.Equals(c1) || item.Equals(c2))
                    continue;

                // The area spans point2 ± 2 on both axes and is cut off by the board edge. For
                // point2 at (0, 6), it covers x 0 to 2 and y 4 to 6.
                if (item.point.x >= (point2.x - 2) && item.point.x <= (point2.x + 2) && item.point.y >= (point2.y - 2) && item.point.y <= (point2.y + 2))
                {
                    if (item.isSpecial)
                    {
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(item));
                    }
                    else
                    {
                        FnCheckTileToClear(item);
                    }
                }
            }
        }
        else if (c1.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE || c2.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE)
        {
            // The chocolate piece becomes leadItem and loses its special status at once. Both
            // tests run, but only one can match.
            if (c1.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE)
            {
                leadItem = c1; otherItem = c2;
                c1.isSpecial = false; c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
            }
            if (c2.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE)
            {
                leadItem = c2; otherItem = c1;
                c2.isSpecial = false; c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
            }
            updateGameScore(480);
            // Only striped partners have a case here. Any other partner leaves just the score
            // change and the chocolate reset above.
            switch (otherItem.specialType)
            {
                case (int)ConnectorItem.SpecialTilesType.STRIPEDHORIZONTAL:
                case (int)ConnectorItem.SpecialTilesType.STRIPEDVERTICAL:
                    updateGameScore(180);
                    c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c1.isSpecial = false;
                    c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE; c2.isSpecial = false;
                    // colomnTriggered is set for point2's column and for each neighbouring column
                    // that lies within 0 to 6. For point2.x = 0, columns 0 and 1 are flagged.
                    colomnTriggered[point2.x] = true;
                    if ((point2.x - 1) >= 0) { colomnTriggered[point2.x - 1] = true; }
                    if ((point2.x + 1) < 7) { colomnTriggered[point2.x + 1] = true; }
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.match4vLSoundClip;
                        audioSource.Play();
                    }

                    sp33R.SetActive(true);
                    // Both sweep animations are placed at c1's cell using the same formula as the
                    // double-chocolate branch.
                    sp33R.GetComponent<RectTransform>().localPosition = new Vector2((c1.point.x - 3) * 150, (3 - c1.point.y) * 150);
                    sp33R.GetComponent<Animator>().SetTrigger("123");
                    sp33C.SetActive(true);
                    sp33C.GetComponent<RectTransform>().localPosition = new Vector2((c1.point.x - 3) * 150, (3 - c1.point.y) * 150);
                    sp33C.GetComponent<Animator>().SetTrigger("123c");
                    yield return new WaitForSeconds(0.2f);
                    // c1 and c2 get new items before the sweep, and the loop below skips point1
                    // and point2.
                    c1.CreateNewitem(); c2.CreateNewitem();

                    foreach (ConnectorItem item in tilesArr)
                    {
                        // && binds tighter than ||, so a cell is hit when its column is within one
                        // of point2.x, or its row is within one of point2.y. Together these make
                        // three full columns and three full rows.
                        if (item.point.x >= (point2.x - 1) && item.point.x <= (point2.x + 1) || (item.point.y >= (point2.y - 1) && item.point.y <= (point2.y + 1)))
                        {
                            if (item.point.Equals(point1) || item.point.Equals(point2))
                                continue;
                            {
                                if (item.isSpecial)
                                {
                                    yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(item));
                                }
                                else
                                {
                                    FnCheckTileToClear(item);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        else
        {
            // Any pair not caught above, such as two striped pieces, clears point2's whole row and
            // column.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.match4v4SoundClip;
                audioSource.Play();
            }
            colomnTriggered[point2.x] = true;
            c1.isSpecial = false; c1.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
            c2.isSpecial = false; c2.specialType = (int)ConnectorItem.SpecialTilesType.NONE;
            updateGameScore(360);
            colRemover.SetActive(true);
            colRemover.GetComponent<RectTransform>().localPosition = new Vector2((point2.x - 3) * 150, (3 - point2.y) * 150);
            animSprites[point2.x, point2.y].SetActive(true);
            // The row effect at point2 is stretched to 1920 by 150.
            animSprites[point2.x, point2.y].GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 150);
            colRemover.GetComponent<Animator>().SetTrigger("Coloumn");
            animSprites[point2.x, point2.y].GetComponent<Animator>().SetTrigger("Row");
            yield return new WaitForSeconds(.3f);
            // One loop over i from 0 to 6 covers both lines: tilesArr[i, point2.y] walks the row
            // and tilesArr[point2.x, i] walks the column. point2 is skipped in both and gets a new
            // item after the loop. Empty cells are not cleared.
            for (int i = 0; i < 7; i++)
            {

                if (i != point2.x)
                {
                    if (tilesArr[i, point2.y].isSpecial)
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[i, point2.y]));
                    else
                    {
                        if (!tilesArr[i, point2.y].cell.IsEmpty)
                            FnCheckTileToClear(tilesArr[i, point2.y]);
                    }
                }

                if (i != point2.y)
                {
                    if (tilesArr[point2.x, i].isSpecial)
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tilesArr[point2.x, i]));
                    else
                    {
                        if (!tilesArr[point2.x, i].cell.IsEmpty)
                            FnCheckTileToClear(tilesArr[point2.x, i]);
                    }
                }
            }
            tilesArr[point2.x, point2.y].CreateNewitem();
        }

        // Every branch ends with this 0.3 second pause before control returns to
        // fnDestroyMatchObjects.
        yield return new WaitForSeconds(.3f);
    }

    /// <summary>
    /// Runs one resolution step in order: the special swap, then normal matches, then delayed
    /// explosions. The order matters, because the combo handler can empty a Pairs group and set
    /// explodeLater flags that the later stages read.
    /// </summary>
    IEnumerator fnDestroyMatchObjects()
    {
        yield return new WaitForSeconds(0.0f);

        // When SpecialPair is not empty it must hold at least two items, since indices 0 and 1 are
        // read.
        if (SpecialPair.Count > 0)
        {
            ConnectorItem c1 = (ConnectorItem)SpecialPair[0];
            ConnectorItem c2 = (ConnectorItem)SpecialPair[1];
            // Obstacles around both swapped cells are handled before the combo effect runs.
            findObstaclesAroundItem(c1.point);
            findObstaclesAroundItem(c2.point);
            yield return StartCoroutine(fnHandleSpecialCandies(c1, c2));
        }

        // SpecialPair is cleared whether or not a combo ran, so the same pair is never handled
        // twice.
        SpecialPair.Clear();
        if (Pairs.Count > 0)
        {
            // Each match group is destroyed in turn with its key, and each is awaited before the
            // next starts.
            foreach (KeyValuePair<int, List<ConnectorItem>> pa in Pairs)
            {
                yield return StartCoroutine(fnDestroyMatches(pa.Value, pa.Key));
            }

        }
        // Pairs and specialIndexDict are emptied so the next step starts without stale groups.
        Pairs.Clear();
        specialIndexDict.Clear();
        ConnectorItem[,] arr = tilesArr;
        int columnCount = arr.GetLength(0);
        int rowCount = arr.GetLength(1);
        // The sweep goes column by column over the real array bounds. The flag is reset before
        // handling, so a piece is processed at most once here even if its detonation reaches it
        // again.
        for (int k = 0; k < columnCount; k++)
        {
            for (int j = 0; j < rowCount; j++)
            {
                ConnectorItem item = arr[k, j];
                if (item.explodeLater)
                {
                    item.explodeLater = false;
                    if (item.isSpecial)
                        yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(item));
                    else
                        FnCheckTileToClear(item);
                }

            }
        }
        // A last 0.2 second pause lets the final clears show before the caller continues.
        yield return new WaitForSeconds(0.2f);
    }
    #endregion
}
