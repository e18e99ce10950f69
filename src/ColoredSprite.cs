/*
 * Tints a SpriteRenderer with the scheme color for mColorType at Start and on each scheme change
 * until destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ColoredSprite : MonoBehaviour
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
		// Keeps the sprite's existing alpha; only RGB follows the scheme.
		col.a = this.GetComponent<SpriteRenderer>().color.a;
		GetComponent<SpriteRenderer>().color = col;
    }
}
