/*
 * Tints an Image with the current scheme's color for mColorType at Start and on each scheme
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColoredImage : MonoBehaviour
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
        // Unlike ColoredGraphic, the scheme color's alpha replaces the image's own.
        GetComponent<Image>().color = MatMgr.sColorSchemes[colorScheme].GetColor(mColorType);
    }
}
