/*
 * Starts the shared GatchaScene shake when it exists, then removes only this component after one
 * second.
 */
using UnityEngine;

public class CompCharacterGachaShaking : MonoBehaviour
{
    void Start()
    {
        if (null == GatchaScene._shaking)
        {
            return;
        }

        GatchaScene._shaking.StartShaking(0.2f, 20);
        Invoke("DestorySelf", 1.0f);
    }

    void DestorySelf()
    {
        Destroy(this);
    }
}
