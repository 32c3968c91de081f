using DG.Tweening;
using UnityEngine;

/// <summary>
/// Keeps rotating the object around its z axis
/// </summary>
public class RayRotator : MonoBehaviour
{
    public float speed;

    private void Rotate()
    {
        // Each one-second tween turns the object by speed degrees, then chains the next turn, so
        // the rotation never stops. The end angle is used as it is, so a turn of 180 degrees or
        // more keeps its direction.
        Vector3 rotation = new Vector3(0f, 0f, transform.rotation.eulerAngles.z + speed);
        transform.DORotate(rotation, 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(Rotate);
    }

    // Use this for initialization
    void Start()
    {
        Rotate();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
