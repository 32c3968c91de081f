using UnityEngine;

public class BoxContainer : MonoBehaviour
{
    public GameObject m_Box;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Private, so reachable only by name, such as SendMessage.
    /// </summary>
    void EnableBox()
    {
        m_Box.SetActive(true);
    }
}
