using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Localization
{
	/// <summary>
	/// Shows the localized string of key on the Text of this object, with each %{name} placeholder
	/// replaced by the dynamic value of that name.
	/// </summary>
	public class LocalizationLabel : MonoBehaviour
	{
		public string key;

		private Text label;
		private Dictionary<string, string> dynamicValues = new Dictionary<string, string>();

		void Start()
		{
			UpdateText();
		}

		public void SetKey(string key)
		{
			this.key = key;
			UpdateText();
		}

		public void SetDynamicValue(string name, string value)
		{
			dynamicValues[name] = value;
			UpdateText();
		}

		private void UpdateText()
		{
			// Looked up here rather than in Awake, because the label can be changed while its object
			// is still inactive.
			if (label == null)
			{
				label = GetComponent<Text>();
			}

			label.text = Localization.Instance.GetString(key, dynamicValues.ToArray());
		}
	}
}
