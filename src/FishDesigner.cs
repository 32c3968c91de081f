/*
 * Runs the fish room: one fish is chosen per visit by a PlayerPrefs play count and its skeleton is
 * switched on. Its bricks are built on left clicks and attached to their animation parents as they
 * land. Finishing the build triggers the skeleton's Completed animation and opens the floor hatch.
 * Splash arrives by message from ScubaDiver and plays the splash particle under the fish.
 */
using UnityEngine;
using System.Collections.Generic;
using LEGOTracking;

public class FishDesigner : BrickManager {

    [Header("Fish Designer")]
    public List<GameObject> m_Fish;
    public GameObject m_FloorHatch;
    public Material m_WaterSplash;
    public Material m_WaterSplashFading;
    public GameObject m_SplashParticle;

    /// <summary>
    /// Set in Start to the fish that is shown, and read by both Splash and Completed.
    /// </summary>
    private GameObject m_ActiveFish;

    protected override void Start()
    {   
        for (int i = 0; i < m_Fish.Count; i++)
        {
            // With a play count of 4 and 3 fish, index 1 is shown. The count is raised only
            // afterwards, so the next visit shows index 2.
            if (i == PlayerPrefs.GetInt("FishDesignerTimesPlayed") % m_Fish.Count)
            {
                m_Fish[i].SetActive(true);
                m_ActiveFish = m_Fish[i];
                m_ActiveFish.GetComponent<AnimatedConstruction>().m_Skeleton.SetActive(true);
            }
            else
            {
                m_Fish[i].SetActive(false);
            }
        }
        base.Start();
        if (UnityUtilities.CurrentRoomSettings != null)
        {
            if (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay || UnityUtilities.CurrentRoomSettings.isReplay)
            {
                PlayerPrefs.SetInt("FishDesignerTimesPlayed", PlayerPrefs.GetInt("FishDesignerTimesPlayed") + 1);
                Activate();
                return;
            }
        }
        // Complete Menu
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
        if (m_BuildStep == m_SuperGroup.transform.childCount)
        {
            Completed();
        }
    }

    protected override void MoveEnd(GameObject i_Brick)
    {
        AttachToAnimationParent(i_Brick.GetComponent<Brick>());
        base.MoveEnd(i_Brick);
    }

    /// <summary>
    /// Places the particle at the x and z of the skeleton's second child, at a fixed height of
    /// -1.27, so the skeleton needs at least two children.
    /// </summary>
    private void Splash()
    {
        m_SplashParticle.transform.position = new Vector3(m_ActiveFish.GetComponent<AnimatedConstruction>().m_Skeleton.transform.GetChild(1).transform.position.x, -1.27f, m_ActiveFish.GetComponent<AnimatedConstruction>().m_Skeleton.transform.GetChild(1).transform.position.z);
        m_SplashParticle.GetComponent<ParticleSystem>().Play();
    }

    public override void Completed()
    {
        m_DisableInput = true;
        m_ActiveFish.GetComponent<AnimatedConstruction>().m_Skeleton.GetComponent<Animator>().SetTrigger("Completed");
        m_FloorHatch.GetComponent<Animator>().SetTrigger("Open");
        base.Completed();
    }
}
