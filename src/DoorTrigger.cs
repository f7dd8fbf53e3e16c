using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    public int atStage;
    Management myManagement;

    // Use this for initialization
    void Start()
    {
        myManagement = GameObject.FindGameObjectWithTag("Management").GetComponent<Management>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void NextStage()
    {
        // Only advances the stage when the game is at this trigger's stage, so a trigger passed
        // again later does nothing.
        if (atStage == myManagement.Stage)
        {
            myManagement.GoToStage(atStage + 1);
        }
    }
}
