/*
 * Walks this object in a straight line toward a target point captured once at Start, playing the
 * walk animation, and destroys its parent object once within 0.05 units.
 */
using UnityEngine;


public class EnemyWalker : MonoBehaviour
{
    public Transform targetTrans;
    Vector3 fixedTargetPos;
    Animator myAnim;
    public float walkSpeed=2;

    // Use this for initialization
    void Start()
    {
        myAnim = GetComponent<Animator>();

        fixedTargetPos = targetTrans.position;
        // Matching heights keeps LookAt level and lets the distance reach zero.
        fixedTargetPos.y = transform.position.y;
    }

    void FixedUpdate()
    {
        {
            transform.LookAt(fixedTargetPos);
            myAnim.Play("walk");
            transform.position += transform.forward * walkSpeed * Time.deltaTime;

            float mydist = Vector3.Distance(transform.position, fixedTargetPos);
            if (mydist <= 0.05)
            {
                Destroy(transform.parent.gameObject);
            }
        }
    }

}
