/*
 * Each instance is one tile on the match board. It keeps the tile's grid point, lock, special and
 * explode state, and turns clears into score, sound, animation and sprite changes through the
 * shared GameControll.instance. A clear enters through emptyCell, which either removes a lock,
 * promotes a pending special type, or calls FnDestroy. FnDestroy plays an animation and then
 * CreateNewitem resets the tile to Empty. Refill goes through createNewItemSprite and
 * updateToNextGrid, which keep GameControll.instance.movingCount raised while a tile moves.
 * OnMouseDown routes taps to hammer, bomb or swap handling, and updateBomb steps a bomb tile's
 * counter toward a failure that raises OnMovesBombTriggeredEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Holoville.HOTween;
using Object = UnityEngine.Object;
using System.Collections.Generic;

/// <summary>
/// Grid coordinate with x as column and y as row. As a struct, Equals compares both fields by
/// value, which OnMouseDown relies on when it checks demo points.
/// </summary>
public struct CellPoint 
{ 
	public int x;
	public int y;
	public CellPoint(int column,int row)
	{
		x = column;
		y = row;
	}
}

public class ConnectorItem : MonoBehaviour
{

    /// <summary>
    /// Static, so one subscriber hears from every tile. It is raised 0.75 s after a bomb-tile
    /// failure in updateBomb, and the null check there makes having no subscribers harmless.
    /// </summary>
    public static event Action OnMovesBombTriggeredEvent;

    /// <summary>
    /// Values are stored as ints in specialType, and the number also becomes the sprite suffix in
    /// "&lt;cellType&gt;_&lt;specialType&gt;". For example, CHOCOLATE on cell type 2 loads "…/2_3".
    /// </summary>
    public enum SpecialTilesType { NONE, STRIPEDHORIZONTAL, STRIPEDVERTICAL, CHOCOLATE, FIVE_1, SPECIALCROSS }
    public enum ExplodeLevel { LEVELZERO, LEVELONE, LEVELTWO }

    #region Connector Item Variables
    // Connector Item logical Attributes
    public Cell cell;
    public CellPoint point;
    public GameObject target;

    /// <summary>
    /// Set by updateToNextGrid and cleared by canMoveToGrid when the move finishes.
    /// </summary>
    public bool _moving = false;
    public GameObject gemLock;
    public bool isLocked = false;
    public int jellyType = 0;
    /// <summary>
    /// Counter stepped by updateBomb and reset to 0 whenever createNewItemSprite refills the tile.
    /// It picks the sprite "&lt;cellType&gt;_&lt;n&gt;" and the animator trigger "n".
    /// </summary>
    public int nextBombType = 0;

    public bool generated = false;

    public bool isSpecial;
    /// <summary>
    /// 0 is a plain tile. Creating 1 or 2 scores 40, 3 scores 120, 4 scores 400, and 5 scores 120
    /// with the shared sprite RenterixIcons/31. Tiles with 5 never count as IsFreeToMatch.
    /// </summary>
    public int specialType = (int)SpecialTilesType.NONE;
    /// <summary>
    /// Pending special type. When emptyCell runs on an unlocked tile, a nonzero value moves into
    /// specialType, so the tile turns special instead of being destroyed.
    /// </summary>
    public int isDouble = 0;
    /// <summary>
    /// Suppresses the 20 points in CreateNewitem for one clear only, because CreateNewitem resets
    /// it.
    /// </summary>
    public bool noAddScore;

    public bool explode = false;
    public int explodeLevel = (int)ExplodeLevel.LEVELZERO;
    public bool explodeLater = false;
    public int matchNo = 0;
    public DROPMODE dropMode;
    public AudioSource audioSource;
    public AudioSource elementsFallingAudioSource;

    #endregion

    #region Connector Item Graphical Attributes

    public SpriteRenderer spriteRenderer;

    #endregion
    /// <summary>
    /// Row index two above the top row, passed to getPoistion so new tiles start above the board.
    /// </summary>
    private int spawnRow = -2;
    /// <summary>
    /// Tween length in seconds for one move in updateToNextGrid.
    /// </summary>
    private float fallStepDuration = 0.075f;
    // Connector Item Animation Attribute

    #region Check only Point
    public int pointx=10;
    public int pointy=10;
    #endregion


    private void Update()
    {
        pointx = point.x;
        pointy = point.y;
    }

    #region Methods

    /// <summary>
    /// Only plain tiles get their sprite reloaded from the cell type. Special tiles keep whatever
    /// sprite they show.
    /// </summary>
    public void updateToSlectedCell(bool normalState)
    {
        int tileType = (int)cell.cellType;

        if((int)SpecialTilesType.NONE == specialType)
        {
            string path = "RenterixIcons/"+tileType;
            Sprite tmpSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
            spriteRenderer.sprite = tmpSprite;
        }
    }

    /// <summary>
    /// Handles one hit on this tile, and the result depends on state. A locked tile only loses its
    /// lock. An unlocked plain tile is destroyed. An unlocked tile with a special or pending double
    /// type is shown as that special tile instead.
    /// </summary>
    public void emptyCell()
    {
 
        // Locked branch. The tile stays on the board with 100 points for the lock, plus the
        // special creation score if specialType is set. For example, a locked STRIPEDHORIZONTAL
        // tile yields 100 + 40 = 140.
        if (isLocked && gemLock != null)
        {
            Destroy(gemLock);
            // An unset or empty "isSoundOn" preference counts as sound on; every sound in this
            // class uses the same check.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
            {
                audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().lockDestroyingSoundClip;
                audioSource.Play();
            }
			// animSprites is indexed [column, row], matching point.x and point.y.
			GameControll.instance.animSprites[point.x,point.y].SetActive(true);				
			GameControll.instance.animSprites[point.x,point.y].GetComponent<Animator>().SetTrigger("LockedGem");
			
			isLocked = false;
            GameControll.instance.updateGameScore (100L);

			if(specialType!=(int)SpecialTilesType.NONE)
			{
				isSpecial = true;
				string path;
				if(specialType == (int)SpecialTilesType.SPECIALCROSS){
                    path = "RenterixIcons/31";
                    GameControll.instance.updateGameScore(120);
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().match5CreationClip;
                        audioSource.Play();
                    }
				}else{
					path="RenterixIcons/"+(int)cell.cellType+"_"+specialType;
					if(specialType==(int)SpecialTilesType.STRIPEDHORIZONTAL || specialType == (int)SpecialTilesType.STRIPEDVERTICAL){
                        if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                        {
                            audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().match4CreationSoundClip;
                            audioSource.Play();
                        }
                        GameControll.instance.updateGameScore(40);
					}else
						if(specialType==(int)SpecialTilesType.CHOCOLATE){
                            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                            {
                                audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().matchLCreationClip;
                                audioSource.Play();
                            }
                            GameControll.instance.updateGameScore(120);
                        }else
						if(specialType==(int)SpecialTilesType.FIVE_1)
						{
                            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                            {
                                audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().match6CreationClip;
                                audioSource.Play();
                            }
                            GameControll.instance.updateGameScore(400);
						}
				}
				
				Sprite tmpSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
				spriteRenderer.sprite = tmpSprite;
                // During GAMEOVER a newly revealed special tile is handed straight to
                // GameControll's destruction check, run as a coroutine on this tile.
                if(GameControll.instance.CURRENTMODE == GameModes.GAMEOVER && isSpecial)
                {
                    StartCoroutine(GameControll.instance.fnCheckingForObjectsToBeDestroyed(this));
                }
			}
		}else{
			// Promotion of a pending double. For example, isDouble 3 with specialType 0 becomes a
			// CHOCOLATE tile scoring 120, and isDouble is cleared, so the next hit destroys it.
			if(isDouble!=0){
				specialType = isDouble;
				isDouble = 0;
			}
			
			if(specialType==(int)SpecialTilesType.NONE){
				FnDestroy(false);
			}else{
				isSpecial = true;
				string path;
				if(specialType == (int)SpecialTilesType.SPECIALCROSS){
					path = "RenterixIcons/31";
                    GameControll.instance.updateGameScore(120);
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().match5CreationClip;
                        audioSource.Play();
                    }
				}else{
					path="RenterixIcons/"+(int)cell.cellType+"_"+specialType;
					if(specialType==(int)SpecialTilesType.STRIPEDHORIZONTAL || specialType == (int)SpecialTilesType.STRIPEDVERTICAL){
                        if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                        {
                            audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().match4CreationSoundClip;
                            audioSource.Play();
                        }
                        GameControll.instance.updateGameScore(40);
					}else
						if(specialType==(int)SpecialTilesType.CHOCOLATE){
                            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                            {
                                audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().matchLCreationClip;
                                audioSource.Play();
                            }
                            GameControll.instance.updateGameScore(120);
                        }else
						if(specialType==(int)SpecialTilesType.FIVE_1)
						{
                            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                            {
                                audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().match6CreationClip;
                                audioSource.Play();
                            }
                            GameControll.instance.updateGameScore(400);
						}
				}				
				Sprite tmpSprite = Resources.Load(path, typeof(Sprite)) as Sprite;

				spriteRenderer.sprite = tmpSprite;
                if (GameControll.instance.CURRENTMODE == GameModes.GAMEOVER && isSpecial)
                {
                    StartCoroutine(GameControll.instance.fnCheckingForObjectsToBeDestroyed(this));
                }
			}
		}
    }

    /// <summary>
    /// The animation runs only when the cell is not already Empty. The reset through CreateNewitem
    /// happens in every case, including its score.
    /// </summary>
    public void FnDestroy(bool movesBomb)
    {
		if(cell.cellType!=CellData.TileTypes.Empty)
		{
			GameControll.instance.animSprites[point.x,point.y].SetActive(true);
			// movesBomb picks the bomb animation and sound; otherwise a smoke animation plays with
			// the overlay color first set to white.
			if(movesBomb){
				GameControll.instance.animSprites[point.x,point.y].GetComponent<Animator>().SetTrigger("BombDestroy");
				if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
				{
					audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().rahulDestroyingSoundClip;
					audioSource.Play();
				}
			}
			else{
				GameControll.instance.animSprites[point.x,point.y].GetComponent<Image>().color = Color.white;
				GameControll.instance.animSprites[point.x,point.y].GetComponent<Animator>().SetTrigger("Smoke");
			}
		
		}
       
        CreateNewitem();
	}



	/// <summary>
	/// Adds 20 unless noAddScore is set, even when the cell was already Empty. Clears all special
	/// and explode state. Only the top row (y 0) spawns a replacement here; other rows stay Empty.
	/// </summary>
	public void CreateNewitem()
	{
		if (!noAddScore)
			GameControll.instance.updateGameScore (20L);
		cell.cellType = CellData.TileTypes.Empty;
        spriteRenderer.sprite = null;
		isSpecial = false;
		specialType=(int)SpecialTilesType.NONE;
		isDouble = 0;
		explode = false;
		explodeLevel = (int)ExplodeLevel.LEVELZERO;
        noAddScore = false;

        // Only the top row refills itself here. Lower rows stay Empty until other code fills them.
        if (point.y == 0)
        {
            createNewItemSprite();
        }
    }

	/// <summary>
	/// Turns the tile into a block and drops all special state. The sprite is cleared through the
	/// first child SpriteRenderer rather than the spriteRenderer field.
	/// </summary>
	public void minonChange()
	{
		cell.cellType = CellData.TileTypes.block;
		specialType=(int)SpecialTilesType.NONE;
		isDouble = 0;
		isSpecial = false;		
        GetComponentInChildren<SpriteRenderer>().sprite = null;
	}

	/// <summary>
	/// Raises movingCount for each call, and canMoveToGrid lowers it again. An empty cell jumps to
	/// pos and finishes at once; otherwise HOTween tweens localPosition and finishes on completion.
	/// The count therefore returns to its earlier value after every move.
	/// </summary>
	public void updateToNextGrid(Vector3 pos) 
	{
        _moving = true;
        GameControll.instance.movingCount++;
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
        {
            elementsFallingAudioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().elementsFallingSoundClip;
            elementsFallingAudioSource.Play();
        }
        if (cell.IsEmpty)
        {
            transform.localPosition = pos;
			canMoveToGrid();
		}else{
			TweenParms parms = new TweenParms().Prop("localPosition",pos)
				.OnComplete(canMoveToGrid);
			HOTween.To(transform,fallStepDuration,parms);
        }
    }

		

	/// <summary>
	/// Draws a new element id string from GameControll. Int32.Parse throws if the string is not
	/// numeric. The tile is placed at spawn row -2 in its column, its cell type is set, and its
	/// sprite is shown.
	/// </summary>
	public void createNewItemSprite ()
	{
        nextBombType = 0;
        string val = GameControll.instance.getNewElement();
        transform.localPosition = GameControll.instance.getPoistion(point.x, spawnRow);

        cell.FnSetRandomCellType(Int32.Parse(val), false);
		string path = "RenterixIcons/"+val;
		Sprite tmpSprite = null;
		// Sprites are cached in itemSpritesDict keyed by path, so each path is loaded from
		// Resources once. A missing sprite is cached as null.
		if(!GameControll.instance.itemSpritesDict.ContainsKey(path))
		{
			tmpSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
			GameControll.instance.itemSpritesDict.Add(path,tmpSprite);
		}else{
			tmpSprite = GameControll.instance.itemSpritesDict[path];
		}
		spriteRenderer.sprite = tmpSprite;
		spriteRenderer.enabled=true;
        updateToNextGrid(GameControll.instance.getPoistion(point.x, spawnRow));

        // A townpart element keeps the townpart cell type after FnSetRandomCellType, with
        // generated cleared.
        if (Int32.Parse(val) == (int)CellData.TileTypes.townpart)
		{
			cell.cellType = CellData.TileTypes.townpart;
			this.generated = false;
		}
	}

	/// <summary>
	/// The clamp keeps movingCount from going below 0 if completions outnumber starts.
	/// </summary>
	public void canMoveToGrid()
	{
		GameControll.instance.movingCount--;
		 if(GameControll.instance.movingCount<0)
            GameControll.instance.movingCount = 0;
		_moving = false;
	}
		

	public void OnMouseDown(){

		 // Taps are ignored while paused, while touch is disabled, or on rocket or bomber bomb
		 // tiles.
		 if (GameControll.instance.CURRENTMODE == GameModes.PAUSEMODE || (GameControll.instance.canTouchTheCell == false) || cell.cellType.Equals(CellData.TileTypes.roketBomb) || cell.cellType.Equals(CellData.TileTypes.BomberBomb))
			  return;
		 // Hammer mode. On level 1 only cell (3, 2) in one demo mode is accepted, and the swipe
		 // hint is hidden. Other levels forward every tap. SendMessage with DontRequireReceiver
		 // gives no error if target lacks the method, and the return keeps a swap from starting.
		 if(GameControll.instance.hammerActive)
		 {
            if (GameControll.instance.levelNo == 1)
            {
                if (GameControll.instance.currDemo == DemoModes.SACHIN && point.Equals(new CellPoint(3, 2)))
                {
                    GameControll.instance.swipeHand.SetActive(false);
                    target.SendMessage("removeHammeredCell", this, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                target.SendMessage("removeHammeredCell", this, SendMessageOptions.DontRequireReceiver);
            }
			 return;
		 }
		 // Bomb mode follows the same level 1 demo gate as the hammer, with a different demo mode
		 // and FnHandleBomber as the handler.
		 if(GameControll.instance.bombActive)
		 {
            if (GameControll.instance.levelNo == 1)
            {
                if (GameControll.instance.currDemo == DemoModes.SALMAN && point.Equals(new CellPoint(3, 2)))
                {
                    GameControll.instance.swipeHand.SetActive(false);
                    target.SendMessage("FnHandleBomber", this, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                target.SendMessage("FnHandleBomber", this, SendMessageOptions.DontRequireReceiver);
            }
			 return;
		 }

         // Starts a swap only on an unlocked, unblocked jewel. On level 1 the HORIZ and VERT demo
         // modes limit it to the two demo points.
         if (cell.isJewel && isLocked == false && cell.hasBlock==false && (GameControll.instance.canTouchTheCell))
         {          
             if (target  && cell.isJewel)
             {
                 if (GameControll.instance.levelNo == 1)
                 {
                     if (GameControll.instance.currDemo == DemoModes.HORIZ || GameControll.instance.currDemo == DemoModes.VERT)
                     {
                         if (point.Equals(GameControll.instance.demoPoints[0]) || point.Equals(GameControll.instance.demoPoints[1]))
                         {
                             GameControll.instance.tapElement.transform.parent = transform;
                             GameControll.instance.tapElement.transform.localPosition = new Vector3(0, 0, -0.5f);
                             GameControll.instance.tapElement.transform.localScale = Vector3.one;
                             GameControll.instance.touched = true;
                             GameControll.instance.point1 = point;
                             // Mouse y from the screen bottom minus Screen.height gives a value
                             // measured down from the top. For example, y 1800 on a 1920-high
                             // screen stores -120.
                             GameControll.instance.touchPos1 = new Vector3(Input.mousePosition.x, Input.mousePosition.y - Screen.height, Input.mousePosition.z);
                         }
                     }
                 }
                 else
                 {
                     // The tap marker becomes a child of this tile, 0.5 units in front of it at
                     // unit scale, so it follows the tile.
                     GameControll.instance.tapElement.transform.parent = transform;
                     GameControll.instance.tapElement.transform.localPosition = new Vector3(0, 0, -0.5f);
                     GameControll.instance.tapElement.transform.localScale = Vector3.one;
                     GameControll.instance.touched = true;
                     GameControll.instance.point1 = point;
                     GameControll.instance.touchPos1 = new Vector3(Input.mousePosition.x, Input.mousePosition.y - Screen.height, Input.mousePosition.z);
                 }
             }
         }

	}



	/// <summary>
	/// type must be a TileTypes value that has a sprite under RenterixIcons; this load is not
	/// cached.
	/// </summary>
	public void changeToSameType(int type)
	{
		cell.cellType = (CellData.TileTypes)type;
		string path = "RenterixIcons/"+(int)cell.cellType;
		Sprite tmpSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
		spriteRenderer.sprite = tmpSprite;
	}

	/// <summary>
	/// Each call clears generated and steps nextBombType. If the sprite
	/// "&lt;cellType&gt;_&lt;n&gt;" exists, it is shown with an animation. If not, n of 5 ends the
	/// game and any other n destroys the tile as a bomb. For example, 4 becomes 5, and with no "_5"
	/// sprite the game is over.
	/// </summary>
	public void updateBomb()
	{
		generated = false;
        // Only when stepping from 5 to 6 does the tile count toward the collection objective.
        if (nextBombType == 5)
        {
            GameControll.instance.updateCollecionObjective((int)cell.cellType);
        }
        nextBombType++;
		SpriteRenderer itemRenderer = GetComponentInChildren<SpriteRenderer>();
		string path = "RenterixIcons/"+(int)cell.cellType+"_"+nextBombType;
		Sprite tmpSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
		if(tmpSprite!=null)
		{
			itemRenderer.sprite = tmpSprite;
            GameObject bombAnim = Instantiate(GameControll.instance.animElement);
            bombAnim.transform.parent = transform;
            bombAnim.transform.localPosition = new Vector3(0, 0, -0.5f);
            bombAnim.transform.localScale = Vector3.one;
            bombAnim.GetComponent<Animator>().SetTrigger(nextBombType.ToString());
        }
		else
		{
            if (nextBombType == 5)
            {

                    // Sets a failure flag on GameControll and switches it to GAMEOVER before the
                    // explosion animation plays.
                    GameControll.instance.rahulExploded = true;
                    GameControll.instance.CURRENTMODE = GameModes.GAMEOVER;

                    GameControll.instance.animSprites[point.x, point.y].SetActive(true);
                    GameControll.instance.animSprites[point.x, point.y].GetComponent<Animator>().SetTrigger("Bomb");
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
                    {
                        audioSource.clip = GameControll.instance.GetComponent<GamePlaySounds>().rahulDestroyingSoundClip;
                        audioSource.Play();
                    }
                    // Analytics failures only log the stack trace. For example, Split()[1] throws
                    // when levelName has no whitespace-separated second word.
                    try
                    {
                        Dictionary<string, string> logEvent = new Dictionary<string, string>();
                        logEvent.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
                        logEvent.Add("Level", LevelData.Instance.levelName.Split()[1]);
                        logEvent.Add("Reason_Of_Failure", "Rahul Gandhi Exploded");
                        logEvent.Add("Score", GameControll.instance.currentScore.ToString());
                        logEvent.Add("Extra_Chances_Taken", GameControll.instance.extraChancesCountPerLvl.ToString());
                        FlurryAgent.Instance.logEvent("Level_Completion_Failure", logEvent);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace.ToString());
                    }
                    // The tile is reset before the event is scheduled, and the event fires 0.75 s
                    // later.
                    CreateNewitem();
                    StartCoroutine(TriggerMovesBombExplodeEvent());
             }
            else
            {
                FnDestroy(true);
            }
		}
	}

    private IEnumerator TriggerMovesBombExplodeEvent()
    {
        yield return new WaitForSeconds(0.75f);
        if (OnMovesBombTriggeredEvent != null)
        {
            OnMovesBombTriggeredEvent();
        }
    }

    /// <summary>
    /// True only for an unlocked, unblocked, non-empty jewel that is not SPECIALCROSS.
    /// </summary>
    public bool IsFreeToMatch
    {
        get
        {
            if (!isLocked && !cell.hasBlock && cell.isJewel && specialType != (int)SpecialTilesType.SPECIALCROSS && !cell.IsEmpty)
            {
                return true;
            }
            return false;
        }
    }
    #endregion
}
