/*
 * Each frame, sets the target's Image to the highlight sprite while the Toggle on this same object
 * is on, and to the normal sprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabbedMenuScript : MonoBehaviour {

    public GameObject targetSprite;
    public GameObject parent;
    public Sprite normal;
    public Sprite hilight;

	// Update is called once per frame
	void Update ()
    {
        if (this.gameObject.GetComponent<Toggle>().isOn == true)
        {
            targetSprite.GetComponent<Image>().sprite = hilight;
        }
        else
        {
            targetSprite.GetComponent<Image>().sprite = normal;
        }
    }
}
