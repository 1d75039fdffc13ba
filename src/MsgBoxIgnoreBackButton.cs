/*
 * An empty component with no members or behavior of its own.
 */
using UnityEngine;

public class MsgBoxIgnoreBackButton : MonoBehaviour
{
}
