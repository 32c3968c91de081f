using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour {

    public Transform cubeA, cubeB;

    void Start () {
        // Start DOTween and set its recycling, safe mode and log options
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // SetRelative makes (-2,2,0) an offset; -1 loops yoyo forever. cubeB below repeats this
        // through a getter/setter.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);

        // Also animate a non-DOTween element
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }

}
