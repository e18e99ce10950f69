/*
 * Removes the sibling ParticleSystem, and then this component, when particles are turned off.
 */
using UnityEngine;

public class PartSystemPrefFollower : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (!VFXMgr.sIsParticlesOn)
        {
            Destroy(GetComponent<ParticleSystem>());
            Destroy(this);
        }
    }
}
