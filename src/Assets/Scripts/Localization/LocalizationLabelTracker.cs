namespace Assets.Scripts.Localization
{
	/// <summary>
	/// Debugging aid held by Localization; it tracks nothing yet.
	/// </summary>
	public class LocalizationLabelTracker
	{
	}
}
