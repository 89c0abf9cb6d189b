/*
 * Fills a UI container with one entry per level name for a chosen city. handleCityWiseLevelList
 * maps a city key to a LevelData list and stores the key in LevelEditor.citySelected. The list
 * comes from LevelManager when LevelEditor's isStaginServer is set and from LevelEditor's prod
 * lists otherwise. inflateDropDownList then clears the old entries, sorts the names and
 * instantiates levelPrefab copies under container. Awake must find scene objects named exactly
 * "MainCamera" and "LevelManager", or the later calls fail.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DynamicLevelListGeneration : MonoBehaviour
{
    public GameObject levelPrefab;
    public GameObject container;
    public GameObject parent;
    public GameObject scrollBar;

    private LevelEditor levelEditor;
    private LevelManager levelManager;
    private GameObject[] newItem;
    private RectTransform containerTransform;

    private void Awake()
    {
        levelEditor = GameObject.Find("MainCamera").GetComponent<LevelEditor>();
        levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
    }

    public void handleCityWiseLevelList(string city)
    {
        List<string> tempLevelList = new List<string>();
        // Keys must match exactly. An unknown key leaves the list empty and citySelected
        // unchanged, so the container is cleared and entries are named after the previous city.
        switch (city)
        {
            case "PittsburghPA":
                LevelEditor.citySelected = "PittsburghPA";
                if (levelEditor.isStaginServer)
                {
                    foreach (LevelData ld in levelManager.PittsBurghLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                else
                {
                    foreach (LevelData ld in levelEditor.prodPittsBurghLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                break;
            case "BenvenutiARoma":
                LevelEditor.citySelected = "BenvenutiARoma";
                if (levelEditor.isStaginServer)
                {
                    foreach (LevelData ld in levelManager.RomaLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                else
                {
                    foreach (LevelData ld in levelEditor.prodRomaLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                break;
            case "LouisvilleKentucky":
                LevelEditor.citySelected = "LouisvilleKentucky";
                if (levelEditor.isStaginServer)
                {
                    foreach (LevelData ld in levelManager.KentuckyLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                else
                {
                    foreach (LevelData ld in levelEditor.prodKentuckyLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                break;
            case "London":
                LevelEditor.citySelected = "London";
                if (levelEditor.isStaginServer)
                {
                    foreach (LevelData ld in levelManager.LondonLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                else
                {
                    foreach (LevelData ld in levelEditor.prodLondonLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                break;
            case "NewYork":
                LevelEditor.citySelected = "NewYork";
                if (levelEditor.isStaginServer)
                {
                    foreach (LevelData ld in levelManager.NewYorkLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                else
                {
                    foreach (LevelData ld in levelEditor.prodNewYorkLevelDataList)
                    {
                        tempLevelList.Add(ld.levelName);
                    }
                }
                break;
        }
        Debug.Log("LevelName Lenght : " + tempLevelList.Count);
        inflateDropDownList(tempLevelList, LevelEditor.citySelected);

    }

    public void inflateDropDownList(List<string> levelNames, string cityName)
    {
        fnDestroyExistingChildren();
        // Sorts with the default string comparer, so "Level 10" comes before "Level 2".
        levelNames.Sort();
        RectTransform itemTransform = levelPrefab.GetComponent<RectTransform>();
        newItem = new GameObject[levelNames.Count];

        // With container inactive, old entries are still destroyed but none are created, leaving
        // newItem filled with nulls.
        if (container.activeSelf) {
            for (int i = 0; i < levelNames.Count; i++)
            {                
                newItem[i] = Instantiate(levelPrefab);
                newItem[i].GetComponentInChildren<Text>().text = levelNames[i];
                // Entries are named city plus index, for example "London0".
                newItem[i].name = cityName + i;
                // Setting parent this way keeps the entry's world position.
                newItem[i].transform.parent = container.transform;
            }
        }
    }

    private void fnDestroyExistingChildren()
    {
        // The result includes container itself and every descendant, hence the check. Destroy
        // takes effect at frame end, so old entries still exist while new ones are added in the
        // same call.
        Transform[] childrens = container.GetComponentsInChildren<Transform>();
        foreach (Transform child in childrens)
        {
            if (child.gameObject != container)
            {
                Destroy(child.gameObject);
            }
        }
    }

}
