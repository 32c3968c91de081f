/*
 * Runs the egg-decorating room. Each visit shows one egg, rotated by a saved play count. Each
 * input either fades a shell piece from the shared base material back to its saved original, or
 * builds a decoration. Shell and decoration steps interleave until one list runs out, and then the
 * other list finishes alone. When both lists are used up, Completed starts the outro, and a later
 * HatchMessage grows the dino and drops the egg bricks.
 */
using UnityEngine;

public class MasterpieceGallery : BrickManager
{
    [Header("Masterpiece Gallery")]
    public Material m_BaseMaterial;
    public float m_MaterialFadeSpeed;
    public System.Collections.Generic.List<GameObject> m_Eggs;
    public GameObject m_Dino;
    private GameObject m_ActiveEgg;
    private BrickGroup[] m_EggShell;
    private BrickGroup[] m_Decorations;
    private int m_ShellStep = 0;
    private int m_DecorationStep = 0;
    private bool m_Depleted = false;
    private bool m_OutroBegan = false;

    protected override void Start()
    {
        for (int i = 0; i < m_Eggs.Count; i++)
        {
            // With two eggs, odd stored counts show index 1 and even counts show index 0.
            if (i == (PlayerPrefs.GetInt("MasterpieceGalleryTimesPlayed") % m_Eggs.Count))
            {
                m_Eggs[i].SetActive(true);
                m_ActiveEgg = m_Eggs[i];
            }
            else
                m_Eggs[i].SetActive(false);
        }

        base.Start();
        if (UnityUtilities.CurrentRoomSettings != null && (!UnityUtilities.CurrentRoomSettings.IsCompleted() || UnityUtilities.CurrentRoomSettings.isReplay))
        {
            PlayerPrefs.SetInt("MasterpieceGalleryTimesPlayed", PlayerPrefs.GetInt("MasterpieceGalleryTimesPlayed") + 1);
            Activate();
        }
        else
        {
            m_DisableInput = true;
            if (PostRoomController.Instance != null)
                PostRoomController.Instance.Activate(postRoomPicture, postRoomBackgrounds, true);
            if (RoomBackButton.Instance != null)
                RoomBackButton.Instance.Hide();
        }
    }

    public override void Activate()
    {
        // Child 0 of the egg holds the shell and child 1 the decorations; OnInput reads the same
        // order from m_SuperGroup.
        m_EggShell = m_ActiveEgg.transform.GetChild(0).GetComponentsInChildren<BrickGroup>();
        m_Decorations = m_ActiveEgg.transform.GetChild(1).GetComponentsInChildren<BrickGroup>();
        // The first step runs on its own 0.1 seconds after activation, without a press.
        Invoke("OnInput", 0.1f);
        base.Activate();
    }

    protected override void Update()
    {
        if (!m_DisableInput && Input.GetMouseButtonDown(0))
        {
            OnInput();
        }
        base.Update();
    }

    void OnInput()
    {
        Transform t_EggShell = m_SuperGroup.transform.GetChild(0);
        Transform t_Decorations = m_SuperGroup.transform.GetChild(1);
        // Step sums 0 and 1 take shell pieces and sum 2 takes a decoration, then the cycle
        // repeats. Once m_Depleted is set, the modulo test is bypassed.
        if (t_EggShell.childCount > m_ShellStep && (m_Depleted || (m_ShellStep + m_DecorationStep) % 3 != 2))
        {
            // A child is either a group, whose bricks all fade together, or a single brick. A
            // child that is neither is not stepped past.
            if (t_EggShell.GetChild(m_ShellStep).GetComponent<BrickGroup>() != null)
            {
                foreach (Brick t_Brick in t_EggShell.GetChild(m_ShellStep).GetComponentsInChildren<Brick>())
                {
                    StartCoroutine("FadeColor", t_Brick);
                }
                m_ShellStep++;
            }
            else if (t_EggShell.GetChild(m_ShellStep).GetComponent<Brick>() != null)
            {
                StartCoroutine("FadeColor", t_EggShell.GetChild(m_ShellStep).GetComponent<Brick>());
                m_ShellStep++;
            }

            m_SfxController.PlaySFX(SFXController.SFX.Join, SFXController.SpecialClip.CAGreen);

            // Either list running out sets m_Depleted, so the other list advances on every input.
            if (m_ShellStep >= t_EggShell.childCount)
                m_Depleted = true;
        }
        else if (t_Decorations.childCount > m_DecorationStep && (m_Depleted || (m_ShellStep + m_DecorationStep) % 3 == 2))
        {
            if (t_Decorations.GetChild(m_DecorationStep).GetComponent<BrickGroup>() != null)
            {
                StartCoroutine(BuildGroup(t_Decorations.GetChild(m_DecorationStep).GetComponent<BrickGroup>()));
                m_DecorationStep++;
            }
            else if (t_Decorations.GetChild(m_DecorationStep).GetComponent<Brick>() != null)
            {
                StartMove(t_Decorations.GetChild(m_DecorationStep).gameObject);
                m_DecorationStep++;
            }

            m_SfxController.PlaySFX(SFXController.SFX.Join, SFXController.SpecialClip.CAGreen);

            if (m_DecorationStep >= t_Decorations.childCount)
                m_Depleted = true;
        }

        // This is checked after every step, so the input that takes the last child also starts the
        // outro and blocks further input.
        if (m_DecorationStep >= t_Decorations.childCount && m_ShellStep >= t_EggShell.childCount)
        {
            Completed(Input.mousePosition);
            m_DisableInput = true;
        }
    }

