/*
 * Empty base component that UI effects such as UIWobble derive from.
 */
using UnityEngine;

public class UIEffect : MonoBehaviour
{
}
