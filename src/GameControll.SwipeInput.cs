/*
 * Turns the release of a press on the board into a swap attempt between the pressed cell and its
 * neighbour in the swipe direction, and animates that swap. OnGUI acts only on MouseUp. When
 * touched and canTouchTheCell are both set, it gets a direction from touchPos1 and touchPos2,
 * picks point2 next to point1 and, if the target cell passes its checks, starts FnHandleMatch; if
 * not, it resets both points to (10,10). On level 1 only the tutorial's demo swipe is accepted.
 * Otherwise a release cancels an active hammer or bomb. Swapping exchanges two cells in the cell
 * and tile grids and tweens their positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public partial class GameControll : MonoBehaviour
{
    /// <summary>
    /// Unity can call OnGUI several times per frame, once for each GUI event, so only the MouseUp
    /// event acts here. Every other event type passes through without effect.
    /// </summary>
    void OnGUI()
    {

        // A swipe is handled only while a press is in progress and touching is allowed. Any other
        // release goes to the power-up cancel branch below.
        if (touched && canTouchTheCell)
        {
            switch (Event.current.type)
            {
                case EventType.MouseUp:
                    // The tap element goes back under the game board and is parked at a fixed
                    // position as soon as the finger lifts, whether or not the swipe leads to a
                    // swap.
                    tapElement.transform.parent = gameBoard.transform;
                    tapElement.transform.position = new Vector3(20, 20, 20);
                    // Subtracting Screen.height makes y an offset from the top edge. For example,
                    // mouse y 300 on a 1920-pixel-high screen gives -1620. touchPos1 must be in
                    // the same space, or the computed direction is wrong.
                    touchPos2 = new Vector3(Input.mousePosition.x, Input.mousePosition.y - Screen.height, Input.mousePosition.z);
                    // Only "TOP", "BOTTOM", "LEFT" and "RIGHT" pick a neighbour. Any other result
                    // falls to the default case.
                    string dir = Swipe.CalculateDirection(touchPos1, touchPos2);


                    ConnectorItem p1, p2;
                    p1 = FindTileAt(point1);
                    // p2 stays null unless a branch below picks a target, and only those branches
                    // read it.
                    p2 = null;
                    switch (dir)
                    {
                        case "TOP":
                            // On level 1 the swipe counts only if it matches the current demo. A
                            // vertical demo needs TOP from demoPoints[1] to demoPoints[0]. Any
                            // other swipe is ignored, the points keep their values and touched is
                            // still cleared.
                            if (levelNo == 1)
                            {
                                if (currDemo == DemoModes.VERT && point1.Equals(demoPoints[1]))
                                {
                                    // Touching is turned off before the match coroutine starts, so
                                    // a second swipe cannot begin during the swap. The failure
                                    // path below turns it back on.
                                    CanTouchTheCell = false;
                                    point2 = demoPoints[0];
                                    p2 = FindTileAt(point2);

                                    swipeHand.SetActive(false);
                                    // The tutorial hand is hidden and moved to a fixed offset for
                                    // vertical demos. Horizontal demos use a different offset.
                                    swipeHand.GetComponent<RectTransform>().localPosition = new Vector2(20, 50);
                                    tutorialText.SetActive(false);
                                    // The swap goes ahead only if the target holds a jewel,
                                    // checkIfLineExistBetweentwoCells returns false for the pair,
                                    // and the target is not locked.
                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        // (10,10) is a point off the board, used to clear both
                                        // selections after a rejected swap. Touching is turned
                                        // back on so the player can try again.
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }
                            else
                            {
                                // TOP moves to y - 1, so point1.y must be 1 to 6. For example,
                                // (3,4) targets (3,3). Outside this range the swipe is ignored
                                // without resetting the points.
                                if (point1.y > 0 && point1.y < 7)
                                {
                                    CanTouchTheCell = false;
                                    point2 = new CellPoint(point1.x, point1.y - 1);
                                    p2 = FindTileAt(point2);

                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }

                            break;
                        case "BOTTOM":
                            if (levelNo == 1)
                            {
                                if (currDemo == DemoModes.VERT && point1.Equals(demoPoints[0]))
                                {
                                    CanTouchTheCell = false;
                                    point2 = demoPoints[1];
                                    p2 = FindTileAt(point2);
                                    
                                    swipeHand.SetActive(false);
                                    swipeHand.GetComponent<RectTransform>().localPosition = new Vector2(20, 50);
                                    tutorialText.SetActive(false);
                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }
                            else
                            {
                                // BOTTOM moves to y + 1, so point1.y must be 0 to 5. For example,
                                // (3,5) targets (3,6), and row 6 is the last row reachable.
                                if (point1.y >= 0 && point1.y < 6)
                                {
                                    CanTouchTheCell = false;
                                    point2 = new CellPoint(point1.x, point1.y + 1);
                                    p2 = FindTileAt(point2);

                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }
                            break;
                        case "LEFT":
                            if (levelNo == 1)
                            {
                                // The horizontal demo mirrors the vertical one. LEFT must start on
                                // demoPoints[1] and land on demoPoints[0].
                                if (currDemo == DemoModes.HORIZ && point1.Equals(demoPoints[1]))
                                {
                                    CanTouchTheCell = false;
                                    point2 = demoPoints[0];
                                    p2 = FindTileAt(point2);

                                    swipeHand.SetActive(false);
                                    swipeHand.GetComponent<RectTransform>().localPosition = new Vector2(-130, -100);
                                    tutorialText.SetActive(false);
                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }
                            else
                            {
                                // LEFT moves to x - 1, so point1.x must be 1 to 6. For example,
                                // (1,2) targets (0,2).
                                if (point1.x > 0 && point1.x < 7)
                                {
                                    CanTouchTheCell = false;
                                    point2 = new CellPoint(point1.x - 1, point1.y);
                                    p2 = FindTileAt(point2);

                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }
                            break;
                        case "RIGHT":
                            if (levelNo == 1)
                            {
                                // RIGHT in the horizontal demo must start on demoPoints[0] and
                                // land on demoPoints[1].
                                if (currDemo == DemoModes.HORIZ && point1.Equals(demoPoints[0]))
                                {
                                    CanTouchTheCell = false;
                                    point2 = demoPoints[1];
                                    p2 = FindTileAt(point2);

                                    swipeHand.SetActive(false);
                                    swipeHand.GetComponent<RectTransform>().localPosition = new Vector2(-130, -100);
                                    tutorialText.SetActive(false);
                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }
                            else
                            {
                                // RIGHT moves to x + 1, so point1.x must be 0 to 5. For example,
                                // (5,2) targets (6,2).
                                if (point1.x >= 0 && point1.x < 6)
                                {
                                    CanTouchTheCell = false;
                                    point2 = new CellPoint(point1.x + 1, point1.y);
                                    p2 = FindTileAt(point2);

                                    if (p2.cell.isJewel && !(checkIfLineExistBetweentwoCells(p1, p2)) && !p2.isLocked)
                                    {
                                        StartCoroutine(FnHandleMatch());
                                    }
                                    else
                                    {
                                        point1 = new CellPoint(10, 10);
                                        point2 = new CellPoint(10, 10);
                                        CanTouchTheCell = true;
                                    }
                                }
                            }
                            break;
                        // An unrecognised direction clears both points but leaves the touch
                        // permission unchanged.
                        default:
                            point1 = new CellPoint(10, 10);
                            point2 = new CellPoint(10, 10);
                            break;
                    }

                    // Clearing touched on every handled release means each swipe needs a new press
                    // before this branch runs again.
                    touched = false;
                    break;
            }
        }
        else
        {
            switch (Event.current.type)
            {
                case EventType.MouseUp:
                    // A release outside a swipe cancels an armed hammer. Listeners get the hammer
                    // type with false, so they can deselect it.
                    if (hammerActive)
                    {
                        hammerActive = false;
                        if (OnPowerUpSelectedEvent != null)
                            OnPowerUpSelectedEvent((int)Constants.PowerUpType.HAMMER, false);
                    }
                    // The bomb is cancelled the same way, independently of the hammer.
                    if (bombActive)
                    {
                        bombActive = false;
                        if (OnPowerUpSelectedEvent != null)
                            OnPowerUpSelectedEvent((int)Constants.PowerUpType.BOMB, false);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Swaps the tiles at point1 and point2 in both grids and animates them to each other's
    /// positions over 0.2 seconds. The two points are copied into locals first, so changes to the
    /// fields during the wait do not affect this swap.
    /// </summary>
    IEnumerator Swapping()
    {
        CellPoint p1 = point1;
        CellPoint p2 = point2;
        // Both items are looked up before the grids change, so c1 is the item that started at p1
        // and c2 the one that started at p2.
        ConnectorItem c1 = FindTileAt(p1);
        ConnectorItem c2 = FindTileAt(p2);
        // cells and tilesArr are swapped together so that both grids keep the same item at each
        // coordinate.
        Cell cell = cells[p1.x, p1.y];
        cells[p1.x, p1.y] = cells[p2.x, p2.y];
        cells[p2.x, p2.y] = cell;
        ConnectorItem tile = tilesArr[p1.x, p1.y];
        tilesArr[p1.x, p1.y] = tilesArr[p2.x, p2.y];
        tilesArr[p2.x, p2.y] = tile;
        // After the exchange, tilesArr[p2] holds c1. Each item's own point is updated to match its
        // new slot.
        c1.point = p2;
        c2.point = p1;
        // Both positions are read before either tween starts, so each item moves to where the
        // other one was.
        Vector3 pos1 = c1.transform.localPosition;
        Vector3 pos2 = c2.transform.localPosition;
        var parms1 = new TweenParms().Prop("localPosition", pos2);
        HOTween.To(c1.transform, 0.2f, parms1);
        var parms2 = new TweenParms().Prop("localPosition", pos1);
        HOTween.To(c2.transform, 0.2f, parms2);
        // A pair is special when either item's specialType is FIVE_1 or above, or when both items
        // are special. The pair is stored with the item from p1 first.
        if (c1.specialType >= (int)ConnectorItem.SpecialTilesType.FIVE_1 || c2.specialType >= (int)ConnectorItem.SpecialTilesType.FIVE_1 || (c1.isSpecial && c2.isSpecial))
        {
            specialcase = true;
            SpecialPair = new ArrayList();
            SpecialPair.Add(c1);
            SpecialPair.Add(c2);
        }
        // The wait matches the 0.2-second tween, so a caller that yields on this coroutine
        // continues only after the movement has finished.
        yield return new WaitForSeconds(0.2f);
    }
}
