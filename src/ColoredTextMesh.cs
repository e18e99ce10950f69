/*
 * Sets a world-space TextMeshPro's color to the current scheme's mTextColor at Start and again on
 * every scheme change, unsubscribing on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TMPro.TextMeshPro))]
public class ColoredTextMesh : MonoBehaviour
{
    void Start()
    {
        UpdateColor(MatMgr.sCurrentColorScheme);
        MatMgr.OnColorSchemeChanged += UpdateColor;
    }

    void OnDestroy()
    {
        MatMgr.OnColorSchemeChanged -= UpdateColor;
    }
    
    void UpdateColor(int colorScheme)
    {
        this.GetComponent<TMPro.TextMeshPro>().color = MatMgr.sColorSchemes[colorScheme].mTextColor;
    }
}
