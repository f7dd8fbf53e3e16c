using UnityEngine;

public class ControllerMovement : MonoBehaviour
{
    //>>>>>>>Movement-Script<<<<<<<

    // Variables for the inputs and also the inversion of the axis.

    //>>>>>>Variables<<<<<<<

    //for the inclusion in the inspector so you mostly have to change things there
    // then at the codes.
    public float speed = 1.9f;   //Change this to make the character walk faster

    //with these variables you can control which axis are responsible for the movement
    public string xAxis;
    public string yAxis;
    public bool xAxisInv;
    public bool yAxisInv;
    public float jumpSpeed = 8.0f;      //Change the jumping distance (= speed) of your character
    public float gravity = 20.0f;		//So basically How fast gravity changes your characters speed
    public float runMultiplication = 1.5f; //Change the speed while running.

    //controllers
    public KeyCode btnFire1;
    public KeyCode btnFire2;
    public KeyCode btnUp;
    public KeyCode btnDown;
    public KeyCode btnLeft;
    public KeyCode btnRight;

    public bool active = true;
    public bool useAxis;


    //these are necessary for the splitting up the axis and recatch it in the script.
    float horizontalAxis = 0.0f;
    float verticalAxis = 0.0f;

    //Positioning vector
    Vector3 moveDirection = Vector3.zero;

    float runspeed;
    float origspeed;

    float maxSpeed;
    float origMaxspeed;
    float maxRunSpeed;
    //for the lerp function.
    float lerpTime = 1f;
    float currentLerpTime = 0;


    //References to audio and controller
    AudioSource audWalk;
    CharacterController controller;

    //First Function for Start setting.
    void Start()
    {
        origspeed = speed;
        // Run speed and the run speed cap are both the walk values times runMultiplication; for
        // example 1.9 × 1.5 gives 2.85.
        runspeed = speed * runMultiplication;
        maxSpeed = speed;
        origMaxspeed = maxSpeed;
        maxRunSpeed = origMaxspeed * runMultiplication;

        controller = gameObject.GetComponent<CharacterController>();
    }

    void Update()
    {
        //To check if not isAirborne so that the movement is not interruptable whilst in the air. Nice feature.

        if ((controller.isGrounded == true) & (active == true))
        {
            //Horizontal/Vertical movement axis
            if (useAxis)
            {
                if (xAxisInv == false)
                {
                    horizontalAxis = Input.GetAxis(xAxis);
                }
                else
                {
                    horizontalAxis = -Input.GetAxis(xAxis);
                }
                if (yAxisInv == false)
                {
                    verticalAxis = Input.GetAxis(yAxis);
                }
                else
                {
                    verticalAxis = -Input.GetAxis(yAxis);
                }
            }
            else
            {
                // Keys add to the axes rather than setting them, so opposite keys held together
                // cancel out to 0.
                if (Input.GetKey(btnUp))
                {
                    verticalAxis += 1;
                }

                if (Input.GetKey(btnDown))
                {
                    verticalAxis -= 1;
                }

                if (Input.GetKey(btnLeft))
                {
                    horizontalAxis -= 1;
                }

                if (Input.GetKey(btnRight))
                {
                    horizontalAxis += 1;
                }
            }


            //This part you have to change according to your needs ##################
            Camera camera = Camera.main;
            Vector3 forward = camera.transform.forward;
            Vector3 side = camera.transform.right;

            // Holding btnFire2 switches to run speed, and letting go switches back; the inequality
            // checks skip the reassignment when nothing changed.
            if (Input.GetKey(btnFire2))
            {
                if (speed != runspeed)
                {
                    speed = runspeed;
                    maxSpeed = maxRunSpeed;
                }
            }
            else
            {
                if (speed != origspeed)
                {
                    speed = origspeed;
                    maxSpeed = origMaxspeed;
                }
            }
            //########################################################################

            forward.y = 0;
            side.y = 0;
            forward.Normalize();
            side.Normalize();
            moveDirection = forward * verticalAxis + side * horizontalAxis;  //so the up/down and LeftRight are bundled together on basis of the x and z axis.

            moveDirection *= speed;    //how fast the character moves

            // Caps diagonal input, where both axes are 1, so it is no faster than straight
            // movement: the magnitude of 1.41 × speed is clamped to maxSpeed.
            if (moveDirection.magnitude > maxSpeed)
            {
                moveDirection = moveDirection.normalized * maxSpeed;
            }
        }

        // Gravity builds up every frame; a grounded frame rebuilds moveDirection from scratch,
        // which resets the downward speed.
        moveDirection.y -= gravity * Time.deltaTime;    //the lower the gravity the slower the fall of your character

        controller.Move(moveDirection * Time.deltaTime);

        //lets reset the axis for the other keys to come in for use.
        horizontalAxis = 0.0f;
        verticalAxis = 0.0f;
    }
}
