/*
 * Exposes an inspector-assigned rigidbody list; its Start and Update are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bookshelf : UnityEngine.MonoBehaviour
{
    public List<Rigidbody> m_PhysicsableBricks;

    void Start()
    {

    }

    void Update()
    {

    }
}
