/*
 * Swaps sets of additively loaded scenes in two phases: the listed scenes that are loaded are
 * unloaded first, and once the unload queue empties the load queue starts; when the last awaited
 * scene reports loaded, the request's first scene is made active and the completion callback runs.
 * Progress is tracked in static queues fed by SceneManager events, so Initialize must run before
 * any request, and a new request replaces the queues of one still running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneController
{
	/// <summary>
	/// Names still awaited; the load and unload events remove each entry as its scene arrives or
	/// leaves.
	/// </summary>
	private static List<string> loadQueue = new List<string>();
	private static List<string> unloadQueue = new List<string>();

	private static Scene mainLoadingScene;
	private static string mainLoadingSceneString;

	public const string HOME_SCREEN_SCENE = "SC_HomeScreen";
	public const string PERSONAL_SCENE = "SC_PersonalScreen";
	public const string TRANSITION_SCENE = "SC_TransitionsScene";
	public const string INTRO_MOVIE_SCENE = "SC_MoviePlayerScene";
	private static System.Action completeAction = null;
	private static bool isInitialized = false;
	/// <summary>
	/// Set by LoadScenes and cleared by FinishLoading; load events count toward a request only
	/// while it is true.
	/// </summary>
	private static bool isLoading = false;

	public static string GetMainLoadingString() {
		return mainLoadingSceneString;
	}

	public static void SetMainLoadingString(string value) {
		mainLoadingSceneString = value;
	}

	public static void Initialize() {
		if(isInitialized) {
			return;
		}

		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;

		isInitialized = true;
	}

	public static void LoadScenes(string[] toLoad, string[] toUnload) {
		LoadScenes(toLoad, toUnload, null);
	}

	public static void LoadScenes(string[] toLoad, string[] toUnload, System.Action onComplete) {
		isLoading = true;
		// The first scene in toLoad becomes the one made active when loading finishes, so toLoad
		// must not be empty.
		mainLoadingSceneString = toLoad[0];
		loadQueue = new List<string>(toLoad);
		unloadQueue = new List<string>(toUnload);
		completeAction = onComplete;

		Tracking.TimedActionStart(Tracking.TimedActionType.LoadingRoom);

		StartUnloadings();
	}

	private static void StartLoading()
	{
		// Walks backwards so that RemoveAt keeps the indices still to visit valid. Scenes already
		// loaded are dropped and will not be waited for; when none is left to load, the loading
		// finishes at once.
		for (int i = loadQueue.Count - 1; i >= 0; i--)
		{
			string newLevel = loadQueue[i];
			if (SceneManager.GetSceneByName(newLevel).isLoaded)
			{
				if (newLevel.Equals(mainLoadingSceneString)) {
					mainLoadingScene = SceneManager.GetSceneByName(newLevel);
				}
				loadQueue.RemoveAt(i);
			}
			else 
			{
				SceneManager.LoadSceneAsync(newLevel, LoadSceneMode.Additive);
			}
		}
		if (isLoading && loadQueue.Count == 0)
		{
			FinishLoading();
		}
	}

	private static void StartUnloadings()
	{
		// Walks backwards while removing; names that are empty or not loaded are dropped, since no
		// unload event would come for them.
		for (int i = unloadQueue.Count - 1; i >= 0; i--)
		{
			string sceneName = unloadQueue[i];
			if (!SceneManager.GetSceneByName(sceneName).isLoaded || string.IsNullOrEmpty(sceneName))
			{
				unloadQueue.Remove(sceneName);
			}
		}
		// While anything is unloading, loading waits for OnSceneUnloaded to empty the queue.
		if (unloadQueue.Count > 0)
		{
			foreach (var unloadThisLevel in unloadQueue)
			{
				SceneManager.UnloadSceneAsync(unloadThisLevel);
			}
		}
		else
		{
			StartLoading();
		}
	}

	private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Scenes loaded outside a request are ignored here.
		if (!isLoading) {
			return;
		}

		if(scene.name.Equals(mainLoadingSceneString)) {
			mainLoadingScene = scene;
		}

		if (loadQueue.Contains(scene.name))
		{
			loadQueue.Remove(scene.name);
		}

		if (loadQueue.Count == 0)
		{
			FinishLoading();
		}
	}

	private static void OnSceneUnloaded(Scene scene)
	{
		if (unloadQueue.Contains(scene.name))
		{
			unloadQueue.Remove(scene.name);
		}

		// Loading starts only after the last awaited unload is reported.
		if (unloadQueue.Count == 0) {
			StartLoading();
		}
	}

	private static void FinishLoading()
	{
		// The request is done, so scenes loaded later are not taken for part of it.
		isLoading = false;
		// Activation waits 0.1 s and the callback a further 0.1 s, both timed on
		// GameInitializer.Instance, which must exist; the tracking stop is logged before the
		// callback runs.
		UnityUtilities.ExecuteAfterDelay(GameInitializer.Instance, 0.1f, () =>
			{
				SceneManager.SetActiveScene(mainLoadingScene);
				UnityUtilities.ExecuteAfterDelay(GameInitializer.Instance, 0.1f, () =>
				{
					if (completeAction != null) {
						completeAction();
					}
				});

				Tracking.TimedActionStop(Tracking.TimedActionType.LoadingRoom);

			});
	}

	public static void GoToRoom(string sceneName, System.Action onComplete)
	{
		Tracking.NavigationState(sceneName);
		LoadScenes(new string[] { sceneName }, new string[] { HOME_SCREEN_SCENE, PERSONAL_SCENE }, onComplete);
	}

	public static void GoToHomeScreen(System.Action onComplete)
	{
		// The unload list is built before LoadScenes overwrites mainLoadingSceneString, so it
		// names the scene being left, such as a room opened by GoToRoom.
		LoadScenes(new string[] { HOME_SCREEN_SCENE, PERSONAL_SCENE, TRANSITION_SCENE }, new string[] { mainLoadingSceneString }, onComplete);
	}

	public static void GoToIntroMovieScreen(System.Action onComplete)
	{
		Tracking.NavigationState(INTRO_MOVIE_SCENE);
		LoadScenes(new string[] { INTRO_MOVIE_SCENE }, new string[] { mainLoadingSceneString, PERSONAL_SCENE, TRANSITION_SCENE }, onComplete);
	}

	public static void GoToHomeScreenSmooth(System.Action onFade)
	{
		// Fades in first, swaps scenes while the screen is covered, then runs onFade before fading
		// out.
		FadeTransitionController.Instance.FadeIn(() =>
			{
				GoToHomeScreen(() =>
					{
						onFade();
						FadeTransitionController.Instance.FadeOut(() => { });
					});
			});
	}

	public static bool IsInHomeScreen()
	{
		// The string starts null, so this needs a request or SetMainLoadingString to have run
		// first.
		return mainLoadingSceneString.Equals(HOME_SCREEN_SCENE);
	}
}
