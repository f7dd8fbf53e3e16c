using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Door : Interactable
{
    // Variables for setting up the door
    public enum rotOrient { Y_Axis_Up, Z_Axis_Up }
    public rotOrient rotationOrientation;
    public float doorOpenAngle = 90.0f;
    public float doorClosedAngle = 0.0f;
    [Range(1.0f, 15.0f)]
    public float speed = 7.0f;
    private Quaternion doorOpen = Quaternion.identity;
    private Quaternion doorClosed = Quaternion.identity;
    // Variables for audio
    public AudioClip doorOpenSound;
    public AudioClip doorCloseSound;
    public AudioClip doorLockedSound;
    public AudioClip doorUnlockSound;
    private AudioSource audSource;
    // Variables for Lock Management
    public GameObject removeObjectonUnlock;
    private bool wait = false;
    public bool doorStatus = false; // the status of the door.. open or closed
    private Collider mycol;


    // Use this for initialization
    void Start()
    {
        mycol = GetComponent<Collider>();
        audSource = GetComponent<AudioSource>();

        // A static door cannot be rotated, so the script removes itself.
        if (gameObject.isStatic) {
            Debug.Log("This door has been set to static and won't be openable. Doorscript has been removed.");
            Destroy(this);
        }


        //>>>>This code works out the rotation orientation. Some creators import horizontal opening doors, some import vertical. 
        //This section of codes accounts for that.

        // This sets the rotation orientation to Vertical opening doors
        if (rotationOrientation.Equals(rotOrient.Z_Axis_Up))
        {
            // Keeps the current rotation on the other two axes and swaps only the opening axis to
            // the open or closed angle, for models imported with either axis pointing up.
            doorOpen = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, doorOpenAngle);
            doorClosed = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, doorClosedAngle);
        }
        else
        {
            doorOpen = Quaternion.Euler(transform.localEulerAngles.x, doorOpenAngle, transform.localEulerAngles.z);
            doorClosed = Quaternion.Euler(transform.localEulerAngles.x, doorClosedAngle, transform.localEulerAngles.z);
        }
    }
    void Update()
    {
    }


    //This function is accessed elsewhere to open the doors
    public override void Action()
    {
        // Checks if the door is locked
        if (!locked)
        {
            // Check if Door is open or closed
            if (doorStatus == true)
            {
                // Check Coroutine is not already Running
                if (!wait)
                {
                    // Closes the door at the speed value
                    StartCoroutine(moveDoor(doorClosed, speed));
                }
                // Play Door Closing Audio if exists
                if (doorCloseSound != null)
                {
                    audSource.PlayOneShot(doorCloseSound);
                }
            }
            // Door is closed
            else
            {
                // Check Coroutine is not already Running
                if (!wait)
                {
                    // Opens the door at the speed value
                    StartCoroutine(moveDoor(doorOpen, speed));
                }
                //Play Door Opening Audio if exists
                if (doorOpenSound != null)
                {
                    audSource.PlayOneShot(doorOpenSound);
                }
            }
        }
        // Door is locked
        else
        {
            // Look for the inventory item
            GameObject itemCheck = GameObject.Find(itemName);
            // Check to see if the item is in the Items folder and therefore acquired
            if (itemCheck != null)
            {
                // The key counts as collected only while its parent object is named "Items"; the
                // key object is then destroyed, so each key unlocks one door. A key without a
                // parent still lies in the level.
                if (itemCheck.transform.parent != null && itemCheck.transform.parent.name == "Items")
                {
                    // Play Unlock Audio
                    if (doorUnlockSound != null)
                    {
                        audSource.PlayOneShot(doorUnlockSound);
                    }
                    // Unlocking does not open the door; the next Action call does.
                    locked = false;
                    if (removeObjectonUnlock != null)
                    {
                        Destroy(removeObjectonUnlock);
                    }
                    Destroy(itemCheck);
                }
                else
                {
                    // Play Locked Audio
                    if (doorLockedSound != null)
                    {
                        audSource.PlayOneShot(doorLockedSound);
                    }
                }
            }
            else
            {
                // Play Locked Audio
                if (doorLockedSound != null)
                {
                    audSource.PlayOneShot(doorLockedSound);
                }
            }
        }
    }

    // Coroutine for opening and closing the door
    IEnumerator moveDoor(Quaternion target, float newSpeed)
    {
        wait = true;
        // The collider is turned off during the swing so the door can't be clicked again or block
        // the player mid-motion.
        mycol.enabled = false;
        // Slerp by a fraction of the remaining angle slows down as it nears the target, so the
        // loop stops within 0.5 degrees rather than waiting for an exact match.
        while (Quaternion.Angle(transform.localRotation, target) > 0.5f)
        {
            // Moves the open and closed quaternions to the correct position (determined by the the 'target' variable)
            transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Time.deltaTime * newSpeed);
            yield return null;
        }
        doorStatus = !doorStatus;
        mycol.enabled = true;
        wait = false;
        yield return null;
    }
}
