/*
 * On its first trigger contact, makes its collider solid, sends Crashed to the brick manager, then
 * removes this component.
 */
using UnityEngine;

public class Topple : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider i_Other)
    {
        gameObject.GetComponent<Collider>().isTrigger = false;
        BrickManager.Instance.SendMessage("Crashed");
        Destroy(this);
    }
}
