/*
 * Looks up UI texts of the current language, reading its Resources file once and caching it until
 * CurrentLocale changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocaleManager : MonoBehaviour
{
	private string currentLocale = "EN";
	private Dictionary<string, string> texts;

	public string CurrentLocale
	{
		get { return currentLocale; }
		set
		{
			currentLocale = value;
			texts = null;
		}
	}

	// Los textos estan en Resources/Locale/<idioma>.txt, una linea Clave=Texto cada uno
	public string GetText(string key)
	{
		if(texts == null)
		{
			texts = new Dictionary<string, string>();
			var file = (TextAsset)Resources.Load("Locale/" + currentLocale, typeof(TextAsset));

			foreach(var line in file.text.Split('\n'))
			{
				// Splits at the first '=' only, so a text may contain '='; lines without one are
				// skipped.
				var pair = line.TrimEnd('\r').Split('=', 2);

				if(pair.Length == 2)
				{
					texts[pair[0]] = pair[1];
				}
			}
		}

		return texts[key];
	}
}
