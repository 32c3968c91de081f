/*
 * Minifig that shows a held brick, drops a head brick, and knocks touching bricks loose. Grab
 * shows the favourite brick and enables its collider, and HitHead lets the head brick fall.
 * Completed runs the base completion at once and turns on m_Colliders 0.5 s later.
 */
using UnityEngine;

public class ConstructionWorker : Minifig
{
    public GameObject m_FavoriteBrick;
    public GameObject m_HeadHitBrick;
    public Collider[] m_Colliders;
    public int m_CollisionSoundFrequency;

    private int m_CollisionSoundCounter = 0;

    void Start()
    {
        m_FavoriteBrick.GetComponent<Renderer>().enabled = false;
    }

    void Grab()
    {
        m_FavoriteBrick.GetComponent<Renderer>().enabled = true;
        m_FavoriteBrick.GetComponent<Collider>().enabled = true;
    }

    void HitHead()
    {
        m_HeadHitBrick.GetComponent<Rigidbody>().isKinematic = false;
    }

    override protected void Completed()
    {
        Invoke("EnableColliders", 0.5f);
        base.Completed();
    }

    void EnableColliders()
    {
        foreach(Collider coll in m_Colliders)
        {
            coll.enabled = true;
        }
    }

    void OnTriggerEnter(Collider i_Other)
    {
        // Each entering object is told to unfreeze, and objects without the receiver are passed
        // over. A sound plays every m_CollisionSoundFrequency-th entry: for example, 3 plays on
        // the 3rd and 6th entries, while 0 or 1 plays on each.
        i_Other.gameObject.SendMessage("UnfreezePhysics", SendMessageOptions.DontRequireReceiver);
        
        m_CollisionSoundCounter++;
        if(m_CollisionSoundCounter >= m_CollisionSoundFrequency)
        {
            GameObject.Find("SFXController").GetComponent<SFXController>().PlaySFX(SFXController.SFX.Drop, SFXController.SpecialClip.CAGreen);
            m_CollisionSoundCounter = 0;
        }
    }
}
