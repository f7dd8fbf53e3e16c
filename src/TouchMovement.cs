using UnityEngine;

/// <summary>
/// Walks the player along the view while a finger is on the screen.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class TouchMovement : MonoBehaviour
{
    public float speed = 1.5f;

    // Interactions stops touch walking while an object is carried.
    [HideInInspector]
    public bool active = true;

    CharacterController controller;
    Camera cam;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        cam = Camera.main;
    }

    void Update()
    {
        if (active && Input.touchCount > 0)
        {
            Vector3 forward = cam.transform.forward;
            forward.y = 0;
            forward.Normalize();
            controller.SimpleMove(forward * speed);
        }
    }
}
