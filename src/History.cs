/*
 * Runs the history room: one year object is shown per visit, chosen by a PlayerPrefs play count.
 * Activate starts a build without a click, and later builds follow left clicks only while input is
 * enabled. EnableInput, reached through Librarian.Resume, turns input back on. Completion runs the
 * base completion first, then sends EnableBox to the active year and triggers the box animator.
 */
using UnityEngine;
using System.Collections.Generic;
using LEGOTracking;

public class History : BrickManager {

    [Header("History")]
    public GameObject m_Box;
    public List<GameObject> m_Years;

    private GameObject m_ActiveYear;

    protected override void Start()
    {
        for (int i = 0; i < m_Years.Count; i++)
        {
            if (i == PlayerPrefs.GetInt("HistoryTimesPlayed") % m_Years.Count)
            {
                m_Years[i].SetActive(true);
                m_ActiveYear = m_Years[i];
            }
            else
            {
                m_Years[i].SetActive(false);
            }
        }
        base.Start();
        if (UnityUtilities.CurrentRoomSettings != null)
        {
            if (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay)
            {
                PlayerPrefs.SetInt("HistoryTimesPlayed", PlayerPrefs.GetInt("HistoryTimesPlayed") + 1);
                Activate();
                return;
            }
        }
        m_DisableInput = true;
        if (PostRoomController.Instance != null)
        {
            PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);
        }
        if (RoomBackButton.Instance != null)
        {
            RoomBackButton.Instance.Hide();
        }
    }

    public override void Activate()
    {
        // Calls BuildBricks at the origin before the base activation, without waiting for a click.
        BuildBricks(Vector3.zero);
        base.Activate();
    }

    protected override void Update()
    {
        if(!m_DisableInput)
        {
            if(Input.GetMouseButtonDown(0))
            {
                BuildBricks(Input.mousePosition);
            }
        }
        base.Update();
    }

    protected override void BuildComplete()
    {
        base.BuildComplete();
        if (m_BuildStep == m_SuperGroup.transform.childCount)
        {
            Completed();
        }
    }

    public void EnableInput()
    {
        m_DisableInput = false;
    }

    public override void Completed()
    {
        base.Completed();
        // The active year needs an EnableBox receiver, because this message requires one.
        m_ActiveYear.SendMessage("EnableBox");
        m_Box.GetComponent<Animator>().SetTrigger("Completed");
    }
}
