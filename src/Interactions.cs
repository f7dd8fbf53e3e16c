/*
 * Drives gaze-based interaction from the main camera. Each frame a ray from the screen centre
 * selects an Interactable or Enemy within range, and Recognize and Deselect update the reticle
 * colour, the underline text and autowalk. The fire key, or a dwell timer in VRAutoClick mode,
 * calls Action, which drops a carried object, picks up or activates the selected target, or
 * toggles the flashlight. Picking up reparents the object under a carry slot on the camera and
 * halts player movement; dropping reparents it back and eases it to its saved local pose. The
 * pickup and carriedObject flags, changed by the delay and dropObjectBack coroutines, decide which
 * easing FixedUpdate applies.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Interactions : MonoBehaviour {
    private Camera cam;
    [Range(1f, 5f)]
    public float rayDistance;
    [Range(1f, 50f)]
    public float enemyDistance;
    private Underline myUnderline;
    [HideInInspector]
    public GameObject lastRecognized;
    private myReticle myRet;
    public Color positiveColor;
    public Color negativeColor;
    public Color highlightColor;
    public Color idleColor;
    private VRAutowalk myAutoWalk;
    [HideInInspector]
    public KeyCode btnFire1;
    public bool VRAutoClick;
    private Coroutine CRAutoClick;
    /// <summary>
    /// Seconds of dwell before the auto-click fires; it is divided by speed when the wait starts.
    /// </summary>
    public float VRAutoClickWait = 1.3f;
    /// <summary>
    /// Divisor for the auto-click wait; ModSpeedForPause and ModSpeedForGame multiply and divide it
    /// by a million.
    /// </summary>
    private float speed = 1;

    private int layerMasks;

    private bool gotItem;

    // Object pickup
    private Transform myItems;
    /// <summary>
    /// True from pickup until a drop starts; while true, FixedUpdate eases the held object into the
    /// slot.
    /// </summary>
    private bool pickup;
    private Transform pickupSlot;
    /// <summary>
    /// Held object; it stays set for 0.7 s after a drop while it eases back, so Action ignores
    /// presses then.
    /// </summary>
    private Transform carriedObject;
    /// <summary>
    /// False for 0.7 s after each pickup, set by delay.
    /// </summary>
    private bool droppable;
    private bool rotateOnPickup;
    public float throwForce;
    private RaycastHit hit;
    //Object rotation
    private Transform origPickParent;
    /// <summary>
    /// Pose relative to the original parent, valid again once DropObject reparents the object.
    /// </summary>
    private Vector3 origPickPos;
    private Quaternion origPickRot;
    private Coroutine dropObjectRoutine;

    private Eyes myEyes;

    public bool VRMode;
    public bool noPickupMode;

    private Flashlight myFlash;

    // Use this for initialization
    void Start () {

        cam = Camera.main;

        if (cam == null)
        {
            Debug.LogError("Main camera tag not found in scene!");
            Destroy(this.gameObject);
        }

        myRet = GetComponentInChildren<myReticle>();

        myUnderline = GetComponentInChildren<Underline>();

        myAutoWalk = GetComponentInParent<VRAutowalk>();

        // The player's fire button is set with the other controls on ControllerMovement.
        ControllerMovement contMove = transform.parent.GetComponent<ControllerMovement>();
        if (contMove)
            btnFire1 = contMove.btnFire1;

        // Raycasts hit only the Default, UI and Enemies layers; objects on any other layer are
        // passed through.
        layerMasks = LayerMask.GetMask("Default", "UI", "Enemies");

        // Inventory: held items are children of this transform and are looked up by name in
        // CheckInvForItem.
        myItems = transform.parent.Find("Items");

        myEyes = GetComponentInChildren<Eyes>();

        myFlash = GetComponentInChildren<Flashlight>();


        ReticleIdle();

        // Instantiate PickupSlot if not available
        if (pickupSlot == null || !pickupSlot.gameObject.activeInHierarchy)
        {
            // Creates the carry slot as a camera child 0.9 units ahead and 0.1 below the view
            // centre, so a held object follows the view.
            GameObject slot = new GameObject();
            slot.transform.SetParent(cam.transform);
            slot.transform.localPosition = new Vector3(0, -0.1f, 0.9f);
            slot.transform.rotation = Quaternion.identity;

            slot.name = "carrySpot";

            pickupSlot = slot.transform;
        }
    }
	
    void Update () {

        // Viewport point (0.5, 0.5) is the screen centre, so the ray follows the player's gaze.
        Ray ray = cam.ViewportPointToRay(new Vector3(0.5F, 0.5F, 0));
        
        if (Physics.Raycast(ray, out hit, 100.0f, layerMasks))
        {

            if (hit.transform.tag == "Interactable" && hit.distance <= rayDistance)
            {

                // Recognizes only when the target changes, so the auto-click timer and the
                // autowalk stop run once per target, not every frame.
                if (lastRecognized == null || lastRecognized.transform != hit.transform)
                    Recognize(hit.transform);
            }
            else if (hit.transform.tag == "Enemy" && hit.distance <= enemyDistance)
            {
                // An enemy is recognized only when nothing is selected, so it never replaces a
                // current target.
                if (lastRecognized == null )
                    Recognize(hit.transform);
            }
            else
                Deselect();
        }
        else
            Deselect();


        if (Input.GetKeyDown(btnFire1))
            Action();

        // The carried object spins only after the 0.7 s pickup delay, and only if its Interactable
        // asked for rotation.
        if (carriedObject && droppable && rotateOnPickup)
            RotateObject();
    }

    private void FixedUpdate()
    {
        if (pickup)
        {
            Transform t = pickupSlot.GetComponentInChildren<Interactable>().transform;
            if (t != null) {
                // In FixedUpdate deltaTime is the fixed step, so at the default 0.02 s the factor
                // is 0.8 and the offset shrinks to about 80% each step, settling the object on the
                // slot origin.
                t.localPosition = Vector3.Slerp(Vector3.zero, t.localPosition, Time.deltaTime*40);
            }
        }
        else if(carriedObject)
        {
            // The object is already back under its original parent, so the same 80% easing returns
            // it to the pose it had when picked up.
            carriedObject.localPosition = Vector3.Slerp(origPickPos, carriedObject.localPosition, Time.deltaTime * 40);
            carriedObject.localRotation = Quaternion.Slerp(origPickRot, carriedObject.localRotation, Time.deltaTime * 40);

        }
    }

    /// <summary>
    /// Puts the carry slot back at the pose Start gives it under the camera.
    /// </summary>
    void ResetPickupSlotPosition()
    {
        pickupSlot.SetParent(cam.transform);
        pickupSlot.localPosition = new Vector3(0, -0.1f, 0.9f);
        pickupSlot.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Dwell click: after the wait, acts as if the fire key were pressed. Recognize restarts it and
    /// Deselect stops it, so it fires only if the gaze stays on one target.
    /// </summary>
    IEnumerator AutoClick()
    {
        yield return new WaitForSeconds(VRAutoClickWait/speed);
        Debug.Log("Click!");
        Action();

        yield return null;
    }

    /// <summary>
    /// lastRecognized is set even for objects without an Interactable, such as enemies, and for
    /// pickups in noPickupMode, so Update does not rerun this for them; but no text, reticle or
    /// auto-click change happens for them.
    /// </summary>
    void Recognize(Transform trans)
    {
        lastRecognized = trans.gameObject;

        Interactable tmpInt = lastRecognized.GetComponent<Interactable>();
        
        if (tmpInt != null)
        {

            if (tmpInt.pickupable && noPickupMode)
                return;


            if (VRAutoClick) {
                // The view can move straight from one target to another, so the last click stops.
                if (CRAutoClick != null)
                    StopCoroutine(CRAutoClick);
                CRAutoClick = StartCoroutine(AutoClick());
            }

            // Looking at an interactable halts autowalk; Deselect allows movement again.
            if (myAutoWalk != null) {
                myAutoWalk.allowMovement = false;
                if (myAutoWalk.moveForward == true)
                    myAutoWalk.SetMove(false);
            }
            // A locked target shows its unlock text and the positive colour only when the item
            // named by itemName is in the inventory; otherwise it shows its description and the
            // negative colour.
            if (tmpInt.locked)
            {

                gotItem = CheckInvForItem(tmpInt.itemName);

                if (gotItem)
                {
                    myUnderline.UpdateText(tmpInt.unlockTxt);
                    ReticlePositive();
                }
                else
                {
                    myUnderline.UpdateText(tmpInt.descriptionText);
                    ReticleNegative();
                }
            }
            else
            {
                myUnderline.UpdateText(tmpInt.descriptionText);
                ReticlePositive();
            }
            myUnderline.ShowText();
           
        }
    }

    /// <summary>
    /// True when the inventory has a child with exactly this name.
    /// </summary>
    bool CheckInvForItem(string UnlockItem)
    {
        Transform target = myItems.Find(UnlockItem);
        if (target != null)
        {
            return true;
        }
        
        return false;
    }


    void ReticleNegative()
    {
        if (myRet != null)
            myRet.FadeColor(negativeColor);

    }

    void ReticlePositive()
    {
        if(myRet != null)
            myRet.FadeColor(positiveColor);

    }

    void ReticleIdle()
    {
        if(myRet != null)
            myRet.FadeColor(idleColor);

    }

    /// <summary>
    /// Sets the colour at once, while the other reticle helpers fade to theirs.
    /// </summary>
    void ReticleHighlight()
    {
        if (myRet != null)
            myRet.SetColor(highlightColor);
    }

    /// <summary>
    /// Must be paired with ModSpeedForGame. Only auto-click waits started afterwards are affected;
    /// for example 1.3 s becomes 1.3 µs.
    /// </summary>
    public void ModSpeedForPause()
    {
        speed = speed * 1000000;
    }

    public void ModSpeedForGame()
    {
        speed = speed / 1000000;
    }

    /// <summary>
    /// Clearing the target, stopping the dwell click, idling the reticle and allowing autowalk
    /// again happen only if something was selected. The underline is hidden on every call, which
    /// Update makes each frame that has no valid target.
    /// </summary>
    void Deselect()
    {
        if (lastRecognized) {
            Debug.Log("lasRec");
            if(CRAutoClick != null)
                StopCoroutine(CRAutoClick);

            lastRecognized = null;

            ReticleIdle();
            if (myAutoWalk != null) {
                myAutoWalk.allowMovement = true;
            }
        }

        if (myUnderline != null)
            myUnderline.HideText();
    }

    void RotateObject()
    {
        // The angle is in degrees, so the object spins 35 degrees per second about its own up
        // axis.
        carriedObject.RotateAround(carriedObject.position, carriedObject.up, Time.deltaTime * 35f);
    }

    /// <summary>
    /// Halts the movement script in use (ControllerMovement and autowalk in VR, TouchMovement
    /// otherwise), saves the object's parent and local pose, and reparents the object under the
    /// carry slot with its rotation reset.
    /// </summary>
    void PickUpObject(Transform trans)
    {

        if (VRMode)
        {
            ControllerMovement contMove = transform.parent.GetComponent<ControllerMovement>();
            if (contMove){
                contMove.active = false;
            }
            VRAutowalk autoMove = transform.parent.GetComponent<VRAutowalk>();
            if (autoMove){
                autoMove.allowMovement = false;
                if (autoMove.moveForward == true)
                    autoMove.SetMove(false);
            }
        }
        else {
            TouchMovement touchMove = transform.parent.GetComponent<TouchMovement>();
            if (touchMove){
                touchMove.active = false;
            }
        }

        pickup = true;
        carriedObject = trans;

        origPickParent = trans.parent;
        origPickPos = trans.localPosition;
        origPickRot = trans.localRotation;
        carriedObject.SetParent(pickupSlot);

        
        if (!VRMode) {
            // Outside VR the object and its direct children move to layer 5 (UI), and deeper
            // descendants keep their layer; dropObjectBack later sets the same objects to layer 0.
            carriedObject.gameObject.layer = 5;
            foreach (Transform child in carriedObject)
            {
                child.gameObject.layer = 5;
            }
        }

        carriedObject.localRotation = Quaternion.identity;

        // Blocks dropping for 0.7 s, so a press right after pickup does not drop the object again.
        StartCoroutine(delay());
    }

    void DropObject()
    {

        rotateOnPickup = false;

        // Reparenting first makes the local pose saved at pickup valid again for FixedUpdate's
        // easing.
        carriedObject.SetParent(origPickParent);
        if (VRMode) {
            ControllerMovement contMove = transform.parent.GetComponent<ControllerMovement>();
            if (contMove) {
                contMove.active = true;
            }
            VRAutowalk autoMove = transform.parent.GetComponent<VRAutowalk>();
            if (autoMove) {
                autoMove.allowMovement= true;
                if (autoMove.moveForward == true)
                    autoMove.SetMove(true);
            }
        }
        else {
            TouchMovement touchMove = transform.parent.GetComponent<TouchMovement>();
            if (touchMove) {
                touchMove.active = true;
            }
        }

        // Only one return routine runs: any running one is stopped before the new one starts.
        if (dropObjectRoutine != null)
            StopCoroutine(dropObjectRoutine);

        dropObjectRoutine = StartCoroutine(dropObjectBack());
    }

    IEnumerator delay()
    {
        droppable = false;
        yield return new WaitForSeconds(0.7f);
        droppable = true;
    }

    IEnumerator dropObjectBack()
    {
        // Clearing pickup switches FixedUpdate to easing the object back. carriedObject stays set
        // during the 0.7 s, so Action cannot pick up or drop in that time.
        pickup = false;

        yield return new WaitForSeconds(0.7f);

        if (!VRMode) {
            carriedObject.gameObject.layer = 0;
            foreach (Transform child in carriedObject)
            {
                child.gameObject.layer = 0;
            }
        }

        // Releasing the object and deselecting lets the next gaze hit select it afresh.
        carriedObject = null;

        Deselect();

        yield return null;
    }

    /// <summary>
    /// Order of precedence: a carried object is dropped, but only once droppable and still in
    /// pickup. Otherwise the selected target is picked up or activated. With no Interactable
    /// selected, or nothing selected, the flashlight toggles.
    /// </summary>
    public void Action()
    {
            
        if (carriedObject != null)
        {
            if (droppable && pickup )
                DropObject();
        }
        else if (lastRecognized != null)
        {
            Interactable tmpInt = lastRecognized.GetComponent<Interactable>();

            if (tmpInt != null)
            {
                if (tmpInt.pickupable && !noPickupMode)
                {
                    Debug.Log("Interactions:Pickup");
                    PickUpObject(tmpInt.transform);
                    // Set after PickUpObject, so Update rotates the object according to its own
                    // setting.
                    rotateOnPickup = tmpInt.rotateOnPickup;
                }
                else
                {
                    Debug.Log("Interactions:Interact");
                    tmpInt.Action();
                }
            }
            else
            {
                Debug.Log("Interactions:Flashlight");
                myFlash.Switch();
            }
        }
        else {
            Debug.Log("Interactions:Flashlight");
            myFlash.Switch();
        }

    }

}
