/*
 * Sets the text of a UI Text or tk2dTextMesh on the same object to an entry of languageDictionary.
 * The entry's index is the system language's upper-case name as found in suportedLanguages, with
 * index 0 as the fallback. Start sets the text once, and the first OnGUI call sets it again if the
 * shown text differs, then stops.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextLanguage : MonoBehaviour {

	public List<string> suportedLanguages = new List<string>();
	public List<string> languageDictionary = new List<string>();

	int languageActual=0;

	bool translated = false;

	// Use this for initialization
	void Start () {

		// IndexOf gives -1 for an unlisted language, and any result up to 0 uses entry 0. Both
		// lists must line up index by index.
		languageActual = suportedLanguages.IndexOf(Application.systemLanguage.ToString().ToUpper());

		if(languageActual > 0)
		{
			if(GetComponent<Text>())
			{
				GetComponent<Text>().text = languageDictionary[languageActual];
			}
			else if(GetComponent<tk2dTextMesh>())
			{
				GetComponent<tk2dTextMesh>().text = languageDictionary[languageActual];
			}
		}
		else if(GetComponent<Text>())
		{
			GetComponent<Text>().text = languageDictionary[0];
		}
		else if(GetComponent<tk2dTextMesh>())
		{
			GetComponent<tk2dTextMesh>().text = languageDictionary[0];	
		}
	}

	void OnGUI()
	{
		if (!translated) 
		{
			languageActual = suportedLanguages.IndexOf (Application.systemLanguage.ToString ().ToUpper ());

			if (languageActual < 0)
				languageActual = 0;

			string tmp = string.Empty;
			if(GetComponent<Text>())
			{
				tmp = GetComponent<Text>().text;
			}
			else if(GetComponent<tk2dTextMesh>())
			{
				tmp = GetComponent<tk2dTextMesh>().text;
			}

			if(tmp != languageDictionary[languageActual])
			{

				if(GetComponent<Text>())
				{
					GetComponent<Text>().text = languageDictionary[languageActual];
				}
				else if(GetComponent<tk2dTextMesh>())
				{
					GetComponent<tk2dTextMesh>().text = languageDictionary[languageActual];
				}
			}
			
			translated = true;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
