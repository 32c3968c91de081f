/*
 * Runs app startup behind a full-screen image and fades that image. Start sets up the LEGO SDK
 * with a configuration URL and two locales, starts tracking, and copies the API key from the
 * configuration's custom values into LegoAPI. One second later it loads the global scene. Each
 * fade animates the Image colour over one second, and only the fade to transparent hides the
 * object at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadScreenController : MonoBehaviour
{
		public static LoadScreenController Instance;

		private const string LEGO_CONFIG_URL = "https://appconfig.example/go/232/ios";
		// Use this for initialization

		void Awake()
		{
				Instance = this;

		}

		void Start ()
		{
				LEGO.LEGOSDK.Log.LogLevel = LEGO.CoreSDK.LogLevel.Verbose;

				LEGO.LEGOSDK.Initialize(config =>
				{
						config.ApplicationConfigurationURL = LEGO_CONFIG_URL;
						config.SupportedLocales = new string[] { "en_US", "da_DK" };
						config.FallbackLocale = "en_US";
				});

				LEGO.Tracking.ModulesTracking.TrackMan(LEGO.LEGOSDK.Modules);
				LEGO.Tracking.TrackingLEGOID.SetupLEGOID(LEGO.Tracking.ModulesTracking.TrackMan(LEGO.LEGOSDK.Modules));

				SceneController.Initialize();

				// The configuration and its "apikey" custom value are read right after Initialize,
				// in the same frame.
				UnityUtilities.LegoAppConfig = LEGO.LEGOSDK.ApplicationConfigurationService.ApplicationConfiguration;

				LegoAPI.API_KEY = UnityUtilities.LegoAppConfig.CustomValues["apikey"];

				UnityUtilities.ExecuteAfterDelay(this, 1f, () =>
				{
						SceneController.LoadScenes(new string[] { "SC_GlobalScene" }, new string[0], () =>
						{
							});
					});
		}

		public void FadeToTransparentInstant()
	{
		gameObject.SetActive(false);
	}

	public void FadeToTransparent()
	{
		Image image = GetComponent<Image>();
		// The target is white with zero alpha, so the fade passes through grey: progress 0.5 gives
		// (0.5, 0.5, 0.5, 0.5).
		Color transparentBlack = new Color(1f, 1f, 1f, 0f);

		UnityUtilities.StartTimedRoutine(this, 1f, (progress) =>
		{
				image.color = Color.Lerp(Color.black, transparentBlack, progress);
				// The object is turned off only when progress equals exactly 1.
				if (progress == 1)
						gameObject.SetActive(false);
		});
	}
	public void FadeToBlack()
	{
		Image image = GetComponent<Image>();
		
		UnityUtilities.StartTimedRoutine(this, 1f, (progress) =>
		{
			Color transparentBlack = new Color(1f, 1f, 1f, 0f);
			// The screen stays shown once black, so it keeps covering the screen.
			image.color = Color.Lerp(transparentBlack, Color.black, progress);
		});
	}
}
