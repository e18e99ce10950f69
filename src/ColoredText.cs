/*
 * Recolors a legacy UI Text with the scheme color for mColorType at Start and whenever MatMgr
 * switches scheme.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ColoredText : MonoBehaviour
{
	public ColorScheme.Type mColorType = ColorScheme.Type.kText;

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
		Color col = MatMgr.sColorSchemes[colorScheme].GetColor(mColorType);
		// The text's current alpha is preserved.
		col.a = this.GetComponent<Text>().color.a;
        this.GetComponent<Text>().color = col;
    }
}
