/*
 * Fetches poster images from a server, caches them on disk and turns them into sprites for the
 * level map. At startup it posts an authenticated form to get the poster list, then waits until
 * the LevelManager's level list has data. It starts one LoadImages coroutine per poster; each
 * first runs DownloadSpriteForLevelMap, which writes the image to persistent storage unless a file
 * is already there, and then reads that file back from disk. The component survives scene loads,
 * so postersSpriteDict fills in the background and stays available to later scenes.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using System.IO;

public class PostersDownloadHandler : MonoBehaviour {


	/// <summary>
	/// Keyed by the text after the space in the file name, so "Poster 5" is stored under "5".
	/// Entries arrive one by one as coroutines finish, so readers may find it incomplete.
	/// </summary>
	public Dictionary<string,Sprite> postersSpriteDict = new Dictionary<string, Sprite>();

	// The poster server's "user:password" for basic auth, set by the scene.
	public string postersCredentials;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		GetPostersURLFromServer ();
	}

	public void GetPostersURLFromServer()
	{
		StartCoroutine(ConnectServerForPostersURL());
	}
	
	IEnumerator ConnectServerForPostersURL()
	{
		WWWForm form = new WWWForm();
		
		form.AddField("timestamp", string.Empty);
		
		// The form's headers and body are taken first; Authorization is then added to that header
		// dictionary, which is passed with the body to the request.
		Dictionary<string, string> headers = form.headers;
		byte[] rawData = form.data;
		headers["Authorization"] = "Basic " + System.Convert.ToBase64String(Encoding.ASCII.GetBytes(postersCredentials));
		
		WWW www = new WWW("http://posters.example/get_object_list/6/32/38", rawData, headers);

		yield return www;
		
		// Polls once per frame until the level list has capacity, so the fallback count below sees
		// a populated list. A GameObject named "LevelManager" with that component must exist.
		while (GameObject.Find ("LevelManager").GetComponent<LevelManager> ().levelDataList.Capacity == 0)
						yield return null;
		
		if(string.IsNullOrEmpty(www.text) || www.error != null)
		{
			// With no usable response, posters load from the disk cache only, using an empty URL.
			// Numbering runs from 4 to ceil(levels/6); 40 levels give ceil(6.67) = 7, so
			// Posters 4 to 7.
			for(int i=4;i<=Mathf.Ceil(GameObject.Find ("LevelManager").GetComponent<LevelManager>().levelDataList.Count/6f);i++)
			{
				StartCoroutine(LoadImages("","Poster "+i));
			}
		}
		else
		{
			// On Success from server.
			List<Dictionary<string,string>> responseList = JsonReader.Deserialize<List<Dictionary<string,string>>>(www.text);

			// Server entries are numbered from 4, the same as the fallback loop, so the first
			// entry becomes "Poster 4", the second "Poster 5", and so on.
			int posterNumber=4;
			foreach (Dictionary<string,string> postersDict in responseList) {
				// Each entry must have a "poster_image_fn" key; its value is appended to the
				// server base to form the image URL.
				StartCoroutine (LoadImages ("http://posters.example/" + postersDict ["poster_image_fn"], "Poster "+posterNumber));
				posterNumber++;
			}
		}
		
	}

	IEnumerator LoadImages(string URL, string fileName)
	{
		// Waits for the download step to finish, so the file check below sees a file that was just
		// written.
		yield return StartCoroutine(DownloadSpriteForLevelMap(URL, fileName));

		// With no cached file and a failed download, no sprite is added for this poster.
		if(File.Exists(Application.persistentDataPath+fileName))
		{
			Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			WWW www = new WWW("file://"+ Application.persistentDataPath+fileName);
			yield return www;
			if(!string.IsNullOrEmpty(www.error))
			{
				yield break;
			}

			texture.LoadImage(www.bytes);

			// Load sprite using normal texture.
			Sprite image = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			// The duplicate check keeps a second load of the same poster number from throwing in
			// Add.
			if(!postersSpriteDict.ContainsKey(fileName.Split(' ')[1]))
				postersSpriteDict.Add(fileName.Split(' ')[1],image);

		}

	}

	IEnumerator DownloadSpriteForLevelMap(string URL,string fileName)
	{
		// Yields once before doing any work.
		yield return new WaitForSeconds(0);
		
		// A cached file skips the network entirely, so a poster already on disk is never
		// downloaded again.
		if(File.Exists(Application.persistentDataPath+fileName))
		{
			yield break;
		}

		WWW www = new WWW(URL);
		yield return www;

		
		// Only a successful download is written, so a failed request leaves no partial file for
		// LoadImages to read.
		if(www.error == null)
		{
			File.WriteAllBytes(Application.persistentDataPath+fileName, www.bytes);
		}
	}
}
