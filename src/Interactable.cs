using UnityEngine;

/// <summary>
/// Something the player can look at and use. Interactions reads these fields and calls Action;
/// a plain pickupable object is an Interactable itself, doors and items derive from it.
/// </summary>
public class Interactable : MonoBehaviour
{
    public bool pickupable;
    public bool rotateOnPickup;
    public bool locked;
    public string itemName; // Name of the inventory item that unlocks this object
    public string unlockTxt; // Text shown while locked and the item is held
    public string descriptionText;

    // Pickupables are carried by Interactions itself, so the base object does nothing.
    public virtual void Action()
    {
    }
}
