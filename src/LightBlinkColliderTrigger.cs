/*
 * While an object tagged Avatar is inside this trigger, the light flickers. After each random
 * pause of MinTime to MaxTime seconds (0.015–0.04 by default), it picks a random intensity between
 * MinIntensity and MaxIntensity. Leaving the trigger restores the intensity saved in Awake.
 */
using UnityEngine;

public class LightBlinkColliderTrigger : MonoBehaviour
{
    public float MinTime = 0.015f;
    public float MaxTime = 0.04f;
    public float MinIntensity = 1.8f;
    public float MaxIntensity = 2f;

    private float m_Intensity;
    private float m_CurIntensity;
    private float m_PauseTime;

    private Light myLight;
    private bool active;

    private void Awake()
    {
        myLight = GetComponent<Light>();
        m_Intensity = myLight.intensity;
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            m_PauseTime -= Time.deltaTime;
            // m_PauseTime starts at 0, so the first active frame picks new values at once.
            if (m_PauseTime <= 0)
            {
                m_PauseTime = UnityEngine.Random.Range(MinTime, MaxTime);
                m_CurIntensity = UnityEngine.Random.Range(MinIntensity, MaxIntensity);
            }
            myLight.intensity = m_CurIntensity;
        }

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Avatar")
        {
            active = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Avatar")
        {
            active = false;
            myLight.intensity = m_Intensity;
        }
    }
}
