/*
 * Holds a grid space's data together with a renderer.
 */
using UnityEngine;

public class TriGridSpaceObj : MonoBehaviour
{
    public TriGridSpace mSpace;
    public Renderer     mRenderer;
}
