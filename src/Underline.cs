using UnityEngine;
using UnityEngine.UI;

public class Underline : MonoBehaviour
{
    Text tex;

    // Use this for initialization
    void Start()
    {
        tex = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateText(string newtext)
    {
        tex.text = newtext;
    }

    public void ShowText()
    {
        tex.enabled = true;
    }

    public void HideText()
    {
        tex.enabled = false;
    }

}
