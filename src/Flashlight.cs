using UnityEngine;

/// <summary>
/// The player's flashlight, switched by the fire button when nothing usable is in view.
/// </summary>
public class Flashlight : MonoBehaviour
{
    Light myLight;

    void Start()
    {
        myLight = GetComponent<Light>();
    }

    public void Switch()
    {
        myLight.enabled = !myLight.enabled;
    }
}
