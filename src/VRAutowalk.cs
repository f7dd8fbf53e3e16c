using UnityEngine;

/// <summary>
/// Walks the player along the view in VR; the trigger button starts and stops walking.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class VRAutowalk : MonoBehaviour
{
    public float speed = 1.5f;
    public KeyCode button = KeyCode.Mouse0;

    // Interactions blocks the button while something is recognized or carried.
    [HideInInspector]
    public bool allowMovement = true;
    // The player's wish to walk; SetMove stops and resumes the walk without changing it.
    [HideInInspector]
    public bool moveForward;

    bool moving;
    CharacterController controller;
    Camera cam;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        cam = Camera.main;
    }

    void Update()
    {
        if (allowMovement && Input.GetKeyDown(button))
        {
            moveForward = !moving;
            SetMove(moveForward);
        }

        if (moving)
        {
            // Walks on the level part of the view, so looking down does not slow the walk.
            Vector3 forward = cam.transform.forward;
            forward.y = 0;
            forward.Normalize();
            controller.SimpleMove(forward * speed);
        }
    }

    public void SetMove(bool move)
    {
        moving = move;
    }
}
