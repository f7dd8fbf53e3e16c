using UnityEngine;

/// <summary>
/// Holds the game's stage, shows that stage's objects and saves it.
/// </summary>
public class Management : MonoBehaviour
{
    public int Stage;
    public GameObject[] stages = new GameObject[0];

    void Start()
    {
        // A saved game resumes at its stage; a new one starts at the stage set here.
        GoToStage(PlayerPrefs.GetInt("Stage", Stage));
    }

    public void GoToStage(int newStage)
    {
        Stage = newStage;
        // Only the current stage's objects are active.
        for (int i = 0; i < stages.Length; i++)
        {
            stages[i].SetActive(i == Stage);
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("Stage", Stage);
        PlayerPrefs.Save();
    }
}
