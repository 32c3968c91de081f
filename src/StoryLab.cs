/*
 * Runs the film mini-game in three phases: recording, a curtain interlude and playback. The first
 * tap on a prop or screen region starts a take of m_FilmLength seconds. Each tap is passed to
 * ActorMinifig.Act and stored with its time since the take began. When the take ends, input is
 * switched off and timed Invoke calls close the curtains, reset the actor and lighting for the
 * randomly chosen genre, and reopen the curtains. The stored actions are then replayed against a
 * fresh clock before the level completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StoryLab : BrickManager
{
	private struct FilmActionRecord
	{
		/// <summary>
		/// Seconds since recording began, compared with m_FilmTime during playback.
		/// </summary>
		public float m_TimeStamp;
		public FilmAction m_FilmAction;
	}

	/// <summary>
	/// Actions in recording order; playback removes them from the front.
	/// </summary>
	private List<FilmActionRecord> m_RecordedActions = new List<FilmActionRecord> ();

	public enum FilmGenre
	{
		None,
		Action,
		Horror,
		Love}

	;

	public enum FilmAction
	{
		MoveLeft,
		MoveRight,
		Jump,
		Crouch,
		ClimbRope,
		GetSpooked,
        FindLove
	};

	FilmGenre m_Genre = FilmGenre.None;

	bool m_IsRecording = false;
	bool m_IsPlayingBack = false;

	float m_FilmTime = 0f;

    [Header("StoryLab")]
	public float m_FilmLength = 15f;

	public GameObject m_Director;
	public GameObject m_Cam;
	public GameObject m_RecUI;
	public GameObject m_Curtains;
	public GameObject m_Floor;
	public GameObject m_StageSpooky;
	public GameObject m_TitleSpooky;
	public GameObject m_TitleEnd;

	protected override void Start ()
	{
		// Counts visits before base.Start; StoryLab_New reads the same key to choose its set.
		PlayerPrefs.SetInt ("StoryLabTimesPlayed", PlayerPrefs.GetInt ("StoryLabTimesPlayed") + 1);


		base.Start ();

		// Integer Random.Range excludes its upper bound, so this gives 1 to 3: Action, Horror or
		// Love, never None.
		m_Genre = (FilmGenre)Random.Range (1, 4);
		m_Minifig.GetComponent<ActorMinifig> ().SetGenre (m_Genre);
	}

	protected override void Update ()
	{
		if (m_IsRecording) {
			m_FilmTime += Time.deltaTime;
			// Blinks the record icon so it is hidden in the second half of each second; e.g. it is
			// hidden at 2.7 s and shown at 3.2 s.
			if (m_FilmTime % 1f > 0.5f) {
				m_RecUI.transform.GetChild (0).GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
			} else
				m_RecUI.transform.GetChild (0).GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
			
		} else if (m_IsPlayingBack) {
			m_FilmTime += Time.deltaTime;

			// At most one action fires per frame, so actions stamped close together play on
			// successive frames.
			if (m_RecordedActions.Count > 0) {
				if (m_FilmTime > m_RecordedActions [0].m_TimeStamp) {
					m_Minifig.GetComponent<ActorMinifig> ().Act (m_RecordedActions [0].m_FilmAction);
					m_RecordedActions.RemoveAt (0);
				}
			}
		}

		// StopRecording sets m_DisableInput, so no taps reach OnInput during the interlude or
		// playback.
		if (!m_DisableInput)
			OnInput ();
	}

	public void OnInput ()
	{
		bool t_Acted = false;
		FilmAction t_SelectedFilmAction = FilmAction.MoveLeft;

		if (Input.GetMouseButtonDown (0)) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			// A hit on a prop within 100 units takes priority over the screen regions below.
			if (Physics.Raycast (ray, out hit, 100.0f)) {
				if (hit.transform != null && hit.transform.gameObject.name == "Rope") {
					m_Minifig.GetComponent<ActorMinifig> ().Act (FilmAction.ClimbRope);
					t_Acted = true;
					t_SelectedFilmAction = FilmAction.ClimbRope;
				} else if (hit.transform != null && hit.transform.gameObject.name == "Spooky prop") {
					m_Minifig.GetComponent<ActorMinifig> ().Act (FilmAction.GetSpooked);
					t_Acted = true;
					t_SelectedFilmAction = FilmAction.GetSpooked;
				}
                else if (hit.transform != null && hit.transform.gameObject.name == "Heart")
                {
                    m_Minifig.GetComponent<ActorMinifig>().Act(FilmAction.FindLove);
                    t_Acted = true;
                    t_SelectedFilmAction = FilmAction.FindLove;
                }
            }

			if (!t_Acted) {
				// Mouse coordinates start at the bottom left, so crouch is the bottom third, jump
				// is the top third, and the middle band splits into left and right; e.g. on
				// 1920x1080, a tap at (400, 500) is MoveLeft.
				Rect t_MoveLeftRect = new Rect (0f, Screen.height / 3f, Screen.width / 2f, Screen.height / 3f);
				Rect t_MoveRightRect = new Rect (Screen.width / 2f, Screen.height / 3f, Screen.width / 2f, Screen.height / 3f);
				Rect t_CrouchRect = new Rect (0, 0, Screen.width, Screen.height / 3f);
				Rect t_JumpRect = new Rect (0, Screen.height / 3f * 2, Screen.width, Screen.height / 3f);

				if (t_MoveLeftRect.Contains (Input.mousePosition)) {
					m_Minifig.GetComponent<ActorMinifig> ().Act (FilmAction.MoveLeft);
					t_Acted = true;
					t_SelectedFilmAction = FilmAction.MoveLeft;
				} else if (t_MoveRightRect.Contains (Input.mousePosition)) {
					m_Minifig.GetComponent<ActorMinifig> ().Act (FilmAction.MoveRight);
					t_Acted = true;
					t_SelectedFilmAction = FilmAction.MoveRight;
				} else if (t_JumpRect.Contains (Input.mousePosition)) {
					m_Minifig.GetComponent<ActorMinifig> ().Act (FilmAction.Jump);
					t_Acted = true;
					t_SelectedFilmAction = FilmAction.Jump;
				} else if (t_CrouchRect.Contains (Input.mousePosition)) {
					m_Minifig.GetComponent<ActorMinifig> ().Act (FilmAction.Crouch);
					t_Acted = true;
					t_SelectedFilmAction = FilmAction.Crouch;
				}
			}
		}

		if (t_Acted) {
			// Starting here resets the clock, so the first action is stored with time 0.
			if (!m_IsRecording)
				StartRecording ();

			if (m_IsRecording) {
				FilmActionRecord t_NewFilmActionRecord;
				t_NewFilmActionRecord = new FilmActionRecord ();
				t_NewFilmActionRecord.m_FilmAction = t_SelectedFilmAction;
				t_NewFilmActionRecord.m_TimeStamp = m_FilmTime;

				// The action is stored even when Act ignored it because the actor was busy, so
				// playback repeats the same calls.
				m_RecordedActions.Add (t_NewFilmActionRecord);
			}
		}
	}

	void StartRecording ()
	{
		m_IsRecording = true;
		m_FilmTime = 0f;
		Debug.Log ("Action!");

		m_RecUI.SetActive (true);

		Invoke ("StopRecording", m_FilmLength);
	}

	void StopRecording ()
	{
		m_IsRecording = false;

		m_DisableInput = true;

		Debug.Log ("That's a wrap!");

		m_RecUI.SetActive (false);

		m_Director.GetComponent<Animator> ().SetTrigger ("EndRecording");
		m_Director.transform.parent = null;

		// Delays count from this call: the curtains close at 3 s, the stage changes behind them at
		// 5 s, they open at 7 s and playback begins at 9 s.
		Invoke ("CloseCurtains", 3f);
		Invoke ("ShowGenreTitle", 5f);
		Invoke ("OpenCurtains", 7f);
		Invoke ("StartPlayback", 9f);
	}

	void CloseCurtains ()
	{
		m_Curtains.GetComponent<Animator> ().SetTrigger ("Close");
	}

	void ShowGenreTitle ()
	{
		m_TitleSpooky.SetActive (true);

		m_Floor.SetActive (false);

		m_StageSpooky.SetActive (true);

		// Resets the actor while the curtains hide it; UpdateCamera then snaps the camera into
		// place before it is lowered and re-aimed.
		m_Minifig.GetComponent<ActorMinifig> ().Reset ();

		m_Minifig.GetComponent<ActorMinifig> ().UpdateCamera ();

		m_Cam.transform.Translate (0f, -10f, 0f);
		m_Minifig.GetComponent<ActorMinifig> ().m_CameraHeight = -5f;
		m_Cam.transform.LookAt (m_Minifig.transform.position + new Vector3 (0f, 5f, 0f));
		m_Cam.GetComponent<Camera> ().orthographicSize = 12f;

		m_Director.SetActive (false);

		// Switches from the recording light to the light named for the genre; each light is found
		// by its exact object name.
		GameObject.Find ("DirectionalLight (Recording)").GetComponent <Light> ().enabled = false;
		switch (m_Genre) {
		case FilmGenre.None:
			GameObject.Find ("DirectionalLight (None)").GetComponent<Light> ().enabled = true;
			break;
		case FilmGenre.Action:
			GameObject.Find ("DirectionalLight (Action)").GetComponent<Light> ().enabled = true;
			break;
		case FilmGenre.Horror:
			GameObject.Find ("DirectionalLight (Horror)").GetComponent<Light> ().enabled = true;
			break;
		case FilmGenre.Love:
			GameObject.Find ("DirectionalLight (Love)").GetComponent<Light> ().enabled = true;
			break;
		}
	}

	void OpenCurtains ()
	{
		m_TitleSpooky.SetActive (false);

		m_Curtains.GetComponent<Animator> ().SetTrigger ("Open");
	}

	void StartPlayback ()
	{
		m_IsPlayingBack = true;
		// Restarting the clock lines playback up with the recorded timestamps.
		m_FilmTime = 0f;

		// Playback lasts as long as the take; any action still queued when it ends is not played.
		Invoke ("StopPlayback", m_FilmLength);
	}

	void StopPlayback ()
	{
		m_IsPlayingBack = false;

		m_TitleEnd.SetActive (true);

		Invoke ("Completed", 2f);
	}

	public override void Completed ()
	{
		Debug.Log ("Congratulations! Your new movie is a success! Amazing!");

		m_TitleEnd.SetActive (false);

		OutroEnded ();
	}

	/// <summary>
	/// Orbits the camera round the figure at 20 degrees per second for 15 seconds, 300 degrees in
	/// all.
	/// </summary>
	IEnumerator TestCameraAction ()
	{
		float t_Time = 15f;
		float t_TimePassed = 0f;

		while (t_TimePassed < t_Time) {
			t_TimePassed += Time.fixedDeltaTime;

			m_Cam.transform.RotateAround (m_Minifig.transform.position, new Vector3 (0, 1, 0), 20 * Time.fixedDeltaTime);

			yield return new WaitForFixedUpdate ();
		}
	}
}
