/*
 * A paged horizontal level map, six levels to a page, with a Scrollbar that slides between pages
 * on swipes. Start makes extra page objects from the prefab. Layout then gathers every child as a
 * page, sets the scrollbar handle size and scrolls to the last played level's page. OnGUI reads
 * mouse down and up, classifies the swipe with Swipe.CalculateDirectionMap and starts MoveRight or
 * MoveLeft. isLastInputProcessed blocks new swipes until the current slide has settled. Page p
 * sits at scrollbar value p / (pages - 1).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapHandlingScript : MonoBehaviour {

		private List<Transform> levelScreens =new List<Transform>();
		public Scrollbar scrollbar;

		/// <summary>
		/// levelNo is the next level to play; preScNo is the 0-based index of the page shown.
		/// </summary>
		int levelNo=1;
		int preScNo;
		bool isLastInputProcessed=true;

		Vector3 swipeStartPos;
		Vector3 swipeEndPos;
		int totalLevels;
		LevelManager levelManager;
		
		public GameObject levelMapScreenPrefab;
		public GameObject screenOverlay;
		
		GameObject[] levelScreensObj;
		void Start(){
				
				levelManager=GameObject.Find("LevelManager").GetComponent<LevelManager>();
				totalLevels=levelManager.levelDataList.Count;
				levelNo= UserProfileData.Instance.lastPlayedLevel+1;
				// Integer division by six levels per page: level 13 gives 12 / 6 = page 2.
				preScNo =(levelNo-1) / 6;
				levelScreensObj=new GameObject[(totalLevels-3)];
				
				
				// With 30 levels the bound is Ceil(5) = 5, so pages "4" and "5" are made; the
				// index i is both the array slot and the object name.
				for(int i =4;i<=Mathf.Ceil(totalLevels/6f);i++)
				{
						levelScreensObj[i] = Instantiate(levelMapScreenPrefab,Vector3.zero,Quaternion.identity) as GameObject;
						levelScreensObj[i].name=i.ToString();
						levelScreensObj[i].transform.SetParent(this.transform);
						levelScreensObj[i].transform.localScale = Vector3.one;
		
				}
				StartCoroutine(Layout());
		
		}

		void OnEnable()
		{
		
				// Recomputed from the last played level: last played 12 gives page 2.
				preScNo=UserProfileData.Instance.lastPlayedLevel/6;
				StartCoroutine(MoveToLastPlayedLevel());
				isLastInputProcessed=true;
				
		
		}

		IEnumerator Layout(){
		
				// The yield defers collection until Start has returned, so every page made there
				// is already a child.
				yield return new WaitForSeconds(0f);
				foreach (Transform t in transform ) {
						levelScreens.Add(t);
				}
				screenOverlay.SetActive(false);
				// The handle size is one page's share: six pages give 1/6.
				scrollbar.size = (1f /levelScreens.Count);
				StartCoroutine(MoveToLastPlayedLevel());
		}
    
		void OnGUI()
		{
				if(isLastInputProcessed)
				{

						switch(Event.current.type) {
								case EventType.MouseDown:
								{
										// Both swipe points get the same Screen.height shift, so
										// the difference between them is unchanged.
										swipeStartPos = new Vector3(Input.mousePosition.x,Input.mousePosition.y-Screen.height,Input.mousePosition.z);
										break;
								}
								case EventType.MouseUp:
								{
										swipeEndPos = new Vector3(Input.mousePosition.x,Input.mousePosition.y-Screen.height,Input.mousePosition.z);
										
										string swipeDir=Swipe.CalculateDirectionMap(swipeStartPos,swipeEndPos);
										switch(swipeDir)
										{
												// A left swipe moves to the next page, clamped at
												// the last page.
												case "LEFT":
														GetComponentInParent<ScrollRect>().enabled=true;
														if(preScNo < levelScreens.Count-1){
																preScNo++;
										
																StartCoroutine(MoveRight());
														}
														break;
												case "RIGHT":
														GetComponentInParent<ScrollRect>().enabled=true;
														if(preScNo > 0){
																preScNo--;
										
																StartCoroutine(MoveLeft());
														}
														break;
												// Any other result leaves preScNo unchanged, so the
												// coroutine only snaps back to the current page. A
												// positive start-minus-end x (finger moved left)
												// picks MoveRight.
												default :
														if((swipeStartPos-swipeEndPos).x > 0f){
														
																StartCoroutine(MoveRight());
														}else{
														
																StartCoroutine(MoveLeft());
														}
														break;
										}
										break;
								}
						}
				}
				
		}

		IEnumerator MoveRight(){
				isLastInputProcessed=false;
				yield return new WaitForSeconds(0f);        
				if(UserProfileData.Instance .isFirstLaunch)
				{
						GameObject.Find("LevelMap Main Camera").GetComponent<LevelInfoLoader>().tutorialPanel.SetActive(false);
				}

				// Advances 0.5 per second; with six pages, page 2 targets 2 / 5 = 0.4.
				while( scrollbar.value < ( preScNo  / (float)(levelScreens.Count-1))){
						scrollbar.value += Time.deltaTime*0.5f;
						yield return null;
				}
				// The loop overshoots by up to one frame's step, so the exact page value is set
				// and input is unblocked.
				scrollbar.value = (preScNo  / (float)(levelScreens.Count -1));
				isLastInputProcessed=true;
		}

		IEnumerator MoveLeft(){
				isLastInputProcessed=false;
				yield return new WaitForSeconds(0f);    
				while( scrollbar.value > ( preScNo  / (float)(levelScreens.Count-1))){
						scrollbar.value -= Time.deltaTime*0.5f;
						yield return null;
				}
				scrollbar.value = (preScNo  / (float)(levelScreens.Count-1));
				isLastInputProcessed=true;
				
				// On first launch the tutorial panel returns only back on the first page and when
				// neither the language panel nor levelPopup2 is open.
				if(preScNo==0 &&  UserProfileData.Instance .isFirstLaunch && !GameObject.Find("LevelMap Main Camera").GetComponent<LevelInfoLoader>().languageSelectionPanel.activeSelf 
				   && !GameObject.Find("LevelMap Main Camera").GetComponent<LevelInfoLoader>().levelPopup2.activeSelf)
				{
						GameObject.Find("LevelMap Main Camera").GetComponent<LevelInfoLoader>().tutorialPanel.SetActive(true);
				}
		}
		
		
		/// <summary>
		/// Moves at 1 per second, twice the swipe speed, and picks its direction by comparing the
		/// current value with the target page.
		/// </summary>
		IEnumerator MoveToLastPlayedLevel(){
		
				yield return new WaitForSeconds(0f);
				
				if(scrollbar.value < ( preScNo  / (float)(levelScreens.Count-1)))
				{
						while( scrollbar.value < ( preScNo  / (float)(levelScreens.Count-1))){
								scrollbar.value += Time.deltaTime*1f;
								yield return null;
						}
				}
				else
				{
						while( scrollbar.value > ( preScNo  / (float)(levelScreens.Count-1))){
								scrollbar.value -= Time.deltaTime*1f;
								yield return null;
						}
				}
				
				scrollbar.value = (preScNo  / (float)(levelScreens.Count-1));
		}
}
