/*
 * Lays out the in-game UI panels once, at Awake, for the screen's shape, and hands their child
 * objects to the UIManager on mainCam and to the GamePlayBackButtonHandler on this object. The
 * portrait ratio height/width picks one of three cases. Ratios up to 1.5 and up to 1.61 use the
 * children tagged Aspect1.5 and hide those tagged Aspect1.8; taller screens do the reverse. The
 * middle case also moves and resizes the Aspect1.5 top and settings panels in code. In every case
 * the child named SmokePanel is re-anchored by name, the wiring fills fields and collections that
 * those components must already hold, and the object switches itself off at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Keeps no state of its own beyond the two inspector references. All its work happens in Awake,
/// which Unity runs once per object, so the layout and wiring are not redone when this object is
/// reactivated later.
/// </summary>
public class UIGoalLayoutScript : MonoBehaviour {

    /// <summary>
    /// Camera object that must carry a UIManager. Every GetComponent&lt;UIManager&gt;() call below
    /// goes through it, so an unassigned field or a missing component fails at the first wiring
    /// step.
    /// </summary>
    public GameObject mainCam;
	/// <summary>
	/// Sprite put on the TopPanel's Panel image in the 1.5 to 1.61 case only; the other cases keep
	/// the sprite authored in the scene.
	/// </summary>
	public Sprite topBar;
    private static Dictionary<string, int> layoutBottomBarCorrection;

    private static Dictionary<string, int> layoutUpperBarCorrection;

    private static Dictionary<string, int> layoutSmokeBgCorrection;
    // Use this for initialization
    void Awake()
    {
        // The float cast keeps the ratio fractional, whereas integer division would give 1 for
        // every ratio under 2. A 768x1024 portrait screen (1024/768 = 1.333) lands here, 800x1280
        // (1.6) takes the next case, and 1080x1920 (1.778) takes the last.
        if (((float)Screen.height / Screen.width) <= 1.5f)
        {
            // Only direct children are visited. Each one is matched first by the name SmokePanel
            // and only then by tag, so SmokePanel's tag never decides anything.
            foreach (Transform cell in gameObject.transform)
            {
                // The name match is exact and case-sensitive, as are all the Equals checks below.
                if (cell.name.Equals("SmokePanel"))
                {
                    // Min and max set to the same point make a point anchor, so the panel keeps
                    // its own size and only its anchor height moves. Each case uses its own fixed
                    // height.
                    cell.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.459f);
                    cell.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.459f);
                }
                else if (cell.tag.Equals("Aspect1.5"))
                {

                    // The settings panel is wired but not switched on here, so its active state
                    // stays as the scene gives it.
                    if (cell.name.Equals("SettingsPanel"))
                    {
                        // UIManager and the back-button handler share this one panel object, so
                        // both act on the copy chosen for this screen shape rather than on its
                        // hidden twin.
                        mainCam.GetComponent<UIManager>().settingsPanel = cell.gameObject;
                        gameObject.GetComponent<GamePlayBackButtonHandler>().settingsPanel = cell.gameObject;
                        foreach (Transform settingsElement in cell.transform)
                        {
                            // The exact name match runs before the Contains checks, so the button
                            // itself never lands in settingsPanelElements.
                            if (settingsElement.name.Equals("Settings_Button"))
                            {
                                gameObject.GetComponent<GamePlayBackButtonHandler>().settingsButton = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Volume"))
                            {
                                // Slots are fixed: 0 for a name containing Volume, 1 for Music and
                                // 2 for Exit. The array must hold at least three entries or this
                                // throws IndexOutOfRangeException. A name holding two keywords
                                // goes to the first one checked, and a later child with the same
                                // keyword overwrites the slot.
                                mainCam.GetComponent<UIManager>().settingsPanelElements[0] = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Music"))
                            {
                                mainCam.GetComponent<UIManager>().settingsPanelElements[1] = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Exit"))
                            {
                                mainCam.GetComponent<UIManager>().settingsPanelElements[2] = settingsElement.gameObject;
                            }
                        }
                    }
                    else if (cell.name.Equals("BottomPanel"))
                    {
                        // Activated explicitly so the chosen panel shows even if it starts
                        // inactive in the scene.
                        cell.gameObject.SetActive(true);
                        foreach (Transform bottomButton in cell)
                        {

                            // Only these three exact child names are searched one level deeper;
                            // every other child is checked just for the High substring below.
                            if (bottomButton.name.Equals("Sachin_") || bottomButton.name.Equals("Salman_") || bottomButton.name.Equals("Rajini_"))
                            {
                                foreach (Transform powerUpButton in bottomButton)
                                {
                                    // Each arrow child goes into its own UIManager field and is
                                    // hidden. Every other child of the three buttons, whatever its
                                    // name, is appended to powerUpObjects.
                                    switch (powerUpButton.name)
                                    {
                                        // Arrows are kept by reference but start hidden. They stay
                                        // out of powerUpObjects only because their names match
                                        // these cases exactly.
                                        case "SachinArrow":
                                            mainCam.GetComponent<UIManager>().sachinArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        case "SalmanArrow":
                                            mainCam.GetComponent<UIManager>().salmanArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        case "RajiniArrow":
                                            mainCam.GetComponent<UIManager>().rajiniArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        // Appends rather than replaces, so the list collects the
                                        // children of all three buttons in hierarchy order. The
                                        // list must already exist on UIManager.
                                        default:
                                            mainCam.GetComponent<UIManager>().powerUpObjects.Add(powerUpButton);
                                            break;
                                    }

                                }
                            }
                            else if (bottomButton.name.Contains("High"))
                            {
                                // Glow objects are direct children of BottomPanel whose names
                                // contain High, matched case-sensitively. They are also appended
                                // in hierarchy order.
                                mainCam.GetComponent<UIManager>().powerUpGlowObjects.Add(bottomButton);
                            }
                        }
                    }
                    // This is a plain if rather than an else-if, but the names are distinct, so
                    // only one branch acts. TopPanel is only switched on here and keeps its
                    // authored layout.
                    if (cell.name.Equals("TopPanel"))
                    {
                        cell.gameObject.SetActive(true);
                    }
                }
                else if (cell.tag.Equals("Aspect1.8"))
                {
                    // The taller-layout twins are hidden so only one set of panels is visible and
                    // wired.
                    cell.gameObject.SetActive(false);
                }
            }
        }
        else if (((float)Screen.height / Screen.width) <= 1.61f)
        {
            // Middle case: it uses the same Aspect1.5 panels as the first case, but their top and
            // settings parts are repositioned in code for this shape instead of keeping the
            // authored layout.
            foreach (Transform cell in gameObject.transform)
            {
                // Same point-anchor move as the other cases, at a height of its own.
                if (cell.name.Equals("SmokePanel"))
                {
                    cell.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.4311581f);
                    cell.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.4311581f);
                }
                else if (cell.tag.Equals("Aspect1.5"))
                {
                    // Among the Aspect1.5 children, only TopPanel, BottomPanel and SettingsPanel
                    // are handled by name. Any other child with that tag keeps its state, unlike
                    // the Aspect1.8 children, which are all hidden.
                    if (cell.name.Equals("TopPanel"))
                    {
                        cell.gameObject.SetActive(true);
                        //TopPanel
                        cell.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.8701581f);
                        cell.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.8701581f);
                        // With min equal to max, sizeDelta is the whole rect size, here 1080 by
                        // 447 canvas units, whatever the authored size was.
                        cell.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 447);
                        // Zeroing anchoredPosition puts the pivot exactly on the new anchor point.
                        // It comes after the anchor change because anchoredPosition is measured
                        // from the anchors, so an old offset would otherwise carry over to the new
                        // spot.
                        cell.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                        foreach (Transform topPanelChild in cell)
                        {
                            // Only TopPanel's direct children named Panel and GoalsPanel are
                            // touched; any other child keeps its authored rect.
                            if (topPanelChild.name.Equals("Panel"))
                            {
                                //Panel
                                topPanelChild.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.613f);
                                topPanelChild.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.613f);
                                topPanelChild.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 345);
                                topPanelChild.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
 								// The image swap uses the topBar inspector sprite, and Panel must
 								// carry an Image component for this line to work.
 								topPanelChild.GetComponent<Image>().sprite = topBar;

                                foreach (Transform panelElement in topPanelChild)
                                {

                                    // Each named element of Panel gets anchors that are fractions
                                    // of Panel's own rect, which was just set to 1080 by 345. For
                                    // example, LevelNo's anchor x of 0.9303704 falls about 1005
                                    // units from Panel's left edge. Elements with other names are
                                    // left alone.
                                    if (panelElement.name.Equals("LevelNo"))
                                    {
                                        //LevelNo
                                        panelElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.9303704f, 0.9126086f);
                                        panelElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.9303704f, 0.9126086f);
                                        panelElement.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 80);
                                        panelElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                    }
                                    else if (panelElement.name.Equals("SettingsButton"))
                                    {
                                        //SettingsButton
                                        panelElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.8980001f, 0.5641015f);
                                        panelElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.8980001f, 0.5641015f);
                                        panelElement.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 140);
                                        panelElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                    }
                                    else if (panelElement.name.Equals("MovesTimeValue"))
                                    {
                                        //MovesTimeValue
                                        panelElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.1042222f, 0.5471014f);
                                        panelElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.1042222f, 0.5471014f);
                                        panelElement.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 80);
                                        panelElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                                        // The font size is set only in this case, and the element
                                        // must carry a legacy UI Text.
                                        panelElement.transform.GetComponent<Text>().fontSize = 50;

                                    }
                                    else if (panelElement.name.Equals("MovesTimeIm"))
                                    {
                                        //MovesTimeIm
                                        panelElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.03948147f, 0.3378986f);
                                        // Unlike the point-anchored elements, MovesTimeIm and
                                        // LvlIm get different min and max anchors, so they stretch
                                        // over that share of Panel. MovesTimeIm spans 0.1401 of
                                        // the 1080 width, about 151 units. sizeDelta is not set,
                                        // so any authored offset is still added to that area.
                                        panelElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.1795926f, 0.7815073f);
                                        panelElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                    }
                                    else if (panelElement.name.Equals("LvlIm"))
                                    {
                                        //		LvlIm
                                        panelElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.794f, 0.8083223f);
                                        // LvlIm's max y of 1 pins its top edge to Panel's top
                                        // edge.
                                        panelElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.924f, 1f);
                                        panelElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                    }
                                    else if (panelElement.name.Equals("ScoreBar"))
                                    {
                                        //		ScoreBar
                                        panelElement.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.503f, 0.3176956f);
                                        panelElement.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.503f, 0.3176956f);
                                        // ScoreBar gets a fixed 585 by 66 size centred on its
                                        // point anchor.
                                        panelElement.GetComponent<RectTransform>().sizeDelta = new Vector2(585, 66);
                                        panelElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                    }
                                }
                            }
                            else if (topPanelChild.name.Equals("GoalsPanel"))
                            {
                                // GoalsPanel sits low in TopPanel at a fixed 1080 by 140. With
                                // TopPanel 447 tall, its anchor y of 0.15666 is about 70 units
                                // above TopPanel's bottom edge.
                                topPanelChild.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.15666f);
                                topPanelChild.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.15666f);
                                topPanelChild.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 140);
                                topPanelChild.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                            }
                        }
                    }

                    else if (cell.name.Equals("BottomPanel"))
                    {
                        // Wiring is the same as in the first case; the bottom buttons get no
                        // layout changes here.
                        cell.gameObject.SetActive(true);

                        //BottomButtons
                        foreach (Transform bottomButton in cell)
                        {
                            // Same three exact names as the other cases, so the arrow fields and
                            // lists fill the same way whatever the screen shape.
                            if (bottomButton.name.Equals("Sachin_") || bottomButton.name.Equals("Salman_") || bottomButton.name.Equals("Rajini_"))
                            {
                                foreach (Transform powerUpButton in bottomButton)
                                {
                                    switch (powerUpButton.name)
                                    {
                                        case "SachinArrow":
                                            mainCam.GetComponent<UIManager>().sachinArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        case "SalmanArrow":
                                            mainCam.GetComponent<UIManager>().salmanArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        case "RajiniArrow":
                                            mainCam.GetComponent<UIManager>().rajiniArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        default:
                                            mainCam.GetComponent<UIManager>().powerUpObjects.Add(powerUpButton);
                                            break;
                                    }

                                }
                            }
                            else if (bottomButton.name.Contains("High"))
                            {

                                mainCam.GetComponent<UIManager>().powerUpGlowObjects.Add(bottomButton);
                            }
                        }
                    }
                    else if (cell.name.Equals("SettingsPanel"))
                    {
                        // Settings wiring matches the other cases, but each element is also
                        // point-anchored at the same height, 0.9133163 of the panel. They run
                        // right to left at x 0.898, 0.764, 0.643 and 0.521, about 0.12 apart.
                        mainCam.GetComponent<UIManager>().settingsPanel = cell.gameObject;
                        gameObject.GetComponent<GamePlayBackButtonHandler>().settingsPanel = cell.gameObject;
                        foreach (Transform settingsElement in cell.transform)
                        {
                            if (settingsElement.name.Equals("Settings_Button"))
                            {
                                // Same anchor x and size as SettingsButton inside TopPanel's
                                // Panel, but measured against SettingsPanel's rect rather than
                                // Panel's.
                                settingsElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.8980001f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.8980001f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 140);
                                settingsElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                // The handler gets the button after its rect is set, so it refers
                                // to the repositioned object.
                                gameObject.GetComponent<GamePlayBackButtonHandler>().settingsButton = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Volume"))
                            {
                                settingsElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.7638519f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.7638519f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                                settingsElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                mainCam.GetComponent<UIManager>().settingsPanelElements[0] = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Music"))
                            {
                                settingsElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.6432963f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.6432963f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                                settingsElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                mainCam.GetComponent<UIManager>().settingsPanelElements[1] = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Exit"))
                            {
                                settingsElement.GetComponent<RectTransform>().anchorMin = new Vector2(0.5207778f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().anchorMax = new Vector2(0.5207778f, 0.9133163f);
                                settingsElement.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                                settingsElement.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                                mainCam.GetComponent<UIManager>().settingsPanelElements[2] = settingsElement.gameObject;
                            }
                        }
                    }
                }
                else if (cell.tag.Equals("Aspect1.8"))
                {
                    // The taller-layout twins are hidden, as in the first case.
                    cell.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Tallest case: the Aspect1.8 panels are used as authored, with no repositioning
            // beyond the SmokePanel anchor.
            foreach (Transform cell in gameObject.transform)
            {
                if (cell.name.Equals("SmokePanel"))
                {
                    cell.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.422f);
                    cell.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.422f);
                }
                else if (cell.tag.Equals("Aspect1.5"))
                {
                    // Here it is the shorter-layout panels that are hidden.
                    cell.gameObject.SetActive(false);
                }
                else if (cell.tag.Equals("Aspect1.8"))
                {
                    // Wiring mirrors the first case but draws from the Aspect1.8 copies, so
                    // UIManager and the back-button handler point at the visible panel.
                    if (cell.name.Equals("SettingsPanel"))
                    {
                        mainCam.GetComponent<UIManager>().settingsPanel = cell.gameObject;
                        gameObject.GetComponent<GamePlayBackButtonHandler>().settingsPanel = cell.gameObject;
                        foreach (Transform settingsElement in cell.transform)
                        {
                            if (settingsElement.name.Equals("Settings_Button"))
                            {
                                gameObject.GetComponent<GamePlayBackButtonHandler>().settingsButton = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Volume"))
                            {
                                mainCam.GetComponent<UIManager>().settingsPanelElements[0] = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Music"))
                            {
                                mainCam.GetComponent<UIManager>().settingsPanelElements[1] = settingsElement.gameObject;
                            }
                            else if (settingsElement.name.Contains("Exit"))
                            {
                                mainCam.GetComponent<UIManager>().settingsPanelElements[2] = settingsElement.gameObject;
                            }
                        }
                    }
                    // A plain if after the settings check. Because the names differ, it acts only
                    // on BottomPanel.
                    if (cell.name.Equals("BottomPanel"))
                    {
                        cell.gameObject.SetActive(true);
                        foreach (Transform bottomButton in cell)
                        {
#pragma warning disable
                            // Same three exact names and the same arrow and list handling as the
                            // other two cases.
                            if (bottomButton.name.Equals("Sachin_") || bottomButton.name.Equals("Salman_") || bottomButton.name.Equals("Rajini_"))
                            {
                                foreach (Transform powerUpButton in bottomButton)
                                {
                                    switch (powerUpButton.name)
                                    {
                                        case "SachinArrow":
                                            mainCam.GetComponent<UIManager>().sachinArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        case "SalmanArrow":
                                            mainCam.GetComponent<UIManager>().salmanArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        case "RajiniArrow":
                                            mainCam.GetComponent<UIManager>().rajiniArrow = powerUpButton.gameObject;
                                            powerUpButton.gameObject.SetActive(false);
                                            break;
                                        default:
                                            mainCam.GetComponent<UIManager>().powerUpObjects.Add(powerUpButton);
                                            break;
                                    }

                                }
                            }
                            else if (bottomButton.name.Contains("High"))
                            {

                                mainCam.GetComponent<UIManager>().powerUpGlowObjects.Add(bottomButton);
                            }
                        }
                    }

                    // TopPanel is only switched on, keeping its authored Aspect1.8 layout.
                    if (cell.name.Equals("TopPanel"))
                    {
                        cell.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Deactivates this object itself once wiring is done. The panels set active above stay
        // active in their own right but are hidden along with this parent until other code enables
        // it again, and Awake does not run again then.
        transform.gameObject.SetActive(false);
    }
}
