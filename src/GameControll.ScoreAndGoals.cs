/*
 * Handles the board's tile lookups and layout, the clearing effects around matched or exploded
 * tiles, the line blockers between cells, level objectives, scoring and the per-frame end-of-level
 * flow. Start caches UI references and star thresholds, then builds the board. generateProbability
 * fills the spawn pool and calls addObjective, which sets obst1Coll, obst2Coll and
 * targetScorereached. updateGameScore and updateCollecionObjective move those flags toward true,
 * and Update checks them each frame to end the level, log analytics and raise the success or
 * out-of-moves events. Line blockers share three collections: cell points in lineBlockers,
 * GameObjects in LineBlockerCells and names in lineBlockersNames, matched by a name built from
 * both cells' coordinates.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class GameControll : MonoBehaviour
{
    /// <summary>
    /// Seconds the player may go without acting while touch is allowed before Update shakes the
    /// hint items.
    /// </summary>
    private const float HINT_TIMER = 6.0f;

    /// <summary>
    /// Linear scan over tilesArr that keeps the closest tile so far; returns null only when
    /// tilesArr is empty.
    /// </summary>
    private ConnectorItem FindTileWithPosition(Vector2 pos)
    {
        // pos is shifted by the board's local offset so it can be compared with the tiles' local
        // positions.
        Vector3 sortedPosition = new Vector3(pos.x, pos.y, 0.0f) - gameBoard.transform.localPosition;
        ConnectorItem nearTile = null;

        foreach (ConnectorItem connectorItem in tilesArr)
        {
            if (nearTile == null)
            {
                nearTile = connectorItem;
            }
            else
            {
                float dist1 = Vector3.Distance(nearTile.transform.localPosition, sortedPosition);
                float dist2 = Vector3.Distance(connectorItem.transform.localPosition, sortedPosition);
                // Only a strictly smaller distance replaces the current pick, so on a tie the tile
                // met first in tilesArr wins.
                if (dist1 > dist2)
                {
                    nearTile = connectorItem;
                }
            }
        }
        return nearTile;
    }

    /// <summary>
    /// Applies one clear to a collected item. First, each line blocker on one of its four sides
    /// loses a layer. Then one of three effects hits the item: a lock is broken, a block is damaged
    /// or removed, or the cell itself is handled (type Three becomes a bomb, anything else is
    /// emptied).
    /// </summary>
    private void FnCheckTileToClear(ConnectorItem item)
    {
        ArrayList FourPoints = getFourPoints(item.point); // Get four points around the collected item
        foreach (CellPoint cp in FourPoints)
        {
            // getFourPoints already limits points to 0..6, so this repeats the same 7x7 bounds.
            if ((cp.x >= 0 && cp.x < 7) && (cp.y >= 0 && cp.y < 7))  //Check for only game area
            {
                GameObject line = FindLineAt(cp, item.point);
                if (line != null)                   // If Item is a Line Blocker
                {
                    LineBlocker linascript = line.GetComponent<LineBlocker>();
                    // updateLineLayer returns true when the line has no layers left; only then are
                    // its records and object removed.
                    bool removeLine = linascript.updateLineLayer(line);
                    if (removeLine == true)                                 // Is last object on line
                    {
                        // Removes one entry for each end cell, matching the two entries
                        // addLineBlocker adds. Removing the object from LineBlockerCells stops
                        // FindLineAt from returning it before it is destroyed.
                        lineBlockers.Remove(cp);
                        lineBlockers.Remove(item.point);
                        LineBlockerCells.Remove(line);
                        Destroy(line);                           //No need to update Complete Line, Item has already been removed
                    }
                }
            }
        }

        // A lock takes priority. This clear only removes the lock, and the block or cell under it
        // waits for a later clear.
        if (item.isLocked && item.gemLock != null)
        {

            updateGameScore(100);           //score may increase here points for Rahul Locked block
            Destroy(item.gemLock);
            // Sound plays when the isSoundOn preference is unset or exactly "true"; any other
            // stored value mutes it. The same test is used for every sound in this file.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                item.audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
                item.audioSource.Play();
            }
            // animSprites is indexed by grid point and was filled in Start from the smoke panel's
            // children.
            GameControll.instance.animSprites[item.point.x, item.point.y].SetActive(true);
            GameControll.instance.animSprites[item.point.x, item.point.y].GetComponent<Animator>().SetTrigger("LockedGem");
            item.isLocked = false;

        }
        else if (item.cell.hasBlock == true)
        {
            BlockManager block = FindBlockAt(item.point);

            // Blocks of type 20 and 43 are left untouched by a clear.
            if (block != null && block.blockType != 20 && block.blockType != 43)
            {
                // A set destroy flag means this clear finishes the block, so it is scored and
                // removed; otherwise updateLayer gets the cell type and the item.
                if (block.destroy == true)
                {
                    //score may increase here points for Rahul in a totem..

                    block.destroy = false;
                    int multiplier = 0;
                    // The sprite name must parse as an integer or int.Parse throws. Sprites 39/26
                    // give x1, 38/25 give x2 and 37/24 give x3; any other sprite gives 0 and
                    // scores nothing. blockType 41 always uses x1. Example: sprite "38" calls
                    // updateGameScore(200).
                    int prog = int.Parse(block.GetComponent<SpriteRenderer>().sprite.name); // Totem Program number
                    if (prog == 39 || prog == 26)
                    {
                        multiplier = 1;
                    }
                    if (prog == 38 || prog == 25)
                    {
                        multiplier = 2;
                    }
                    if (prog == 37 || prog == 24)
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
                else
                {
                    block.updateLayer((int)item.cell.cellType, item);
                }
            }
        }
        else
        {
            // A type Three cell scores 100 and turns into bomb type 5 instead of being emptied.
            if (item.cell.cellType == CellData.TileTypes.Three)
            {
                updateGameScore(100);  //score may increase here for Rahul Scorpion destruction

                item.nextBombType = 5;
                item.updateBomb();
            }
            else
            {
                item.emptyCell();
            }
        }
    }

    /// <summary>
    /// Starts from a zero-size box at the board's position, so the board origin is always inside,
    /// then grows it to cover every child renderer's world bounds.
    /// </summary>
    private Bounds GameboardSize()
    {
        Bounds totalBounds = new Bounds(gameBoard.transform.position, Vector3.zero);
        foreach (Renderer item in gameBoard.transform.GetComponentsInChildren<Renderer>())
            totalBounds.Encapsulate(item.bounds);

        return totalBounds;
    }

    void Reposition()
    {
        // The scale is 1.5 times the screen aspect ratio. Example: 1080x1920 gives 1080 / 19200 *
        // 15 = 0.84375 on x and y for both the board and its background.
        float multiplier = (float)Screen.width / (Screen.height * 10) * 15.0f;
        Bounds GameboardObjectSize = GameboardSize();
        float cameraHeight = Camera.main.orthographicSize * 2.0f;
        float screenHeight = cameraHeight / GameboardObjectSize.size.y;         // Calculating needed size to fit gameboard in Camara;

        // Starts from the current position so z is kept, and only x and y are pinned.
        Vector3 gameBoardCenter = gameBoard.transform.position;
        gameBoard.transform.localScale = new Vector3(multiplier, multiplier, 1.0f);
        gameBoardBG.transform.localScale = new Vector3(multiplier, multiplier, 1.0f);
        gameBoardCenter.x = 0;
        gameBoardCenter.y = -0.42f;
        gameBoard.transform.position = gameBoardCenter;
    }

    /// <summary>
    /// Applies an explosion at atPoint to its four neighbours. A line blocker between atPoint and a
    /// neighbour takes the hit and shields that tile. Without a line, a type Three neighbour
    /// becomes bomb 5 for 100 points, and a neighbour with a block gets updateLayer using the
    /// exploding tile's type.
    /// </summary>
    private void findObstaclesAroundItem(CellPoint atPoint)
    {
        ArrayList FourPoints = getFourPoints(atPoint);
        foreach (CellPoint cp in FourPoints)
        {
            GameObject line = FindLineAt(cp, atPoint);
            if (line != null)
            {
                LineBlocker linascript = line.GetComponent<LineBlocker>();
                bool removeLine = linascript.updateLineLayer(line);
                if (removeLine == true)
                {
                    lineBlockers.Remove(cp);
                    lineBlockers.Remove(atPoint);
                    LineBlockerCells.Remove(line);
                    Destroy(line);                           //No need to update Complete Line, Item has already been removed
                }
            }
            else
            {
                // The result is used without a null check, so every in-range point must hold a
                // tile.
                ConnectorItem item = FindTileAt(cp);

                if (item.cell.cellType == CellData.TileTypes.Three)
                {
                    item.nextBombType = 5;
                    updateGameScore(100);          //score may increase here points for Rahul explosion inside  1/2/3 matches
                    item.updateBomb();
                }
                else if (item.cell.hasBlock == true)
                {
                    BlockManager block = FindBlockAt(cp);
                    if (block != null)
                    {
                        ConnectorItem sourceItem = FindTileAt(atPoint);
                        block.updateLayer((int)sourceItem.cell.cellType, sourceItem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the in-grid orthogonal neighbours in the order x+1, x-1, y+1, y-1 on the 7x7 board.
    /// Example: (0,0) gives (1,0) and (0,1); (3,3) gives all four.
    /// </summary>
    private ArrayList getFourPoints(CellPoint atPoint)
    {
        ArrayList FourPoints = new ArrayList();
        if (atPoint.x + 1 < 7)
        {
            FourPoints.Add(new CellPoint(atPoint.x + 1, atPoint.y));
        }
        if (atPoint.x - 1 >= 0)
        {
            FourPoints.Add(new CellPoint(atPoint.x - 1, atPoint.y));
        }
        if (atPoint.y + 1 < 7)
        {
            FourPoints.Add(new CellPoint(atPoint.x, atPoint.y + 1));
        }
        if (atPoint.y - 1 >= 0)
        {
            FourPoints.Add(new CellPoint(atPoint.x, atPoint.y - 1));
        }
        return FourPoints;
    }
    
    /// <summary>
    /// Reads the level's collect objectives and target score. With no obstacles both collect flags
    /// start true. With one, only the panel for its ItemID (24 or 37) is shown and the other flag
    /// is set true. With two, both panels show and both flags start false. Each shown panel starts
    /// as "0/Amount" and its Text goes into objecivesArray for updateCollecionObjective.
    /// </summary>
    private void addObjective()
    {
        collectObstacles = LevelData.Instance.objectives.collectObstacles;
        targetScore = LevelData.Instance.objectives.targetScorePoints;

        switch (collectObstacles.Count)
        {
            case 0:
                sonusud.SetActive(false);
                prakash.SetActive(false);
                objecivesArray.Clear();
                obst1Coll = true;
                obst2Coll = true;
                break;
            case 1:
                sonusud.SetActive(true);
                prakash.SetActive(true);
                CollectObstacles cb = collectObstacles[0];
                if (cb.ItemID == 24)            //SPot1 -Sonusud
                {
                    Text obst1Text = sonusud.GetComponentInChildren<Text>();
                    obst1Text.text = "0/" + cb.Amount;
                    objecivesArray.Add(obst1Text);
                    obst2Coll = true;
                    prakash.SetActive(false);
                }
                else if (cb.ItemID == 37)       //Spot4 -Prakash
                {
                    Text obst2Text = prakash.GetComponentInChildren<Text>();
                    obst2Text.text = "0/" + cb.Amount;
                    objecivesArray.Add(obst2Text);
                    obst1Coll = true;
                    sonusud.SetActive(false);
                }
                break;
            case 2:
                obst1Coll = false;
                obst2Coll = false;
                sonusud.SetActive(true);
                prakash.SetActive(true);
                foreach (CollectObstacles obstacles in collectObstacles)
                {
                    switch (obstacles.ItemID)
                    {
                        case 24:                                 //Spot1
                            Text obst1Text = sonusud.GetComponentInChildren<Text>();
                            obst1Text.text = "0/" + obstacles.Amount;
                            objecivesArray.Add(obst1Text);
                            break;
                        case 37:                                 //Spot4
                            Text obst2Text = prakash.GetComponentInChildren<Text>();
                            obst2Text.text = "0/" + obstacles.Amount;
                            objecivesArray.Add(obst2Text);
                            break;
                    }
                }
                break;
            default:
                break;
        }
        // A target of 0 or less counts as already reached and hides the score panel.
        if (targetScore > 0)
        {
            targetScorereached = false;
            ScoreTarget.SetActive(true);
            ScoreTarget.GetComponentInChildren<Text>().text = (string.Empty + targetScore);
        }
        else
        {
            targetScorereached = true;
            ScoreTarget.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the objective Text whose GameObject name equals val, so these Texts must be named by
    /// item ID, such as "24". The text is "count/total": a full counter stops the loop, otherwise
    /// the count goes up by one, and reaching the total sets the matching flag. Example: val 24
    /// with "2/3" becomes "3/3" and sets obst1Coll.
    /// </summary>
    public void updateCollecionObjective(int val)
    {
        if (objecivesArray.Count > 0)
        {
            foreach (Text uiText in objecivesArray)
            {
                if (uiText.name.Equals(val.ToString()))
                {
                    string objectiveAndTotal = uiText.text;
                    string[] tokens = objectiveAndTotal.Split('/');
                    // Both sides are compared as strings, so the total must be written the same
                    // way the incremented count prints.
                    if (tokens[0].Equals(tokens[1]))
                    {
                        break;
                    }
                    int currentVal = int.Parse(tokens[0]);
                    currentVal++;
                    uiText.text = currentVal + "/" + tokens[1];
                    if (tokens[1].Equals(currentVal.ToString()))
                    {
                        if (val == 24)           //Spot1
                        {
                            obst1Coll = true;
                        }
                        else if (val == 37)      //PMSpot4
                        {
                            obst2Coll = true;
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the objects tagged "Objective&lt;value&gt;" and "ObjectiveT&lt;value&gt;", writing
    /// only the total into the second. It returns without change when nothing carries the first
    /// tag. The second lookup has no null check.
    /// </summary>
    private void addObjectives(int value, int total)
    {
        string objTarge = "Objective" + value;
        string objTotalTarge = "ObjectiveT" + value;
        GameObject go = GameObject.FindWithTag(objTarge);
        if (go == null)
        {
            return;
        }
        go.SetActive(true);
        Text uiText = GameObject.FindWithTag(objTotalTarge).GetComponent<Text>();
        uiText.text = string.Empty + total;
        objecivesArray.Add(uiText);
    }

    /// <summary>
    /// Counts below zero are shown as "0".
    /// </summary>
    private void updateMoves(int moves)
    {
        movesText.text = string.Empty + moves;
        if (moves <= 0)
        {
            movesText.text = "0";
        }
    }

    /// <summary>
    /// The score bar is split into three bands weighted 0.23, 0.21 and 0.3 of its fill, each scaled
    /// by the width of its star band. Example with stars at 1000/2000/3000, current 900 and score
    /// 300: the 100 left in band one adds 100 * 0.23 / 1000 = 0.023, then the other 200 add
    /// 200 * 0.21 / 1000 = 0.042, so the fill grows by 0.065.
    /// </summary>
    public void updateGameScore(long score)
    {
        float val = 0.0f;
        long levelPoints = 0;
        // The band is chosen from the score before this call. A score that crosses a threshold is
        // split: the part up to the threshold uses the lower band's weight and width, and the rest
        // uses the next band's.
        if (currentScore >= twoStarScore)
        {
            levelPoints = threeStarScore - twoStarScore;
            // Past two stars the third band is not capped, so fill keeps rising by 0.3 per
            // third-band width; Image.fillAmount itself stays within 0..1.
            val = score * 0.3f / levelPoints;
        }
        else if (currentScore >= oneStarScore)
        {
            levelPoints = twoStarScore - oneStarScore;
            if (currentScore + score <= twoStarScore)
            {
                val = score * 0.21f / levelPoints;
            }
            else
            {
                long left = twoStarScore - currentScore;
                val = left * 0.21f / levelPoints;
                levelPoints = threeStarScore - twoStarScore;
                val += (score - left) * 0.3f / levelPoints;
            }

        }
        else
        {
            // The first band runs from zero, so its width is oneStarScore itself.
            levelPoints = oneStarScore;
            if (currentScore + score <= oneStarScore)
            {
                val = score * 0.23f / levelPoints;
            }
            else
            {
                long left = oneStarScore - currentScore;
                val = left * 0.23f / levelPoints;
                levelPoints = twoStarScore - oneStarScore;
                val += (score - left) * 0.21f / levelPoints;
            }
        }
        scoreBar.fillAmount += val;
        currentScore += score;
        // With a target of 0 the target counts as reached on the first call.
        if (currentScore >= targetScore)
        {
            targetScorereached = true;
        }
        // Only the first matching branch runs per call, so a call raises starsEarned by at most
        // one step and plays at most one star sound.
        if (currentScore >= oneStarScore && !oneStarTargetOver)
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.oneStarReachedSoundClip;
                audioSource.Play();
            }
            oneStarTargetOver = true;
            starsEarned = 1;
        }
        else if (currentScore >= twoStarScore && !twoStarTargetOver)
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.twoStarReachedSoundClip;
                audioSource.Play();
            }
            twoStarTargetOver = true;
            starsEarned = 2;
        }
        else if (currentScore >= threeStarScore && !threeStarTargetOver)
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = gamePlaySound.threeStarReachedSoundClip;
                audioSource.Play();
            }
            threeStarTargetOver = true;
            starsEarned = 3;
        }

        // Splits the score into its eight lowest decimal digits, ones first, one per Text (sc0 =
        // ones). Example: 1234 shows 4,3,2,1,0,0,0,0; digits above the eighth are not shown.
        int outputPoints = (int)currentScore;
        int[] digits = new int[8];
        for (int i = 0; i < 8; i++)
        {
            digits[i] = outputPoints % 10;
            outputPoints = outputPoints / 10;
        }
        sc0.text = string.Empty + digits[0];
        sc1.text = string.Empty + digits[1];
        sc2.text = string.Empty + digits[2];
        sc3.text = string.Empty + digits[3];
        sc4.text = string.Empty + digits[4];
        sc5.text = string.Empty + digits[5];
        sc6.text = string.Empty + digits[6];
        sc7.text = string.Empty + digits[7];
    }

    /// <summary>
    /// Rebuilds the weighted spawn pool. Each element id is added as many times as its frequency,
    /// so a random pick favours frequent ids. Example: {"2":3,"3":1} gives 2,2,2,3. Keys must be
    /// integer strings. It finishes with addObjective, so objectives are set up again each time
    /// this runs.
    /// </summary>
    private void generateProbability()
    {
        if (toGenerate != null)
        {
            toGenerate.Clear();
            toGenerate = null;
        }
        totalElements.Clear();
        elementsToGenerate.Clear();
        foreach (KeyValuePair<string, int> entry in LevelData.Instance.boardElementsFrequency)
        {
            int elementId = int.Parse(entry.Key);
            if (elementId == (int)CellData.TileTypes.townpart) // Random cube generation value == 42
            {
                for (int i = 0; i < entry.Value; i++)
                {
                    elementsToGenerate.Add(entry.Key);
                }
                continue;
            }

            // Apart from townpart, ids of 6 and above never enter either list; totalElements gets
            // only ids below 6 with a positive frequency.
            if (elementId >= 6)
            {
                continue;
            }
            if (entry.Value > 0)
            {
                totalElements.Add(entry.Key);
            }
            for (int i = 0; i < entry.Value; i++)
            {
                elementsToGenerate.Add(entry.Key);
            }
        }
        // An empty pool falls back to five fixed ids so generation always has something to pick.
        if (elementsToGenerate.Count <= 0)
        {
            elementsToGenerate.Add("50");    //Add Butterfly
            elementsToGenerate.Add("2");     //Add Red Pakodas
            elementsToGenerate.Add("3");     //Add Green Pakodas
            elementsToGenerate.Add("4");    //Add Yellow Pakodas
            elementsToGenerate.Add("5");
        }
        addObjective();
    }

    /// <summary>
    /// Builds a sprite line between two cells under the board, with a SpriteRenderer, BoxCollider,
    /// LineBlocker and silent AudioSource. It skips the build only when both points are already
    /// recorded and a line with their name exists. A non-close blocker gets the metal sprite and
    /// metaLine flag.
    /// </summary>
    private void addLineBlocker(ConnectorItem a, ConnectorItem b, bool rotate, bool isCloseBlocker, int lineType)
    {
        GameObject go = FindLineAt(a.point, b.point);
        if (lineBlockers.Contains(a.point) && lineBlockers.Contains(b.point) && go != null)
        {
            return;
        }

        string spritePath = "DalraRex/LineBlock" + lineType;
        Sprite lineSprite = Resources.Load(spritePath, typeof(Sprite)) as Sprite;
        GameObject line = new GameObject();
        line.AddComponent<SpriteRenderer>();
        line.AddComponent<BoxCollider>();
        line.AddComponent<LineBlocker>();
        line.AddComponent<AudioSource>();
        line.GetComponent<AudioSource>().playOnAwake = false;
        if (!isCloseBlocker)               //Check for Metallic Line
        {
            lineSprite = Resources.Load("DalraRex/MetalLine", typeof(Sprite)) as Sprite;
            line.GetComponent<LineBlocker>().metaLine = true;

        }
        line.GetComponent<LineBlocker>().type = lineType;
        line.GetComponent<LineBlocker>().originalType = 22;
        // originalType is 21 for the line type 0 and 22 for every other line type.
        if (lineType == 0)
        {
            line.GetComponent<LineBlocker>().originalType = 21;
        }
        line.GetComponent<SpriteRenderer>().sprite = lineSprite;

        // Cell (x, y) sits at (-2.64 + x*cellWidth, 2.64 - y*cellHeight), so y grows downward.
        // Example: a=(0,0), b=(1,0) puts the line at x = -2.64 + cellWidth/2, y = 2.64.
        Vector3 aPos = new Vector3(-2.64f + a.point.x * cellWidth, 2.64f + a.point.y * -cellHeight, 0);
        Vector3 bPos = new Vector3(-2.64f + b.point.x * cellWidth, 2.64f + b.point.y * -cellHeight, 0);
        line.transform.parent = gameBoard.transform;
        if (rotate)
        {
            line.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
        // Local scale and z of 0.38 are set after parenting, so both are in the board's local
        // space.
        line.transform.localScale = Vector3.one * 0.5f;
        float offX = (aPos.x + bPos.x) / 2;
        float offY = (aPos.y + bPos.y) / 2;

        Vector3 offSet = new Vector3(offX, offY, 0.38f);
        line.transform.localPosition = offSet;

        // Both points are added on every call that gets this far, even when a line with the same
        // name is already listed.
        lineBlockers.Add(a.point);
        lineBlockers.Add(b.point);

        line.name = getNameForLineObject(a.point, b.point);
        if (!lineBlockersNames.Contains(line.name))
        {
            LineBlockerCells.Add(line);
            lineBlockersNames.Add(line.name);
        }
    }

    /// <summary>
    /// Concatenates the four coordinates in argument order. Example: (1,2) and (3,4) give "1234".
    /// Coordinates stay single digits on the 7x7 board, so each ordered pair gets its own name.
    /// </summary>
    private string getNameForLineObject(CellPoint a, CellPoint b)
    {
        return string.Empty + a.x + a.y + b.x + b.y;
    }

    /// <summary>
    /// A line may be stored under either cell order, so both names are tried. The scan returns the
    /// first object whose name matches either one, or null.
    /// </summary>
    private GameObject FindLineAt(CellPoint point, CellPoint sourcePoint)
    {
        String name1 = getNameForLineObject(point, sourcePoint);
        String name2 = getNameForLineObject(sourcePoint, point);
        if (LineBlockerCells != null && LineBlockerCells.Count > 0)
        {
            foreach (GameObject l in LineBlockerCells)
            {
                if (l.name.Equals(name1) || l.name.Equals(name2))
                {
                    return l;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Tells whether line blockers cut a from b. For diagonal neighbours, X = (b.x, a.y) and Y =
    /// (a.x, b.y) are the two corner cells. It returns true when some pair of lines cuts both
    /// two-step routes a-X-b and a-Y-b. Example: a=(2,2), b=(3,3) with lines on a-(3,2) and b-(2,3)
    /// returns true. Any other offset only checks a direct line between a and b.
    /// </summary>
    private bool checkIfLineExistBetweentwoCells(ConnectorItem a, ConnectorItem b)
    {
        if (a == null || b == null)
        {
            return false;
        }
        int xpt = b.point.x - a.point.x;
        int ypt = b.point.y - a.point.y;
        int xAbs = Mathf.Abs(xpt);
        int yAbs = Mathf.Abs(ypt);
        if (xAbs == 1 && yAbs == 1)
        {
            CellPoint findNextEmptyX = new CellPoint(a.point.x + xpt, a.point.y);
            CellPoint findNextEmptyY = new CellPoint(a.point.x, a.point.y + ypt);
            GameObject g1 = FindLineAt(b.point, findNextEmptyX);
            GameObject g2 = FindLineAt(b.point, findNextEmptyY);

            if (g1 != null && g2 != null)
            {
                return true; // line exist between those pairs
            }
            GameObject g3 = FindLineAt(a.point, findNextEmptyX);
            GameObject g4 = FindLineAt(a.point, findNextEmptyY);

            if (g3 != null && g4 != null)
            {
                return true;// line exist between those pairs
            }
            GameObject g5 = FindLineAt(a.point, findNextEmptyX);
            GameObject g6 = FindLineAt(b.point, findNextEmptyY);

            if (g5 != null && g6 != null)
            {
                return true;// line exist between those pairs
            }

            GameObject g7 = FindLineAt(a.point, findNextEmptyY);
            GameObject g8 = FindLineAt(b.point, findNextEmptyX);

            if (g7 != null && g8 != null)
            {
                return true;// line exist between those pairs
            }
        }
        else
        {
            GameObject g9 = FindLineAt(a.point, b.point);
            if (g9 != null)
            {
                return true;// line exist between those pairs
            }
        }
        return false;
    }


    // Use this for initialization
    void Start()
    {
        // Singleton guard: a second instance destroys itself and returns before touching any UI,
        // and the surviving one persists across scene loads.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        gamePlaySound = GetComponent<GamePlaySounds>();
        audioSource = GetComponent<AudioSource>();

        // The stored reference is replaced by a scene clone, so later moves act on the clone and
        // not on the assigned object.
        tapElement = Instantiate(tapElement);
        // These lookups go by exact hierarchy paths and tags; a missing object gives null and the
        // following calls on it throw.
        sonusud = GameObject.Find("UI/TopPanel/GoalsPanel/ObjectivesPanel/Objective_Sonusud");
        prakash = GameObject.Find("UI/TopPanel/GoalsPanel/ObjectivesPanel/Objective_Prakash");
        ScoreTarget = GameObject.Find("UI/TopPanel/GoalsPanel/ObjectivesPanel/Objective_TargetScore");

        oneStarScore = LevelData.Instance.objectives.oneStarScorePoints;
        twoStarScore = LevelData.Instance.objectives.twoStarScorePoints;
        threeStarScore = LevelData.Instance.objectives.threeStarScorePoints;
        scoreBar = GameObject.FindGameObjectWithTag("ScoreBar").GetComponent<Image>();
        scoreBar.fillAmount = 0.0f;
        sc0 = GameObject.FindWithTag("Score0").GetComponent<Text>();
        sc1 = GameObject.FindWithTag("Score1").GetComponent<Text>();
        sc2 = GameObject.FindWithTag("Score2").GetComponent<Text>();
        sc3 = GameObject.FindWithTag("Score3").GetComponent<Text>();
        sc4 = GameObject.FindWithTag("Score4").GetComponent<Text>();
        sc5 = GameObject.FindWithTag("Score5").GetComponent<Text>();
        sc6 = GameObject.FindWithTag("Score6").GetComponent<Text>();
        sc7 = GameObject.FindWithTag("Score7").GetComponent<Text>();

        movesText = GameObject.FindWithTag("Moves").GetComponent<Text>();
        smoke = GameObject.Find("UI/SmokePanel");
        animSpecial = GameObject.Find("UI/SmokePanel/Special");
        animSpecial.SetActive(false);
        boyBucket = GameObject.Find("UI/SmokePanel/BoyBucket");
        boyBucket.SetActive(false);
        colRemover = GameObject.Find("UI/SmokePanel/ColRemover");
        colRemover.SetActive(false);
        bat = GameObject.Find("UI/SmokePanel/SachinBat");
        bat.SetActive(false);
        sp33R = GameObject.Find("UI/SmokePanel/3*3Rows");
        sp33R.SetActive(false);
        sp33C = GameObject.Find("UI/SmokePanel/3*3Cols");
        sp33C.SetActive(false);
        swipeHand = GameObject.Find("UI/SmokePanel/SwipeHand");
        swipeHand.GetComponent<RectTransform>().localPosition = new Vector2(20, 50);
        swipeHand.SetActive(false);
        tutorialText = GameObject.Find("UI/SmokePanel/TutorialText");
        tutorialText.SetActive(false);
        // Smoke-panel children whose names contain "SM" are split on whitespace, and words 1 and 2
        // give the grid index. Example: "SM 3 4" is stored at animSprites[3,4] and hidden until a
        // lock is broken there.
        foreach (Transform child in smoke.transform)
        {
            if (child.name.Contains("SM"))
            {
                string[] indices = child.name.Split();
                animSprites[Convert.ToInt16(indices[1]), Convert.ToInt16(indices[2])] = child.gameObject;
                child.gameObject.SetActive(false);
            }
        }
        targetScorereached = false;
        
        // Runs last, so the board is built only after the score bar, texts and panels are cached.
        addDefaultBoardAndUpdate();
    }

    /// <summary>
    /// Variables are reset before the grid is generated, and the grid exists before items are
    /// placed on it.
    /// </summary>
    public void addDefaultBoardAndUpdate()
    {
        intialiseVaribles();
        ranDomGrid();
        addItemsOnGrid();
    }

    // Update is called once per frame
    void Update()
    {
        // Level 1 skips all timing, hint and end-of-level logic; only the tap-element move at the
        // end runs.
        if (levelNo != 1)
        {
            if (CURRENTMODE == GameModes.PLAYMODE)
            {
                
                // In "Time" mode totalMoves counts seconds. Subtracting 1 keeps the leftover
                // fraction. Example: timer 0.98 plus a 0.05 frame gives 1.03, shows one second
                // less and carries 0.03.
                if (MoveOrTime.Equals("Time"))
                {
                    timer += Time.deltaTime;
                    if(timer >= 1)
                    {
                        timer--;
                        totalMoves--;
                        updateMoves(totalMoves);
                    }
                    if (totalMoves == 0)
                    {
                        CURRENTMODE = GameModes.GAMEOVER;
                    }
                }
                else if (MoveOrTime.Equals("Moves") && canTouchTheCell)
                {
                                        
                    // All three goals met ends the level with moves left. The move count is read
                    // back from the on-screen text. With moves remaining, touch stays off while
                    // specialCollectionGameOver runs, which holds back the end-of-level block
                    // below. With none, touch is turned back on so that block can run.
                    if (targetScorereached && obst1Coll && obst2Coll)
                    {
                        CURRENTMODE = GameModes.GAMEOVER;
                        CanTouchTheCell = false;    // Moves detected
                        int remainingMoves = Convert.ToInt16(movesText.text);
                        if (remainingMoves > 0)
                        {
                            StartCoroutine(specialCollectionGameOver(remainingMoves));
                        }
                        else
                        {
                            totalMoves = 0;
                            CanTouchTheCell = true;
                        }
                    }
                    else if (totalMoves == 0)
                    {
                        CURRENTMODE = GameModes.GAMEOVER;
                    }
                }
                // Idle time only builds while the player can touch the board and resets whenever
                // touch is off.
                if (canTouchTheCell)
                {
                    hintTimer += Time.deltaTime;
                }
                else
                {
                    hintTimer = 0;
                }
                if (hintTimer >= HINT_TIMER)
                {
                    hintTimer = 0;
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = gamePlaySound.hintSoundClip;
                        audioSource.Play();
                    }
                    foreach (ConnectorItem connectorItem in hintItems)
                    {
                        connectorItem.GetComponentInChildren<Animator>().SetTrigger("Shake");
                    }
                }
            }
            // Logs the final score first. The level number is the second whitespace-separated word
            // of levelName, such as "Level 12" giving "12". Any failure while building or sending
            // the event is caught and logged, so it cannot block the popup events below.
            if ((CURRENTMODE == GameModes.GAMEOVER) && canTouchTheCell && !rahulExploded)
            {
                try
                {
                    Dictionary<string, string> levelScoreDict = new Dictionary<string, string>();
                    levelScoreDict.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
                    levelScoreDict.Add("Level", LevelData.Instance.levelName.Split()[1]);
                    levelScoreDict.Add("Rahul_Gandhi_Exploded", "false");
                    levelScoreDict.Add("Score", currentScore.ToString());
                    levelScoreDict.Add("Extra_Chances_Taken", extraChancesCountPerLvl.ToString());
               
                    FlurryAgent.Instance.logEvent("Average_Level_Score", levelScoreDict);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.StackTrace.ToString());
                }

                // In "Time" mode the result is decided only by the goal flags: success raises the
                // succeed event, and anything else raises the out-of-moves event with 2.
                if (MoveOrTime.Equals("Time"))
                {
                    CanTouchTheCell = false;    // No more items 
                    if (targetScorereached && obst1Coll && obst2Coll)
                    {
                        try
                        {

                            Dictionary<string, string> levelSuccessFailDict = new Dictionary<string, string>();
                            levelSuccessFailDict.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
                            levelSuccessFailDict.Add("Level", LevelData.Instance.levelName.Split()[1]);
                            levelSuccessFailDict.Add("Time_Left", totalMoves.ToString());
                            levelSuccessFailDict.Add("Moves_Left", "0");
                            levelSuccessFailDict.Add("Score", currentScore.ToString());
                            levelSuccessFailDict.Add("Stars", starsEarned.ToString());
                            levelSuccessFailDict.Add("Extra_Chances_Taken", extraChancesCountPerLvl.ToString());
                            
                            FlurryAgent.Instance.logEvent("Level_Completion_Success", levelSuccessFailDict);

                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex.StackTrace.ToString());
                        }

                        if (OnLevelSucceedPopupEvent != null)
                        {
                            OnLevelSucceedPopupEvent();                   // Show Level Succeeded Popup whem time is overed
                        }
                    }
                    else
                    {
                        try
                        {
                            Dictionary<string, string> levelFailDict = new Dictionary<string, string>();
                            levelFailDict.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
                            levelFailDict.Add("Level", LevelData.Instance.levelName.Split()[1]);
                            levelFailDict.Add("Reason_Of_Failure", "Out Of Time");
                            levelFailDict.Add("Score", currentScore.ToString());
                            levelFailDict.Add("Extra_Chances_Taken", extraChancesCountPerLvl.ToString());
                            
                            FlurryAgent.Instance.logEvent("Level_Completion_Failure", levelFailDict);
                        }
                        catch (Exception ex)
                        {

                            Debug.LogError(ex.StackTrace.ToString());
                        }

                        if (OnOutOfMovesPopupEvent != null)
                        {
                            OnOutOfMovesPopupEvent(2);                    // Show Out Of Moves Popup both time and Move over
                        }
                    }

                }
                else if (MoveOrTime.Equals("Moves"))
                {
                    CanTouchTheCell = false;    // No more items 
                    if (targetScorereached && obst1Coll && obst2Coll)
                    {
                        try
                        {
                            Dictionary<string, string> levelSuccessFailDict = new Dictionary<string, string>();
                            levelSuccessFailDict.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
                            levelSuccessFailDict.Add("Level", LevelData.Instance.levelName.Split()[1]);
                            levelSuccessFailDict.Add("Time_Left", "0");
                            levelSuccessFailDict.Add("Moves_Left", totalMoves.ToString());
                            levelSuccessFailDict.Add("Score", currentScore.ToString());
                            levelSuccessFailDict.Add("Stars", starsEarned.ToString());
                            levelSuccessFailDict.Add("Extra_Chances_Taken", extraChancesCountPerLvl.ToString());
                            
                            FlurryAgent.Instance.logEvent("Level_Completion_Success", levelSuccessFailDict);//We are sending stars won, moves left, score 
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex.StackTrace.ToString());
                        }

                        if (OnLevelSucceedPopupEvent != null)
                        {
                            OnLevelSucceedPopupEvent();                   // Show Level Succeeded Popup
                        }
                    }
                    else if (totalMoves == 0)
                    {
                        try
                        {
                            Dictionary<string, string> levelFailDict = new Dictionary<string, string>();
                            levelFailDict.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
                            levelFailDict.Add("Level", LevelData.Instance.levelName.Split()[1]);
                            levelFailDict.Add("Reason_Of_Failure", "Out Of Moves");
                            levelFailDict.Add("Score", currentScore.ToString());
                            levelFailDict.Add("Extra_Chances_Taken", extraChancesCountPerLvl.ToString());
                            
                            FlurryAgent.Instance.logEvent("Level_Completion_Failure", levelFailDict);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex.StackTrace.ToString());
                        }
                        if (OnOutOfMovesPopupEvent != null)
                        {
                            OnOutOfMovesPopupEvent(1);                    // Show Out Of Moves Popup both time and Move over
                        }
                    }
                }
            }
        }
        // Runs on every level, level 1 included, and parks the tap element at world (20,20,20) for
        // as long as the game is over.
        if (CURRENTMODE == GameModes.GAMEOVER)
        {
            tapElement.transform.position = new Vector3(20, 20, 20);
        }
    }
}
