/*
 * Runs a brick-building stage. Start picks one of m_Sets from the play counter, along with the
 * matching cast. It then either activates the room or, for a finished room that is not being
 * replayed, turns input off and shows the post-room screen. Clicks are passed to BuildBricks. When
 * the build step reaches the super group's child count, the cast play their intro animations in
 * turn before the base completion runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryLab_New : BrickManager
{
    [Header("StoryLab")]
    public GameObject m_WesternActor;
    public GameObject m_WesternExtra;
    public GameObject m_KnightActor;
    public GameObject m_KnightExtra;
    private GameObject m_Actor;
    private GameObject m_Extra;

    public GameObject m_Gaffer;
    public GameObject m_SoundGuy;

    public List<GameObject> m_Sets;
    private GameObject m_ActiveSet;
    public List<GameObject> m_Scaffolding;

    private int m_Stage;

    protected override void Start()
    {
        for (int i = 0; i < m_Sets.Count; i++)
        {
            // Cycles the sets by visit count; e.g. after 5 plays with 2 sets, index 1 is used. Set
            // 0 gets the western cast and any other set gets the knight cast.
            if(i == PlayerPrefs.GetInt("StoryLabTimesPlayed") % m_Sets.Count)
            {
                m_Sets[i].SetActive(true);
                m_ActiveSet = m_Sets[i];

                if(i == 0)
                {
                    m_Actor = m_WesternActor;
                    m_Extra = m_WesternExtra;
                }
                else
                {
                    m_Actor = m_KnightActor;
                    m_Extra = m_KnightExtra;
                }

                m_Actor.SetActive(true);
                m_Extra.SetActive(true);
            }
            else
            {
                m_Sets[i].SetActive(false);
            }
        }

        // The set and cast are chosen before base.Start runs.
        base.Start();

        if (UnityUtilities.CurrentRoomSettings != null && (UnityUtilities.CurrentRoomSettings.IsCompleted() == false || UnityUtilities.CurrentRoomSettings.isReplay))
        {
            // The counter is raised after the set is picked, so the next visit moves on to the
            // next set.
            PlayerPrefs.SetInt("StoryLabTimesPlayed", PlayerPrefs.GetInt("StoryLabTimesPlayed") + 1);
            this.Activate();
        }
        else
        {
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
    }

    public override void Activate()
    {
        base.Activate();
    }

    protected override void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            BuildBricks(Input.mousePosition);
        }

        base.Update();
    }

    protected override void BuildComplete()
    {
        base.BuildComplete();

        if(m_BuildStep == m_SuperGroup.transform.childCount)
        {
            Completed();
        }
    }

    public void EnableInput()
    {
        m_DisableInput = false;
    }

    /// <summary>
    /// Reached by name through StoryLabMinifig's Turn; hands each scaffold piece to physics and
    /// knocks it with a spin and a push along x.
    /// </summary>
    private void ScaffoldFall()
    {
        foreach (GameObject GO in m_Scaffolding)
        {
            GO.GetComponent<Rigidbody>().isKinematic = false;
            GO.GetComponent<Rigidbody>().AddRelativeTorque(10, 0 ,0, ForceMode.Impulse);
            GO.GetComponent<Rigidbody>().AddForce(10, 0, 0, ForceMode.Impulse);
        }
    }

    public override void Completed()
    {
        m_Actor.GetComponent<Animator>().SetTrigger("Intro");

        // The intros are staggered: the actor starts at 0 s, the extra at 0.3 s, the gaffer at 0.8
        // s, and the sound crew and base completion at 1.3 s.
        UnityUtilities.ExecuteAfterDelay(this, 0.3f, () =>
        {
            m_Extra.GetComponent<Animator>().SetTrigger("Intro");

            UnityUtilities.ExecuteAfterDelay(this, 0.5f, () =>
            {
                m_Gaffer.GetComponent<Animator>().SetTrigger("Intro");

                UnityUtilities.ExecuteAfterDelay(this, 0.5f, () =>
                {
                    m_SoundGuy.GetComponent<Animator>().SetTrigger("Intro");
                    base.Completed();

                    UnityUtilities.ExecuteAfterDelay(this, 0.8f, () =>
                    {
                        
                    }
                    );
                }
                );

            });

        }
        );
    }
}
