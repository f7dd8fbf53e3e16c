/*
 * Collectible Interactable. Its Action plays the optional sound, hides the object, adds an empty
 * entry named after it under the object tagged Items, and destroys the object once the sound ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;



public class Item : Interactable {
    public AudioClip pickupSound;

    private AudioSource audSource;
    private Renderer myRen;
    private Collider myCol;

     // Use this for initialization
	void Start () {
        myRen = GetComponent<Renderer>();
        myCol = GetComponent<Collider>();
        audSource = GetComponent<AudioSource>();

        if (myRen == null || myCol == null)
        {
            Debug.Log("Renderer or Collider is missing on Item!");
            // Removes only this component; the object itself stays.
            Destroy(this);
        }
    }
	
    public override void Action()
    {
        if (pickupSound != null){
            audSource.PlayOneShot(pickupSound);
        }
        // Hidden and non-colliding at once, so the object seems gone while its sound still plays.
        myRen.enabled = false;
        myCol.enabled = false;

        GameObject entry = new GameObject();
        // The entry carries this object's name because inventory checks find items by child name.
        entry.name = gameObject.name;
        entry.transform.SetParent(GameObject.FindWithTag("Items").transform);

        StartCoroutine("Destroy");
    }

    /// <summary>
    /// Polls each frame: with a sound, destroys the object once the sound stops playing; without
    /// one, destroys it on the first pass.
    /// </summary>
    IEnumerator Destroy()
    {
        while (true)
        {
            if (pickupSound != null)
            {
                if(!audSource.isPlaying)
                    Destroy(gameObject);

                yield return null;
            }
            else
                Destroy(gameObject);

            yield return null;
        }
    }
}
