using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game scene's grid. Grid objects that are moving stand in mMovingGridObjs until their move
/// ends.
/// </summary>
public class TriGrid : MonoBehaviour
{
    public List<TriGridObj> mMovingGridObjs = new List<TriGridObj>();

    void Awake()
    {
        GameMgr.theGrid = this;
    }
}
