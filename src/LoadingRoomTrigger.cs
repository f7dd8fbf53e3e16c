/*
 * When an object tagged Avatar enters the trigger, the child text fades out over 0.3 s. After 0.6
 * s, Management switches to nextStage; with the default of -1, this object is destroyed instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingRoomTrigger : MonoBehaviour {

    /// <summary>
    /// -1 means stay on the current stage.
    /// </summary>
    public int nextStage = -1;

    private FadeTextAndPanel txtFader;
    private Management myMan;
    float time = 0.3f;
    // Use this for initialization
    void Start () {

        txtFader = GetComponentInChildren<FadeTextAndPanel>();
        myMan = GameObject.FindWithTag("Management").GetComponent<Management>();
        


	}

    void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Avatar")
        {
            StartCoroutine("Action");
        }
    }

    IEnumerator Action()
    {
        txtFader.HideTxt(time);

        yield return new WaitForSeconds(time*2);
        if(nextStage!=-1)
            myMan.GoToStage(nextStage);
        else
            Destroy(this.gameObject);
        yield return null;
    }
}
