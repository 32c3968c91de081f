using System;

namespace Assets.Scripts.Localization
{
	/// <summary>
	/// Inspector settings of Localization; nothing is configured here yet.
	/// </summary>
	[Serializable]
	public class LocalizationSettings
	{
	}
}
