/*
 * Tints a Graphic with the current scheme's color for mColorType and recolors it on every scheme
 * change, keeping the graphic's own alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class ColoredGraphic : MonoBehaviour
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
		// Alpha is kept so fades survive recoloring.
		col.a = this.GetComponent<Graphic>().color.a;
		GetComponent<Graphic>().color = col;
    }
}
