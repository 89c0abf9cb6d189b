/*
 * Loads each language tag's words from one XML text asset into nested dictionaries, then pushes
 * the chosen language's words and sprites onto the assigned UI. The chosen language is stored in
 * PlayerPrefs under SLanguageL. Start reads it, or falls back to the first tag. Update copies it
 * into lang every frame. SetLang saves a new value and refreshes the UI after a short delay.
 * GetWord only works once Start has filled the dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{
	/// <summary>
	/// Awake sets this to the most recently awakened instance, so other scripts reach it through
	/// this field.
	/// </summary>
	public static LocalizationManager instance = null;

	/// <summary>
	/// Each entry names both an XML element and a dictionary key; tags[0] is the default when
	/// nothing is saved.
	/// </summary>
	public string [] tags;
	public TextAsset languageFile;
	/// <summary>
	/// Maps a language tag to a map from word key to displayed text.
	/// </summary>
	private Dictionary<string,Dictionary<string,string>> languages;
	private XmlReader reader;
	private string lang;
	private XmlDocument xmlDoc = new XmlDocument();
	public Text loading, tapHereTxt, languageTxt, hindiTxt;
	public Image play;
	public Image fconnect;
	/// <summary>
	/// SetText indexes every sprite array in this class with 0 for EN and 1 for HI, so each array
	/// needs an entry at 1 once HI is used.
	/// </summary>
	public Sprite[] playsp;
	public Sprite[] fconnectsp;
	public Text lvinfop1targetSc, lvinfop2targetSc, helppopupTxt;
	// save level popup part
	public Text saveLvlTxt, saveLvlEmailTxt, saveLvlplaceholderTxt, saveLvlInvalidEmailID, saveLevelNoteTxt;

	// down load popup part
	public Text downLoadTxt, downLoadEmailTxt, downLoadplaceholderTxt, downloadInvalidEmailId, downLoadNoteTxt;

	// lvl info popup img
	public Image lvinfop2goals, lvinfop2play, lvinfop1goals, lvinfop1play;

	// help popup img 
	public Image helpSaveIm, helpDownloadIm, helpSupportIm, helpLanguageIm;

	// save level popup img
	public Image saveLvlSaveIm;

	// Down Load popup img
	public Image downLoaddownIm;

	public Sprite[] goalssp;
	public Sprite[] helpSaveImsp;
	public Sprite[] helpSupportImsp;
	public Sprite[] helplangSp;
	public Sprite[] saveLvlSaveImsp;
	public Sprite[] downLoadsp;
	//target score popup images and script..
	public Text yourScore960, yourScore1920;
	public Image scoreIm960, lvlIm960, goals960;

	public Image scoreIm1920, lvlIm1920, goals1920;

	public Sprite[] scoreSp;
	public Sprite[] lvlSp;
	public Sprite[] targetgoalsSp;



	// level complete, mission fail, iap popup script and image
	public Text lvlCmpyourScTxt, toContinuePlayingTxt, youFailedTxt, IAPpowerupsTxt;
	public Image lvlCmpShareOnIm, outOfMovesGiveUpIm, IAPcloseIm, LvlFail2replayim, LvlFail1replayim;
	public Sprite[] lvlCmpShareOnImsp, outOfMovesGiveUpImsp, IAPcloseImsp, replaysp; 

	/// <summary>
	/// Setting the property also saves the value, so Start keeps PlayerPrefs and the field in step.
	/// </summary>
	private string Lang {
		set { 
			PlayerPrefs.SetString ("SLanguageL", value);
			lang = value;
		}
		get { return lang;}
	}

	public string GetLang ()
	{
		return lang;
	}

	public void SetLang (string lan)
	{
		Debug.LogError ("Language Selected : "+lan);
		// Picking the language that is already saved does nothing. A new value reaches lang on the
		// next Update, while the UI waits for the coroutine.
		if (PlayerPrefs.GetString ("SLanguageL") != lan) {
			PlayerPrefs.SetString ("SLanguageL", lan);
			StartCoroutine(SetLanguage(lan));

		}
	}
	IEnumerator SetLanguage(string lan){
		// Waits a third of a second before rewriting the UI.
		yield return new WaitForSeconds(0.333f);
		SetText(lan);
	}

	void Awake ()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// On first run, fall back to the first tag and save it.
		if (!PlayerPrefs.HasKey ("SLanguageL")) {
			Lang = tags [0];
		} else
			Lang = PlayerPrefs.GetString ("SLanguageL");

		languages = new Dictionary<string, Dictionary<string, string>> ();

		// The asset must have a Data root whose elements are named after the tags, each carrying
		// Key and Word attributes.
		reader = XmlReader.Create (new StringReader (languageFile.text));
		xmlDoc.Load (reader);

		int tagsLenth = tags.Length;
		for (int tagIndex = 0; tagIndex < tagsLenth; tagIndex++) {
			// Dictionary.Add throws if a tag is listed twice or if a key repeats within one
			// language.
			languages.Add (tags[tagIndex], new Dictionary<string, string> ());

			// GetElementsByTagName matches descendants at any depth under Data.
			XmlNodeList wordList = xmlDoc ["Data"].GetElementsByTagName (tags[tagIndex]);
			for (int wordIndex = 0; wordIndex < wordList.Count; wordIndex++) {
				languages [tags[tagIndex]].
				Add (wordList [wordIndex].Attributes ["Key"].Value,wordList [wordIndex].Attributes ["Word"].Value);
			}
				
		}
		SetText (Lang);
	}

	// Update is called once per frame
	void Update ()
	{
		// This keeps lang equal to the saved language every frame, which is how a SetLang change
		// reaches GetWord(key).
		lang = PlayerPrefs.GetString ("SLanguageL");
	}

	/// <summary>
	/// Throws KeyNotFoundException when the language or the key is absent.
	/// </summary>
	public string GetWord (string lan, string key)
	{
		return languages [lan] [key];
	}

	public string GetWord (string key)
	{
		return languages [lang] [key];
	}



	/// <summary>
	/// This only acts while the saved language is HI. In each space-separated word, every U+093F
	/// vowel sign is swapped with the character before it, so the characters A, B, U+093F become A,
	/// U+093F, B. A sign at index 0 stays put, because the loop starts at 1.
	/// </summary>
	string changeHindiGlyph(string originalText) {
		if (PlayerPrefs.GetString ("SLanguageL").Equals ("HI")) {
			string[] splitText = originalText.Split (' ');

			for (int loop = 0; loop < splitText.Length; loop++) {
				if (splitText [loop].Contains ("ि")) {
					char[] charList = splitText [loop].ToCharArray ();
					for (int innerLoop = 1; innerLoop < charList.Length; innerLoop++)
						if (charList [innerLoop] == '\u093F') {
							charList [innerLoop] = charList [innerLoop - 1];
							charList [innerLoop - 1] = '\u093F';
						}
					splitText [loop] = new string (charList);
				}
			}
			// Rejoining with single spaces restores the word boundaries used by the split.
			originalText = string.Join (" ", splitText);
		}
		return originalText;
	}



	public void SetText (string language) {
		// A scene that has a loading label only gets that one text. Otherwise every other Text,
		// Image and sprite array below is used without a null check, so all of them must be
		// assigned.
		if (loading != null) {
			loading.text = string.Empty + changeHindiGlyph (GetWord (language, "Loading"));
		}
		else
		{
			tapHereTxt.text = string.Empty + changeHindiGlyph(GetWord(language, "Tap Here"));
				languageTxt.text = string.Empty + changeHindiGlyph(GetWord(language, "Language"));
				hindiTxt.text = string.Empty + changeHindiGlyph(GetWord(language,  "Hindi"));
				lvinfop1targetSc.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.TargetText"));
				lvinfop2targetSc.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.TargetText"));

				saveLvlTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.SaveLvlText"));
				saveLvlEmailTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.Email"));
				saveLvlplaceholderTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.EmailPlaceHolderText"));
				saveLvlInvalidEmailID.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.InvalidEmailId"));
				saveLevelNoteTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.SaveLevelNoteText"));

				downLoadEmailTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.Email"));
				downLoadplaceholderTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.EmailPlaceHolderText"));
				downloadInvalidEmailId.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.InvalidEmailId"));
				downLoadNoteTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.DownLoadNoteText"));
			lvlCmpyourScTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.YourScore"));
			youFailedTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.YouFailed"));
			IAPpowerupsTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.PowerUps"));
			toContinuePlayingTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.toContinuePlaying"));

				yourScore960.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.TargetText"));
				yourScore1920.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.TargetText"));

				downLoadTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.Download"));
				helppopupTxt.text = string.Empty + changeHindiGlyph(GetWord (language, "Map.HelpText"));

				// Tags other than EN and HI keep index 0 and so show the English sprites.
				int imgIndex = 0;
				if (language.Equals ("EN")) {
					imgIndex = 0;
				} else if (language.Equals ("HI")) {
					imgIndex = 1;
				} 
			play.sprite = playsp [imgIndex];
			lvinfop2goals.sprite = goalssp [imgIndex];
			lvinfop2play.sprite = playsp [imgIndex];
			lvinfop1goals.sprite= goalssp [imgIndex] ;
			lvinfop1play.sprite =  playsp [imgIndex];

				helpSaveIm.sprite= helpSaveImsp[ imgIndex];
				helpDownloadIm.sprite= downLoadsp [imgIndex];
				helpSupportIm.sprite= helpSupportImsp [imgIndex];
				helpLanguageIm.sprite= helplangSp [imgIndex];
				saveLvlSaveIm.sprite= saveLvlSaveImsp [imgIndex];
				downLoaddownIm.sprite= downLoadsp [imgIndex];
				lvlCmpShareOnIm.sprite=lvlCmpShareOnImsp[imgIndex];
				outOfMovesGiveUpIm.sprite=outOfMovesGiveUpImsp[imgIndex] ;
				IAPcloseIm.sprite= IAPcloseImsp[imgIndex];
				LvlFail2replayim.sprite=replaysp[imgIndex];
				LvlFail1replayim.sprite= replaysp[imgIndex];



				// The 960 and 1920 image sets draw from the same sprite arrays, so both show the
				// same language.
				scoreIm960.sprite = scoreSp [imgIndex];
				lvlIm960.sprite = lvlSp [imgIndex];
				goals960.sprite = targetgoalsSp [imgIndex];

				scoreIm1920.sprite = scoreSp [imgIndex];
				lvlIm1920.sprite = lvlSp [imgIndex];
				goals1920.sprite = targetgoalsSp [imgIndex];

		}
	}
}
