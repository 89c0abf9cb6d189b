/*
 * A multi-hit blocker whose sprite advances on each hit until no next sprite exists, which clears
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineBlocker : MonoBehaviour {
		
		public int type;
		public int originalType;
		
		public  bool metaLine=false;
		
		/// <summary>
		/// Returns true only on the hit that clears the blocker. A metaLine blocker returns false
		/// with no score or sound. Otherwise each hit adds 100 points and raises type. From type 1,
		/// the next call loads "AliIcons/LineBlock2".
		/// </summary>
		public bool updateLineLayer(GameObject line)
		{   
			if(metaLine == true) return false;
			GameControll.instance.updateGameScore(100);		
			
			// Sound plays when the isSoundOn preference is unset or "true".
			if(string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
			{
					GetComponent<AudioSource>().clip =GameControll.instance. gameObject.GetComponent<GamePlaySounds>().threeXBlockerSoundClip;
					GetComponent<AudioSource>().Play();
			}
			type=type+1;
			
			SpriteRenderer spriteRenderer = this.GetComponent<SpriteRenderer>();
		string path = "AliIcons/LineBlock"+type;
		Sprite nextSprite = Resources.Load(path , typeof(Sprite)) as Sprite;
		if(nextSprite != null)
		{
			spriteRenderer.sprite = nextSprite;
			return false;
		}
		else
		{
			// A missing next sprite means the last stage is done, so originalType, not the raised
			// type, counts toward the collection objective.
			GameControll.instance.updateCollecionObjective(originalType);
			return true;
		}
		}
}