    System.Collections.IEnumerator FadeColor(Brick i_Brick)
    {
        // Each fixed step adds fixedDeltaTime times m_MaterialFadeSpeed; with a 0.02 step and a
        // speed of 2, the fade takes 25 steps.
        float t_Lerp = 0.0f;
        Material t_StartMat = i_Brick.GetComponent<Renderer>().material;
        Material t_EndMat = i_Brick.gameObject.GetComponent<EggShellMaterialContainer>().m_Original;
        while (t_Lerp < 1.0f)
        {
            // The colour only gets 75% of the way during the loop; the line after the loop snaps
            // it to the original.
            i_Brick.GetComponent<Renderer>().material.Lerp(t_StartMat, t_EndMat, t_Lerp * 0.75f);
            // X and Z stay negated while a sine pulse swells all three axes by up to half at
            // t_Lerp 0.5, then returns them to 1.
            i_Brick.transform.localScale = new Vector3(-1.0f - Mathf.Sin(t_Lerp * Mathf.PI) * 0.5f, 1.0f + Mathf.Sin(t_Lerp * Mathf.PI) * 0.5f, -1.0f - Mathf.Sin(t_Lerp * Mathf.PI) * 0.5f);
            t_Lerp += Time.fixedDeltaTime * m_MaterialFadeSpeed;
            yield return new WaitForFixedUpdate();
        }
        i_Brick.GetComponent<Renderer>().material.Lerp(t_StartMat, t_EndMat, 1.0f);
        i_Brick.transform.localScale = new Vector3(-1.0f, 1.0f, -1.0f);
        // Input is re-enabled after each fade unless the outro has begun.
        m_DisableInput = m_OutroBegan;
    }

    void HatchMessage()
    {
        StartCoroutine("Hatch");
    }

    System.Collections.IEnumerator Hatch()
    {
        // At speed 8 with a 0.02 fixed step, the scale grows 0.16 per step from 0.15, so it passes
        // 1 after six steps.
        float t_ScaleLerp = 0.15f;
        float t_LerpSpeed = 8.0f;
        bool t_Hatched = false;
        while (t_ScaleLerp < 1.0f)
        {
            t_ScaleLerp += Time.fixedDeltaTime * t_LerpSpeed;
            m_Dino.transform.localScale = new Vector3(t_ScaleLerp, t_ScaleLerp, t_ScaleLerp);
            // Past 0.45 scale, the egg's bricks become non-kinematic and fall under gravity.
            if (!t_Hatched && t_ScaleLerp > 0.45f)
            {
                foreach (Brick t_Brick in m_ActiveEgg.GetComponentsInChildren<Brick>())
                {
                    t_Brick.GetComponent<Rigidbody>().isKinematic = false;
                    t_Brick.GetComponent<Rigidbody>().useGravity = true;
                }
            }
            yield return new WaitForFixedUpdate();
        }
        m_Dino.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public override void Completed(Vector3 i_TouchPos)
    {
        // This is set before base.Completed so that a fade still running leaves input disabled
        // when it ends.
        m_OutroBegan = true;
        base.Completed(i_TouchPos);
        m_Dino.GetComponent<Animator>().SetTrigger("Completed");
        m_ActiveEgg.GetComponent<AnimatedConstruction>().m_Skeleton.GetComponent<Animator>().SetTrigger("Completed");
    }
}
