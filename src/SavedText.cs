/*
 * Flashes its Graphic each time SaveMgr raises OnSave, and listens only while enabled.
 */
using UnityEngine;

public class SavedText : MonoBehaviour
{
    void OnEnable()
    {
        // Subscribes on each enable, as OnDisable unsubscribes.
        SaveMgr.OnSave += OnSave;
    }

    void OnDestroy()
    {
        // Also removed on destroy; removing a handler an event does not hold does nothing.
        SaveMgr.OnSave -= OnSave;
    }

    void OnDisable()
    {
        SaveMgr.OnSave -= OnSave;
    }

    private void OnSave()
    {
        StartCoroutine(UIMgr.FadeInImageComponent(this.GetComponent<UnityEngine.UI.Graphic>(), 0.05f, 0.5f, 1.0f));
        StartCoroutine(UIMgr.FadeOutImageComponent(this.GetComponent<UnityEngine.UI.Graphic>(), 0.05f, 1.5f));
    }
}
