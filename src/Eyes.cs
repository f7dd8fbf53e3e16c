using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The eyelids over the view: an Image that closes the eyes before a scene change.
/// </summary>
[RequireComponent(typeof(Image))]
public class Eyes : MonoBehaviour
{
    Image lids;

    void Awake()
    {
        lids = GetComponent<Image>();
    }

    public void CloseEyes()
    {
        // Opaque black at once, since the scene is left in the same frame.
        lids.enabled = true;
        lids.color = new Color(0, 0, 0, 1);
    }
}
