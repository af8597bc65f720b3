/*
 * Both Start and Update have empty bodies, so the component does nothing at runtime.
 */
using UnityEngine;

public class M3DSSMask : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
