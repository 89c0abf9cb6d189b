/*
 * Runs a 7×7 tile board for a puzzle level. It reads the layout and objectives from LevelData,
 * builds a Cell for every slot, and creates a ConnectorItem for every slot along with any blocks,
 * lock graphics and line blockers. When cells empty out, it refills them by letting tiles fall
 * straight down or slide diagonally. ranDomGrid must run before addItemsOnGrid, because
 * addItemsOnGrid reads the cells and levelData that ranDomGrid fills. cells and tilesArr are both
 * indexed [x, y] and exchangeCells keeps them aligned, while levelData is indexed [y, x]. Extra
 * moves or time granted by the out-of-moves or video-ad flow reset the move count and re-enable
 * touch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public partial class GameControll : MonoBehaviour
{
    #region delegates & events

    public static event System.Action OnLevelSucceedPopupEvent;
    public static event System.Action<int> OnOutOfMovesPopupEvent;

    /// <summary>
    /// Raised by the CanTouchTheCell setter with the new value, so listeners learn each time touch
    /// is switched on or off through the property.
    /// </summary>
    public static event System.Action<bool> OnPowerUpsEnabledDisabledEvent;
    public static event System.Action<int, bool> OnPowerUpSelectedEvent;

    #endregion

    #region variables

    /// <summary>
    /// Board geometry: items are drawn at half scale and cells are 0.88 units apart. Column x
    /// therefore sits at -2.64 + 0.88·x, which gives -2.64 for x = 0 and 2.64 for x = 6, centring
    /// the seven columns on the board origin.
    /// </summary>
    public const float scalePerItem = 0.5f;
    public const float cellWidth = 0.88f;
    public const float cellHeight = 0.88f;
    private GameObject gameBoard = null;
    private GameObject gameBoardBG = null;
    public GameObject cellItemPrefab;
    public GameObject animElement;
    public bool touched = false;
    public bool hammerActive = false;

    public bool bombActive = false;
    public GameObject tapElement;
    private GameObject smoke;
    private GameObject animSpecial;
    private List<string> lineBlockersNames = new List<string>();

    /// <summary>
    /// Public field behind CanTouchTheCell. Writing the field directly does not raise
    /// OnPowerUpsEnabledDisabledEvent; only assignments through the property do.
    /// </summary>
    public bool canTouchTheCell = true;

    public bool CanTouchTheCell
    {
        get { return canTouchTheCell; }
        set
        {
            canTouchTheCell = value;
            // The null check avoids invoking the event when no handler is subscribed.
            if (OnPowerUpsEnabledDisabledEvent != null)
                OnPowerUpsEnabledDisabledEvent(value);
        }
    }

    public GameObject[,] animSprites = new GameObject[7, 7];
    private GameObject sp33R;
    private GameObject sp33C;
    private GameObject boyBucket;
    private GameObject colRemover;
    private GameObject bat;
    public GameObject swipeHand;
    public GameObject tutorialText;
    /// <summary>
    /// Scene item for each board slot, indexed [x, y]. exchangeCells swaps entries and points
    /// together, so an item's point matches the slot it occupies after a swap.
    /// </summary>
    private ConnectorItem[,] tilesArr = new ConnectorItem[7, 7];
    public GameModes CURRENTMODE = GameModes.PLAYMODE;
    /// <summary>
    /// Every BlockManager created by addBlock. FindBlockAt searches it linearly, and
    /// removeBlockOnGrid removes entries from it.
    /// </summary>
    private ArrayList blockedCells = new ArrayList();
    private ArrayList LineBlockerCells = new ArrayList();
    private ArrayList elementsToGenerate = new ArrayList();
    public bool alrilioExploded = false;
    /// <summary>
    /// Working bag that getNewElement draws from. Null means the next draw starts from a fresh copy
    /// of elementsToGenerate.
    /// </summary>
    private ArrayList toGenerate = null;
    public int connectedType = 0;
    public ArrayList totalElements = new ArrayList();
    public ArrayList objecivesArray = new ArrayList();
    public ArrayList lineBlockers = new ArrayList();
    /// <summary>
    /// Layout value per cell, indexed [y, x] (row first), which is the reverse of cells and
    /// tilesArr.
    /// </summary>
    private int[,] levelData = new int[7, 7];
    /// <summary>
    /// Set from the level's objective class in updateMovesAndScore; the code compares it against
    /// "Moves" and "Time".
    /// </summary>
    private string MoveOrTime = "Moves";
    public int totalMoves = 0;

    public long targetScore = 0;
    public long oneStarScore;
    public long twoStarScore;
    public long threeStarScore;
    public long currentScore = 0;
    public int starsEarned = 0;

    private Text movesText;
    private Text sc0, sc1, sc2, sc3, sc4, sc5, sc6, sc7;
    private Image scoreBar;
    private GameObject veldavo;
    private GameObject ralvonex;
    private GameObject ScoreTarget;


    public int movingCount = 0;
    private bool obst1Coll = false;
    private bool obst2Coll = false;

    private List<CollectObstacles> collectObstacles = new List<CollectObstacles>();


    private bool targetScorereached = false;
    private bool oneStarTargetOver = false;
    private bool twoStarTargetOver = false;
    private bool threeStarTargetOver = false;
    public bool powerUp = false;

    /// <summary>
    /// Tutorial demo settings; intialiseVaribles fills them for level 1.
    /// </summary>
    public DemoModes currDemo = DemoModes.HORIZ;
    public CellPoint[] demoPoints = new CellPoint[2];
    private float hintTimer;
    private float timer;

    public int levelNo = 1;

    private GamePlaySounds gamePlaySound;

    private AudioSource audioSource;

    /// <summary>
    /// Number of extra-move or extra-time grants received in the current level. intialiseVaribles
    /// resets it and the reward handler increments it.
    /// </summary>
    public int extraChancesCountPerLvl = 0;

    public Color[] colors;

    public Vector3 touchPos1;
    public Vector3 touchPos2;

    /// <summary>
    /// Logical cell data indexed [x, y]. ranDomGrid fills cells[a, b] from levelData[b, a].
    /// </summary>
    public Cell[,] cells = new Cell[7, 7];
    public CellPoint point1;
    public CellPoint point2;
    private bool specialcase;

    private bool swapped;

    /// <summary>
    /// Recreated empty by ranDomGrid each time a grid is generated.
    /// </summary>
    private Dictionary<int, List<ConnectorItem>> Pairs;

    private Dictionary<int, int[]> specialIndexDict;
    private Dictionary<int, int[]> rowColDestIndex;

    private List<ConnectorItem> pair = new List<ConnectorItem>();
    private ArrayList SpecialPair = new ArrayList();

    private int continousCount;
    private int startIndex;

    private int[] spIndex = new int[3];

    private int shuffcount;
    public static GameControll instance = null;

    public bool[] colomnTriggered = new bool[7];

    private bool minionMove = false;
    private bool spinner = false;

    private bool bombUpdate = false;

    private ArrayList hintItems = new ArrayList();

    #endregion


    #region Monobehaviors

    public Dictionary<string, Sprite> itemSpritesDict = new Dictionary<string, Sprite>();

    /// <summary>
    /// Subscribes one handler to both reward sources. OnDisable removes both subscriptions, so a
    /// disabled board receives no grants.
    /// </summary>
    private void OnEnable()
    {
        LevelOutofMovesLoader.OnExtraMovesTimeAwardedEvent += HandleOnExtraMovesTimeAwardedEvent;
        VideoAdsManager.OnMovesTimeAwardEvent += HandleOnExtraMovesTimeAwardedEvent;
    }

    private void OnDisable()
    {
        LevelOutofMovesLoader.OnExtraMovesTimeAwardedEvent -= HandleOnExtraMovesTimeAwardedEvent;
        VideoAdsManager.OnMovesTimeAwardEvent -= HandleOnExtraMovesTimeAwardedEvent;
    }

    /// <summary>
    /// Restores play after extra moves or time are granted. totalMoves is replaced with reward rather
    /// than added to it, and extraChancesCountPerLvl counts how many grants this level has had.
    /// </summary>
    private void HandleOnExtraMovesTimeAwardedEvent(int reward)
    {
        Debug.LogError("Raising event for extra class value " + reward);
        // The toast depends only on the objective class. For any class other than "Time" or
        // "Moves", no toast is shown but the grant is still applied.
        if (LevelData.Instance.objectives.objectiveClass.Equals("Time"))
        {
            GameObject.Find("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.TimeAdded");
        }
        else if(LevelData.Instance.objectives.objectiveClass.Equals("Moves"))
        {
            GameObject.Find("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.MovesAdded");
        }
        extraChancesCountPerLvl++;

        // Sound is on by default: an unset or empty isSoundOn preference counts as on, as does
        // "true". Any other stored value skips the clip.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) ||
            PlayerPrefs.GetString("isSoundOn").Equals("true"))
        {
            audioSource.clip = instance.GetComponent<GamePlaySounds>().successfullPurchaseSoundClip;
            audioSource.Play();
        }

        // Returning to PLAYMODE and setting touch through the property (which raises
        // OnPowerUpsEnabledDisabledEvent) reopens input once the new count is shown.
        CURRENTMODE = GameModes.PLAYMODE;
            totalMoves = reward;
            movesText.text = string.Empty + totalMoves;

        updateMoves(totalMoves);
            CanTouchTheCell = true;
    }

   
    /// <summary>
    /// Resets per-level state before a board is built. Collections are replaced with new instances
    /// rather than cleared, and score, target, stars, mode and the grant count go back to their
    /// starting values.
    /// </summary>
    private void intialiseVaribles()
    {
        blockedCells = null;
        LineBlockerCells = null;
        elementsToGenerate = null;

        totalElements = null;
        objecivesArray = null;
        lineBlockers = null;
        levelData = null;
        movingCount = 0;

        tilesArr = new ConnectorItem[7, 7];
        blockedCells = new ArrayList();
        LineBlockerCells = new ArrayList();
        elementsToGenerate = new ArrayList();
        toGenerate = null;

        totalElements = new ArrayList();
        objecivesArray = new ArrayList();
        lineBlockers = new ArrayList();
        levelData = new int[7, 7];

        currentScore = 0;
        targetScore = 0;
        starsEarned = 0;

        targetScorereached = false;

        obst1Coll = false;
        obst2Coll = false;

        CURRENTMODE = GameModes.PLAYMODE;
        extraChancesCountPerLvl = 0;
        // The level number is the second whitespace-separated word of levelName; for example,
        // "Level 12" yields 12. A name with fewer than two words, or a non-numeric second word,
        // makes this line throw.
        levelNo = Convert.ToInt16(LevelData.Instance.levelName.Split()[1]);

        // Level 1 starts the tutorial: it sets up a horizontal swipe demo between cells (3,2) and
        // (4,2), plays the HOR hand animation and shows the localized "Swipe" text.
        if (levelNo == 1)
        {
            currDemo = DemoModes.HORIZ;
            demoPoints[0] = new CellPoint(3, 2);
            demoPoints[1] = new CellPoint(4, 2);

            swipeHand.SetActive(true);
            swipeHand.GetComponent<Animator>().SetTrigger("HOR");
            tutorialText.SetActive(true);
            tutorialText.GetComponent<Text>().text = LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"), "Swipe");
        }
    }

    /// <summary>
    /// Converts LevelData.boardFormation into levelData, then into cells. All 49 keys from "0" to
    /// "48" (index y*7 + x) must be present, because the dictionary indexer throws on a missing
    /// key.
    /// </summary>
    public void ranDomGrid()
    {
        objecivesArray.Clear();
        LineBlockerCells.Clear();
        lineBlockers.Clear();
        lineBlockersNames.Clear();
       
        Pairs = new Dictionary<int, List<ConnectorItem>>();
        SpecialPair = new ArrayList();
        Dictionary<string, List<int>> _dictBoardForm = LevelData.Instance.boardFormation;
        for (int y = 0; y < 7; y++)
        {
            for (int x = 0; x < 7; x++)
            {
                int index = y*7 + x;
                List<int> boardFormListPerCell = _dictBoardForm[index.ToString()];
                // For a one-entry list, 99 maps to 0 and any other single value leaves that
                // levelData entry unchanged.
                if (boardFormListPerCell.Count == 1)
                {
                    int _boardFormNum = boardFormListPerCell[0];
                    if (_boardFormNum == 99)
                    {
                        levelData[y, x] = 0;
                    }
                }
                else if (boardFormListPerCell.Count >= 2)
                {
                    bool isCollectorOrLayer = true;
                    foreach (int _boardFormNum in boardFormListPerCell)
                    {
                        if (_boardFormNum != 99)
                        {
                            isCollectorOrLayer = false;
                        }
                    }
                    if (isCollectorOrLayer)
                    {
                        levelData[y, x] = 0;
                    }
                    else
                    {
                        levelData[y, x] = boardFormListPerCell[1];
                    }
                }
            }
        }

        updateMovesAndScore();
        generateProbability();

        //Assigning Random Types for Each Sprtie Randomly.  
        for (int row = 0; row < 7; row++)
        {
            for (int col = 0; col < 7; col++)
            {
                cells[row, col] = new Cell();
                // Note the transposition: cells[row, col] takes levelData[col, row], which is what
                // makes cells indexed [x, y].
                int _tmpCellValue = levelData[col, row];
                // A value of 0 passes 0 to FnSetRandomCellType and 99 passes 5 with the flag true.
                // townpart is assigned directly without that call, and any other value is passed
                // on with the flag false.
                if (_tmpCellValue == 0)
                {
                    cells[row, col].FnSetRandomCellType(0, false);
                }
                else if (_tmpCellValue == 99)
                {
                    cells[row, col].FnSetRandomCellType(5, true);
                }
                else if (_tmpCellValue == (int)CellData.TileTypes.townpart)
                {
                    cells[row, col].cellType = CellData.TileTypes.townpart;
                }
                else
                {
                    cells[row, col].FnSetRandomCellType(_tmpCellValue, false);
                }
            }
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Builds the visual board from cells and levelData, so ranDomGrid must have run first. It
    /// starts FnHandleGameStart only after all items, lock graphics and line blockers exist.
    /// </summary>
    public void addItemsOnGrid()
    {
        // Scale follows the aspect ratio as width/height × 1.5; a 1080×1920 screen gives 0.5625 ×
        // 1.5 ≈ 0.84.
        float scale = (Screen.width / (Screen.height * 10.0f)) * 15.0f;
        gameBoard = new GameObject();
        gameBoardBG = Instantiate(Resources.Load("Prefabs/BGGamePlay")) as GameObject;
        gameBoardBG.name = gameBoardBG.name.Replace("(Clone)", "");
        gameBoard.transform.localScale = new Vector3(scale, scale, 1.0f);
        gameBoardBG.transform.localScale = new Vector3(scale, scale, 1.0f);

        // The vertical offset depends on height/width. Ratios up to 1.5 use -0.42, exactly 1.6
        // (such as 1920 high by 1200 wide) uses -0.66, and anything else uses -0.75. The
        // background always sits 0.25 further along z than the board.
        if (((float) Screen.height/Screen.width) <= 1.5f)
        {

            gameBoard.transform.position = new Vector3(0f, -0.42f, 0f);
            gameBoardBG.transform.position = new Vector3(0f, -0.42f, 0.25f);
        }
        else if (((float) Screen.height/Screen.width) == 1.6f)
        {
            gameBoard.transform.position = new Vector3(0f, -0.66f, 0f);
            gameBoardBG.transform.position = new Vector3(0f, -0.66f, 0.25f);
        }
        else
        {
            gameBoard.transform.position = new Vector3(0f, -0.75f, 0f);
            gameBoardBG.transform.position = new Vector3(0f, -0.75f, 0.25f);
        }

        // row is passed as addItemOnGrid's x, so items are created one column at a time.
        for (int row = 0; row < 7; row++)
        {
            for (int col = 0; col < 7; col++)
            {
                addItemOnGrid(row, col);
            }
        }
        // Locks and line blockers look items up through tilesArr, so they are added only after
        // every item has been registered.
        addSecondObstacleOnElemnt();

        addLineBlockers();
        StartCoroutine(FnHandleGameStart());
    }

    /// <summary>
    /// Creates the scene item for cell (x, y), named with the prefab name plus x and y (the suffix
    /// "34" for (3,4)). It loads the sprite from AliIcons using the numeric cell type and registers
    /// the item in tilesArr; if no sprite is found, the prefab's default is kept.
    /// </summary>
    private void addItemOnGrid(int x, int y)
    {
        int _tmpCellValue = (int) cells[x, y].cellType;
        string path = "AliIcons/" + _tmpCellValue;
        Sprite itemSprite = Resources.Load(path, typeof (Sprite)) as Sprite;
        GameObject cellItem = Instantiate(cellItemPrefab);
        cellItem.name = cellItem.name.Replace("(Clone)", "") + x + "" + y;
        cellItem.transform.parent = gameBoard.transform;

        if (itemSprite != null)
        {
            cellItem.GetComponentInChildren<SpriteRenderer>().sprite = itemSprite;
        }

        cellItem.transform.localScale = Vector3.one*scalePerItem;
        // Same position formula as getPoistion, but at z = 1.
        cellItem.transform.localPosition = new Vector3(-2.64f + (cellWidth*x), 2.64f + (cellHeight*-y), 1f);
        ConnectorItem connectorItem = cellItem.GetComponent<ConnectorItem>();
        connectorItem.target = this.gameObject;
        connectorItem.cell = cells[x, y];
        connectorItem.point = new CellPoint(x, y);
        tilesArr[x, y] = connectorItem;

        //Add Collector Sprite
        if (_tmpCellValue == (int)CellData.TileTypes.block)
        {
            // Block cells take their graphic from levelData[y, x] (row-first order) and show it on
            // a separate block object, so the item's own sprite is cleared.
            string pathCollector = "AliIcons/" + levelData[y, x];
            itemSprite = Resources.Load(pathCollector, typeof (Sprite)) as Sprite;
            cellItem.GetComponentInChildren<SpriteRenderer>().sprite = null;
            addBlock(x, y, itemSprite, levelData[y, x]);
        }
        // Both 99 and Empty end as an Empty cell with no sprite. An empty slot in row 0 also gets
        // createNewItemSprite called on it.
        if (_tmpCellValue == 99 || _tmpCellValue == (int)CellData.TileTypes.Empty)
        {
            connectorItem.cell.cellType = CellData.TileTypes.Empty;
            connectorItem.GetComponentInChildren<SpriteRenderer>().sprite = null;
            if (connectorItem.point.y == 0) connectorItem.createNewItemSprite();
        }
    }

    /// <summary>
    /// Second pass over boardFormation that decorates items that already exist. A first entry of 54
    /// or 55 is copied to jellyType. In lists of three or more entries, an entry equal to 40 locks
    /// the item and lays a lock graphic over it; of the values 6 to 42 that pass the range test,
    /// only 40 has an effect.
    /// </summary>
    private void addSecondObstacleOnElemnt()
    {
        Dictionary<string, List<int>> _dictBoardForm = LevelData.Instance.boardFormation;
        for (int y = 0; y < 7; y++)
        {
            for (int x = 0; x < 7; x++)
            {
                // Key y*7 + x addresses tilesArr[x, y]; for example, key "23" is column 2, row 3.
                int index = y*7 + x;
                List<int> boardFormListPerCell = _dictBoardForm[index.ToString()];
                if (boardFormListPerCell.Count >= 2)
                {
                    int _boardFormNum = boardFormListPerCell[0];
                    if (_boardFormNum == 54 || _boardFormNum == 55)
                    {
                        var connectorItem = tilesArr[x, y];
                        connectorItem.jellyType = _boardFormNum;
                    }
                }
                if (boardFormListPerCell.Count >= 3)
                {
                    foreach (var _boardFormNum in boardFormListPerCell)
                    {
                        if (_boardFormNum > 5 && _boardFormNum <= 42)
                        {
                            if (_boardFormNum == 40)
                            {
                                var connectorItem = tilesArr[x, y];
                                connectorItem.isLocked = true;
                                LockedGem(connectorItem);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads cellBorderBlockerDict, whose keys are cell numbers and whose inner keys are sides. For
    /// each side, it passes addLineBlocker the two tiles that side separates, an orientation flag,
    /// a close flag and the raw value.
    /// </summary>
    private void addLineBlockers()
    {
        foreach (KeyValuePair<string, Dictionary<string, int>> _keyValue in LevelData.Instance.cellBorderBlockerDict)
        {
            CellPoint point;
            point = new CellPoint();

            // Converts the cell number to coordinates; 23 gives x = 2, y = 3.
            int _cellNo = Convert.ToInt16(_keyValue.Key);
            point.x = _cellNo%7;
            point.y = _cellNo/7;
            foreach (KeyValuePair<string, int> _lineBlocker in _keyValue.Value)
            {
                // A value of 5 is passed with the close flag false, and every other value with it
                // true.
                bool _isCloseBlocker = true;
                if (_lineBlocker.Value == 5)
                {
                    _isCloseBlocker = false;
                }
                // Sides are 0 top, 1 bottom, 2 left and 3 right. Top and bottom pass the lower
                // tile first with the flag false; left and right pass the right-hand tile first
                // with the flag true. A side on the board edge gets null from FindTileAt, such as
                // the top of row 0.
                switch (Convert.ToInt16(_lineBlocker.Key))
                {
                    case 0:
                    {
                        print(_keyValue.Key + "   Top : (----------------------------");
                        ConnectorItem oneItem = FindTileAt(new CellPoint(point.x, point.y));
                        ConnectorItem twoItem = FindTileAt(new CellPoint(point.x, point.y - 1));

                        addLineBlocker(oneItem, twoItem, false, _isCloseBlocker, _lineBlocker.Value);
                    }
                        break;
                    case 1:
                    {
                        print(_keyValue.Key + "   Bottom : (----------------------------");
                        ConnectorItem oneItem = FindTileAt(new CellPoint(point.x, point.y + 1));
                        ConnectorItem twoItem = FindTileAt(new CellPoint(point.x, point.y));

                        addLineBlocker(oneItem, twoItem, false, _isCloseBlocker, _lineBlocker.Value);
                    }
                        break;
                    case 2:
                    {
                        print(_keyValue.Key + "   Left : (----------------------------");
                        ConnectorItem oneItem = FindTileAt(new CellPoint(point.x, point.y));
                        ConnectorItem twoItem = FindTileAt(new CellPoint(point.x - 1, point.y));

                        addLineBlocker(oneItem, twoItem, true, _isCloseBlocker, _lineBlocker.Value);
                    }
                        break;
                    case 3:
                    {
                        print(_keyValue.Key + "   Right : (----------------------------");
                        ConnectorItem oneItem = FindTileAt(new CellPoint(point.x + 1, point.y));
                        ConnectorItem twoItem = FindTileAt(new CellPoint(point.x, point.y));

                        addLineBlocker(oneItem, twoItem, true, _isCloseBlocker, _lineBlocker.Value);
                    }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Shows the level number and copies the objective class and its value into MoveOrTime and
    /// totalMoves. It then picks the moves or time icon for the current language. Only EN and HI
    /// are mapped, so other languages or classes leave path null.
    /// </summary>
    private void updateMovesAndScore()
    {
        GameObject.FindWithTag("LevelNo").GetComponent<Text>().text = string.Empty + LevelData.Instance.levelName.Split()[1];
        MoveOrTime = LevelData.Instance.objectives.objectiveClass;
        totalMoves = LevelData.Instance.objectives.objectiveClassValue;

        string path = null;
        if (MoveOrTime.Equals("Moves"))
        {
            if (PlayerPrefs.GetString("SLanguageL").Equals("EN"))
            {
                path = "AliIcons/MovesImage";
            }
            else if (PlayerPrefs.GetString("SLanguageL").Equals("HI"))
            {
                path = "AliIcons/MovesImageH";
            }
        }
        else if (MoveOrTime.Equals("Time"))
        {
            if (PlayerPrefs.GetString("SLanguageL").Equals("EN"))
            {
                path = "AliIcons/TimeImage";
            }
            else if (PlayerPrefs.GetString("SLanguageL").Equals("HI"))
            {
                path = "AliIcons/TimeImageH";
            }
        }
        Sprite _movesSprite = Resources.Load(path, typeof (Sprite)) as Sprite;
        GameObject.FindWithTag("MovesImage").GetComponent<Image>().sprite = _movesSprite;
        movesText.text = string.Empty + totalMoves;

        updateMoves(totalMoves);
        updateGameScore(currentScore);
    }

    /// <summary>
    /// Turns an existing item into a type-12 block. It first adds the block, then records the
    /// item's former cell type on it through FindBlockAt, and only afterwards marks the cell as
    /// block, so previousCellType keeps the old type.
    /// </summary>
    public void AddCollectorItem(ConnectorItem item)
    {
        string path = "AliIcons/12" ;
        Sprite itemSprite = Resources.Load(path, typeof (Sprite)) as Sprite;
        instance.addBlock(item.point.x, item.point.y, itemSprite, 12);
        BlockManager block = FindBlockAt(item.point);
        block.previousCellType = (int) item.cell.cellType;
        item.cell.cellType = CellData.TileTypes.block;
    }

    /// <summary>
    /// Creates a block object at (x, y) at z = 0 and registers it in blockedCells with its point
    /// and type. Type 20 makes both the block sprite and the background tile named gameBoardBG.name
    /// + "BG" + x + y fully transparent. That background object must exist, since GameObject.Find
    /// returns null otherwise.
    /// </summary>
    public void addBlock(int x, int y, Sprite sprite, int blockTy)
    {
        GameObject blockObject = Instantiate(Resources.Load("Prefabs/Block")) as GameObject;
        blockObject.name = blockObject.name.Replace("(Clone)", "") + x + "" + y;
        blockObject.transform.parent = gameBoard.transform;
        blockObject.GetComponent<SpriteRenderer>().sprite = sprite;
        blockObject.transform.localScale = Vector3.one*0.5f;;
        blockObject.transform.localPosition = new Vector3(-2.64f + (x*cellWidth), 2.64f + (-y*cellHeight), 0f);
        BlockManager block = blockObject.GetComponent<BlockManager>();
        blockedCells.Add(block);
        block.blockPoint = new CellPoint(x, y);
        block.blockType = blockTy;
        if (blockTy == 20)
        {
            block.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0f);
            string spriteName = gameBoardBG.name + "BG" + x + "" + y;
            GameObject.Find(spriteName).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0f);
        }
    }

    /// <summary>
    /// Places a lock graphic (sprite 40) over the item using the block prefab. It copies the item's
    /// scale and position but sets z to -0.01, and stores the object on the item as gemLock. The
    /// lock is not added to blockedCells, so FindBlockAt and removeBlockOnGrid never see it.
    /// </summary>
    public void LockedGem(ConnectorItem gemLockedItem)
    {
        GameObject gemObject = Instantiate(Resources.Load("Prefabs/Block")) as GameObject;
        gemObject.name = gemObject.name.Replace("(Clone)", "") + gemLockedItem.point.x + "" + gemLockedItem.point.y;
        gemObject.transform.parent = gameBoard.transform;
        string pathCollector = "AliIcons/" + 40;
        Sprite itemSprite = Resources.Load(pathCollector, typeof (Sprite)) as Sprite;
        gemObject.GetComponent<SpriteRenderer>().sprite = itemSprite;

        Vector3 posOfGemFOrlock = gemLockedItem.transform.localPosition;
        posOfGemFOrlock.z = -0.01f;
        gemObject.transform.localScale = gemLockedItem.transform.localScale;
        gemObject.transform.localPosition = posOfGemFOrlock;
        gemLockedItem.isLocked = true;
        gemLockedItem.gemLock = gemObject;
    }

    /// <summary>
    /// Linear search of blockedCells that returns the first block whose blockPoint equals point, or
    /// null if none does.
    /// </summary>
    private BlockManager FindBlockAt(CellPoint point)
    {
        foreach (BlockManager item in blockedCells)
        {
            if (item.blockPoint.Equals(point))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Only blocks registered in blockedCells are handled. Types 31, 32 and 33 stay on the board
    /// untouched. Any other block is replaced by a new item, with noAddScore set beforehand, and is
    /// then unregistered and destroyed.
    /// </summary>
    public void removeBlockOnGrid(BlockManager block)
    {
        if (blockedCells.Contains(block))
        {
            ConnectorItem connectorItem = FindTileAt(block.blockPoint);
            if (block.blockType != 31 && block.blockType != 32 && block.blockType != 33)
            {
                connectorItem.noAddScore = true;
                connectorItem.CreateNewitem();
                blockedCells.Remove(block);
                Destroy(block.gameObject);
            }
        }
    }

    /// <summary>
    /// Swaps two items in both cells and tilesArr and swaps their points, so each slot agrees with
    /// the item it holds. Each item keeps its own Cell, which travels with it. An empty item that
    /// lands in row 0 gets createNewItemSprite.
    /// </summary>
    private void exchangeCells(ConnectorItem a, ConnectorItem b)
    {
        CellPoint aPt = a.point;
        CellPoint bPt = b.point;

        Cell temp = cells[aPt.x, aPt.y];
        cells[aPt.x, aPt.y] = cells[bPt.x, bPt.y];
        cells[bPt.x, bPt.y] = temp;

        ConnectorItem tmpConItem = tilesArr[aPt.x, aPt.y];
        tilesArr[aPt.x, aPt.y] = tilesArr[bPt.x, bPt.y];
        tilesArr[bPt.x, bPt.y] = tmpConItem;

        a.point = bPt;
        b.point = aPt;
        if (a.cell.IsEmpty && a.point.y == 0) a.createNewItemSprite();
        if (b.cell.IsEmpty && b.point.y == 0) b.createNewItemSprite();
    }

    /// <summary>
    /// Draws without replacement from a copy of elementsToGenerate. With ["a","b","c"], three calls
    /// return each element once in random order and the fourth call starts a new copy. If
    /// elementsToGenerate is empty, the result is null.
    /// </summary>
    public string getNewElement()
    {
        if (toGenerate == null)
        {
            toGenerate = new ArrayList(elementsToGenerate);
        }
        string item = null;
        if (toGenerate.Count > 0)
        {
            int index = Random.Range(0, toGenerate.Count);
            item = (string) toGenerate[index];
            toGenerate.Remove(toGenerate[index]);
        }

        // Resetting to null once the bag is empty makes the next call refill it.
        if (toGenerate.Count <= 0)
        {
            toGenerate = null;
        }
        return item;
    }

    //return sprite with String path name
    public Sprite getSprite(int type)
    {
        string path = "AliIcons/" + type;
        return Resources.Load(path, typeof (Sprite)) as Sprite;
    }

    /// <summary>
    /// Returns the 1-based position in totalElements, or 0 when the element is absent; with
    /// ["r","g"], "g" gives 2.
    /// </summary>
    public int getElementType(string element)
    {
        int x = 0;
        if (totalElements.Contains(element))
        {
            x = totalElements.IndexOf(element) + 1;
        }
        return x;
    }

    /// <summary>
    /// Runs one settling pass by calling moveToCell for every cell, column by column and top row
    /// first within each column. It repeats the pass while movingCount is above zero. movingCount
    /// is not changed here, so the repetition ends only when another update brings it to zero.
    /// </summary>
    private IEnumerator moveGridsDown()
    {
        // WaitForSeconds(0) yields, so each pass resumes on a later frame.
        yield return new WaitForSeconds(0);
        bool updateAgain = false;
        bool stratAgain = false;
        for (int col = 0; col < 7; col++)
        {
            for (int row = 0; row < 7; row++)
            {
                updateAgain = moveToCell(col, row);
                if (updateAgain)
                {
                    if (!stratAgain)
                    {
                        stratAgain = true;
                    }
                }
            }
        }

        if (movingCount > 0)
        {
            yield return StartCoroutine(moveGridsDown());
        }
    }

    /// <summary>
    /// Board-local position of (x, y) at z = 0, with row 0 at the top; (0, 6) gives (-2.64, -2.64).
    /// </summary>
    public Vector3 getPoistion(int x, int y)
    {
        return new Vector3(-2.64f + (cellWidth*x), 2.64f + (-y*cellHeight), 0);
    }


    /// <summary>
    /// Settles one slot. It returns true at once if the item is moving, is locked, or is empty but
    /// can be fed from above. Otherwise, an unblocked item away from its slot is animated there
    /// with updateToNextGrid, and a resting item tries checkForNextCell to fall further.
    /// </summary>
    private bool moveToCell(int x, int y)
    {
        bool updateAgain = false;
        Vector3 position = new Vector3(-2.64f + (cellWidth*(x)), 2.64f + (y*-cellHeight));
        ConnectorItem obj = tilesArr[x, y];

        // && binds tighter than ||, so this reads: moving, or (empty and feedable), or locked.
        if (obj._moving || (obj.cell.IsEmpty
                            && CheckForDropMode(obj) != DROPMODE.NONE
                            ||
                            obj.isLocked))
        {
            return true;
        }
        float dist = 0;
        if (obj)
        {
            dist = Vector3.Distance(obj.transform.localPosition, position);
        }
        Cell curCell = cells[x, y];
        if (dist > 0)
        {
            if (curCell.hasBlock == false)
            {
                obj.updateToNextGrid(position);
                updateAgain = true;
            }
        }
        else
        {
            ConnectorItem oneUpObj = FindTileAt(new CellPoint(x, y));
            if (curCell.hasBlock == false && !oneUpObj._moving)
            {
                updateAgain = checkForNextCell(new CellPoint(x, y));
            }
        }

        return updateAgain;
    }

    /// <summary>
    /// Decides whether an item's slot can receive a falling tile, and from which direction. Blocked
    /// or locked gives NONE, and row 0 gives TOP. Otherwise it recurses upward and returns TOP,
    /// TOPLEFT or TOPRIGHT for the first of above, above-left and above-right that can itself be
    /// fed and has no line toward this item. Each call is one row higher, so recursion ends by row
    /// 0.
    /// </summary>
    public DROPMODE CheckForDropMode(ConnectorItem item)
    {
        DROPMODE dropMode = DROPMODE.NONE;
        if (item.cell.hasBlock || item.isLocked)
        {
            return dropMode;
        }

        ConnectorItem oneUpObj = FindTileAt(item.point.x, item.point.y - 1);
        if (oneUpObj == null ||
            item.point.y == 0)
        {
            dropMode = DROPMODE.TOP;
            return dropMode;
        }
        else if (CheckForDropMode(oneUpObj) != DROPMODE.NONE
                 && !checkIfLineExistBetweentwoCells(item, oneUpObj) // Top
            )
        {
            dropMode = DROPMODE.TOP;
            return dropMode;
        }

        // Example: for (3,2) under a block at (3,1), the cell above gives NONE, so (2,1) is tried.
        // If (2,1) is free, it reaches row 0 and counts as TOP, which makes (3,2) TOPLEFT. At x =
        // 0, FindTileAt returns null here and the branch is skipped.
        ConnectorItem oneUpLeftObj = FindTileAt(item.point.x - 1, item.point.y - 1);
        if (oneUpLeftObj != null &&
            CheckForDropMode(oneUpLeftObj) != DROPMODE.NONE &&
            !checkIfLineExistBetweentwoCells(item, oneUpLeftObj) // Top-Left
            )
        {
            dropMode = DROPMODE.TOPLEFT;
            return dropMode;
        }
        ConnectorItem oneUpRightObj = FindTileAt(item.point.x + 1, item.point.y - 1);
        if (oneUpRightObj != null &&
            CheckForDropMode(oneUpRightObj) != DROPMODE.NONE &&
            !checkIfLineExistBetweentwoCells(item, oneUpRightObj) // Top-Right
            )
        {
            dropMode = DROPMODE.TOPRIGHT;
            return dropMode;
        }

        return dropMode;
    }

    /// <summary>
    /// Tries to move the resting item at point one step down. Empty items and the bottom row return
    /// false. The first choice is the slot directly below, which must be empty, unblocked, unlocked
    /// and not separated by a line. If that fails, it tries below-right and then below-left,
    /// swapping with that empty slot.
    /// </summary>
    public bool checkForNextCell(CellPoint point)
    {
        bool updateAgain = false;
        if (point.y + 1 < 7)
        {
            ConnectorItem obj = tilesArr[point.x, point.y];

            if (obj.cell.IsEmpty)
            {
                return updateAgain;
            }
            else
            {
                ConnectorItem oneDownObj = tilesArr[point.x, point.y + 1];
                bool lineBelow = checkIfLineExistBetweentwoCells(obj, oneDownObj);
                if (oneDownObj.cell.IsEmpty && !oneDownObj.cell.hasBlock
                    && !lineBelow
                    &&
                    !oneDownObj.isLocked
                    )
                {
                    {
                        // After the swap, both items are settled again; updateAgain keeps only the
                        // second call's result.
                        exchangeCells(obj, oneDownObj);
                        updateAgain = moveToCell(obj.point.x, obj.point.y);
                      
                        updateAgain = moveToCell(oneDownObj.point.x, oneDownObj.point.y);
                        return updateAgain;
                    }
                }
                else
                {
                    // A slide into (x+1, y+1) needs that slot empty and unblocked, and no line
                    // between the item and its right neighbour. The right neighbour must also be
                    // unable to feed the slot, or the column above the target must be obstructed
                    // (checkForBlockIfAnyUp). Obstructions that count are a block, a lock, or a
                    // line above or below the neighbour.
                    if (point.x + 1 < 7)
                    {
                        ConnectorItem rightObj = tilesArr[point.x + 1, point.y];
                        ConnectorItem rightDownObj = tilesArr[point.x + 1, point.y + 1];
                        if (rightDownObj.cell.IsEmpty && !rightDownObj.cell.hasBlock
                            && !checkIfLineExistBetweentwoCells(obj, rightObj) // Left-Right
                            )
                        {
                            if (rightObj.cell.hasBlock ||
                                rightObj.isLocked ||
                                rightObj.cell.IsEmpty ||
                                checkIfLineExistBetweentwoCells(rightObj, rightDownObj)
                                )
                            {
                                if (rightDownObj.cell.IsEmpty && !rightDownObj.cell.hasBlock)
                                {
                                    bool blocker = checkIfLineExistBetweentwoCells(rightObj, rightDownObj);
                                    bool blockerUpwards = false;
                                    if (point.y - 1 >= 0)
                                    {
                                        blockerUpwards = checkIfLineExistBetweentwoCells(rightObj,
                                            FindTileAt(point.x + 1, point.y - 1));
                                    }
                                    bool blockHigher = checkForBlockIfAnyUp(new CellPoint(point.x + 1, point.y + 1));
                                    if (rightObj.cell.hasBlock ||
                                        blocker ||
                                        blockerUpwards ||
                                        rightObj.isLocked ||
                                        blockHigher
                                        )
                                    {
                                        // A line under the item together with a line under the
                                        // right neighbour cancels the slide.
                                        if (lineBelow && blocker)
                                        {
                                            return updateAgain;
                                        }
                                        else
                                        {
                                            exchangeCells(obj, rightDownObj);
                                            updateAgain = moveToCell(obj.point.x, obj.point.y);
                                            updateAgain = moveToCell(rightDownObj.point.x, rightDownObj.point.y);
                                            return updateAgain;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Mirror of the right-hand case for (x-1, y+1). Right is tried first, so it
                    // wins when both slides are possible. Here the first line test is between the
                    // item and leftDownObj rather than the side neighbour.
                    if (point.x - 1 >= 0)
                    {
                        ConnectorItem leftObj = tilesArr[point.x - 1, point.y];
                        ConnectorItem leftDownObj = tilesArr[point.x - 1, point.y + 1];
                        if (leftDownObj.cell.IsEmpty && !leftDownObj.cell.hasBlock
                            && !checkIfLineExistBetweentwoCells(obj, leftDownObj) // Top-Left Check
                            )
                        {
                            if (leftObj.cell.hasBlock ||
                                leftObj.isLocked ||
                                leftObj.cell.IsEmpty
                                ||
                                checkIfLineExistBetweentwoCells(leftObj, leftDownObj) // Left-Right
                                )
                            {
                                if (leftDownObj.cell.IsEmpty && !leftDownObj.cell.hasBlock)
                                {
                                    Cell leftObjCell = cells[point.x - 1, point.y];
                                    bool blocker = false;
                                    if (point.y >= 0)
                                    {
                                        blocker = checkIfLineExistBetweentwoCells(leftObj, leftDownObj);
                                    }
                                    bool blockerUpwards = false;
                                    if ((point.y - 1 >= 0) && (point.x - 1 >= 0))
                                    {
                                        blockerUpwards = checkIfLineExistBetweentwoCells(leftObj,
                                            FindTileAt(point.x - 1, point.y - 1));
                                    }
                                    bool blockHigher = checkForBlockIfAnyUp(new CellPoint(point.x - 1, point.y + 1));
                                    if (leftObjCell.hasBlock ||
                                        blocker ||
                                        blockerUpwards ||
                                        leftObj.isLocked ||
                                        blockHigher
                                        )
                                    {
                                        if (lineBelow && blocker)
                                        {
                                            return updateAgain;
                                        }
                                        else
                                        {
                                            exchangeCells(obj, leftDownObj);
                                            updateAgain = moveToCell(leftDownObj.point.x, leftDownObj.point.y);
                                            updateAgain = moveToCell(obj.point.x, obj.point.y);
                                            return updateAgain;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return updateAgain;
    }

    /// <summary>
    /// Walks from point toward row 0 and returns true at the first cell above that is blocked or
    /// locked, or where FindLineAt finds a line between it and the cell below. Starting from row 0,
    /// nothing is checked and the result is false. From (4,3), it tests (4,2), (4,1) and (4,0) in
    /// that order.
    /// </summary>
    private bool checkForBlockIfAnyUp(CellPoint point)
    {
        int increment = -1;
        int currentY = point.y;
        CellPoint pointer;
        CellPoint prevPointer = point;
        bool blocker = false;
        while (true)
        {
            if ((currentY + increment) < 0)
            {
                break;
            }
            pointer = new CellPoint(point.x, currentY + increment);
            ConnectorItem connItem = FindTileAt(pointer);
            GameObject line = FindLineAt(pointer, prevPointer);
            if (connItem.cell.hasBlock ||
                connItem.isLocked ||
                line != null
                )
            {
                blocker = true;
                break;
            }
            prevPointer = pointer;
            currentY = currentY + increment;
        }

        return blocker;
    }

    /// <summary>
    /// Returns null for coordinates outside the 7×7 array, such as (-1, 2) or (3, 7), by catching
    /// the out-of-range exception. Neighbour lookups at the edges therefore need no bounds checks,
    /// and a slot that was never filled also yields null.
    /// </summary>
    public ConnectorItem FindTileAt(CellPoint point)
    {
        try
        {
            return tilesArr[point.x, point.y];
        }
        catch (IndexOutOfRangeException)
        {
            return null;
        }
    }

    /// <summary>
    /// Same as the CellPoint overload, but takes raw coordinates.
    /// </summary>
    public ConnectorItem FindTileAt(int x, int y)
    {
        try
        {
            return tilesArr[x, y];
        }
        catch (IndexOutOfRangeException)
        {
            return null;
        }
    }

    #endregion
}
