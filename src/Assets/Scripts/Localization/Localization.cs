using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

namespace Assets.Scripts.Localization
{
	public class Localization : MonoBehaviour
	{
		public static Localization Instance;
		[Header("Settings")]
		public LocalizationSettings settings;

		public List<LocalizationLanguage> languages;
		public LocalizationLanguage selectedLanguage;


		[Header("Debugging")]
		public bool debugProcess;
		private string selectedLanguageKey = "Localization.SelectedLanguage";
		private string languageFolder = "Localization";

		/// <summary>
		/// Contains all the localized strings
		/// </summary>
		public Dictionary<string, string> languageDictionary = new Dictionary<string, string>();

		//Debugging
		public LocalizationLabelTracker labelTracker = new LocalizationLabelTracker();

		[ContextMenu("Force Awake - Update")]
		void Awake()
		{
			Instance = this;

			// A language stored by an earlier SetLanguage is used again. Otherwise Danish devices
			// get "dk", and every other system language falls back to "en".
			if (PlayerPrefs.HasKey(selectedLanguageKey))
			{
				SetLanguage(PlayerPrefs.GetString(selectedLanguageKey));
			}
			else if (Application.systemLanguage == SystemLanguage.Danish)
			{
				SetLanguage("dk");
			}
			else
			{
				SetLanguage("en");
			}
		}

		/// <summary>
		/// Sets the language.
		/// </summary>
		/// <param name='language'>
		/// Language Code.
		/// </param>
		public void SetLanguage(string language)
		{
			// If no language has the code, Find returns null and the overload below throws on
			// language.code.
			SetLanguage(languages.Find((LocalizationLanguage lang) => { return lang.code.Equals(language); }));
		}

		public void SetLanguage(LocalizationLanguage language)
		{
			if (debugProcess)
			{
				Debug.Log("Setting language to... " + language.code);
			}

			// The dictionary is cleared before Load so strings of the previous language do not
			// remain.
			languageDictionary.Clear();
			language.Load();
			selectedLanguage = language;
			PlayerPrefs.SetString(selectedLanguageKey, language.code);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Gets a localized string from the localization dictionary.
		/// </summary>
		/// <returns>The localized string.</returns>
		/// <param name="key">Key of the localized string.</param>
		public string GetString(string key)
		{
			if (languageDictionary.ContainsKey(key))
			{
				return languageDictionary[key];
			}

			// A missing key returns the key itself, so untranslated labels show their key rather
			// than an empty text.
			return key;
		}

		public string GetString(string key, params KeyValuePair<string, string>[] dynamicValues)
		{
			string localizedString = GetString(key);

			for (int i = 0; i < dynamicValues.Length; i++)
			{
				// Placeholders take the form %{name}; for example "Hi %{user}" with user=Ana gives
				// "Hi Ana".
				localizedString = localizedString.Replace("%{" + dynamicValues[i].Key + "}", dynamicValues[i].Value);
			}

			return localizedString;
		}

		public Dictionary<string, string> ParseLanguageFile(TextAsset languageFile, Dictionary<string, string> dictionary)
		{
			return ParseLanguageFile(languageFile.text, dictionary);
		}

		/// <summary>
		/// Runs the LitJson Mapper to create a fully qualified dictionary.
		/// </summary>
		/// <returns>The LitJson JSON in the form of a dictionary.</returns>
		/// <param name="json">JSON text of a language file.</param>
		public Dictionary<string, string> ParseLanguageFile(string json, Dictionary<string, string> dictionary)
		{
			try
			{
				JsonData parsedJson = JsonMapper.ToObject<JsonData>(json);
				ParseChild(string.Empty, parsedJson, dictionary);
				return dictionary;
			}
			catch (Exception e)
			{
				Debug.LogError("[OneSky] Error in JSON parsing!\n" + e.Message);
			}
			// Returns null on a parse error, not the dictionary passed in.
			return null;
		}

		private void ParseChild(string parentKey, JsonData childNode, Dictionary<string, string> dictionary)
		{
			foreach (string key in childNode.Keys)
			{
				if (childNode[key].IsString)
				{
					// Leaf keys always start with a dot: {"menu":{"title":"X"}} gives
					// ".menu.title", while nested groups join without a leading dot.
					string fullKey = parentKey + "." + key;
					if (dictionary.ContainsKey(fullKey))
					{
						// On a duplicate key only that entry is skipped, and the first value is
						// kept.
						continue;
					}

					dictionary.Add(fullKey, childNode[key].ToString());
				}
				else
				{
					string newKey = parentKey == string.Empty ? key : parentKey + "." + key;
					ParseChild(newKey, childNode[key], dictionary);
				}
			}
		}
	}
}
