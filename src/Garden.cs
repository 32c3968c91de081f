/*
 * Runs the garden room: one flower from m_Flowers is shown per visit, chosen by a PlayerPrefs play
 * count, and its bricks are built on left clicks until the build step reaches the super group's
 * child count. Sneeze arrives by message from FlowerArtist and knocks the last bricks of the super
 * group loose with random impulses.
 */
using UnityEngine;
using System.Collections.Generic;
using LEGOTracking;

public class Garden : BrickManager {

    [Header("Garden")]
    public List<GameObject> m_Flowers;
    public int m_SneezeAffectGroupAmount = 2;

    protected override void Start()
    {
        for (int i = 0; i < m_Flowers.Count; i++)
        {
            // The count is read before Start increments it, so successive visits cycle through the
            // flowers in order.
            if (i == PlayerPrefs.GetInt("GardenTimesPlayed") % m_Flowers.Count)
            {
                m_Flowers[i].SetActive(true);
            }
            else
            {
                m_Flowers[i].SetActive(false);
            }
        }
        base.Start();
        if (UnityUtilities.CurrentRoomSettings != null)
        {
            if (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay || UnityUtilities.CurrentRoomSettings.isReplay)
            {
                PlayerPrefs.SetInt("GardenTimesPlayed", PlayerPrefs.GetInt("GardenTimesPlayed") + 1);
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

    void Sneeze()
    {
        // Walks back from the last child over m_SneezeAmount children, read from a Flower on
        // m_SuperGroup; with 10 children and an amount of 3, it affects children 9, 8 and 7. The
        // amount must not exceed the child count, and each affected child needs a Rigidbody.
        for (int i = m_SuperGroup.transform.childCount - 1; i > m_SuperGroup.transform.childCount - 1 - m_SuperGroup.GetComponent<Flower>().m_SneezeAmount; i--)
        {
            // Turning off isKinematic first lets the impulse move the brick: upward by 10 to 25,
            // and by 0 to 5 on x and z.
            m_SuperGroup.transform.GetChild(i).GetComponent<Rigidbody>().isKinematic = false;
            m_SuperGroup.transform.GetChild(i).GetComponent<Rigidbody>().AddForce(Random.Range(0f, 5f), Random.Range(10f, 25f), Random.Range(0f, 5f), ForceMode.Impulse);
        }
    }

    public override void Completed()
    {
        m_DisableInput = true;
        base.Completed();
    }
}
