/*
 * On start, spawns the goSettings prefab only if no object tagged Settings exists yet, then
 * destroys this spawner object.
 */
using UnityEngine;

public class Instantiation : MonoBehaviour {

    public GameObject  goSettings;
    // Use this for initialization
    void Start () {
        
        GameObject settings = GameObject.FindWithTag("Settings");
        if(settings == null)
        {
            Instantiate(goSettings);
        }
        Destroy(this.gameObject);
    }
}
