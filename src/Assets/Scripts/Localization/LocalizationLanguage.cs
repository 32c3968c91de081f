using UnityEngine;
using System;

namespace Assets.Scripts.Localization
{
	/// <summary>
	/// A language the game offers. Its strings live in Resources/Localization/[code].
	/// </summary>
	[Serializable]
	public class LocalizationLanguage
	{
		public string code;
		public string englishName;

		/// <summary>
		/// Adds the strings of this language's file to Localization's dictionary.
		/// </summary>
		public void Load()
		{
			TextAsset languageFile = Resources.Load<TextAsset>("Localization/" + code);
			Localization.Instance.ParseLanguageFile(languageFile, Localization.Instance.languageDictionary);
		}
	}
}
