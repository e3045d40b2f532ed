/*
 * Replays the object's Animation every delayTime seconds from Start until stopSpikes ends the
 * coroutine. delayTime is read on each loop, so a change takes effect after the current wait, and
 * returnToDefaultSpeed restores the value saved in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap : MonoBehaviour
{
    public float delayTime = 6f;
    private float defaultDelayTime;
    public bool stopSpike;
    private Coroutine spikesMovment;
    // Start is called before the first frame update
    void Start()
    {
       defaultDelayTime = delayTime;
       startSpikes();
    }

    public void startSpikes()
    {
        spikesMovment = StartCoroutine(Go());
    }

    public void stopSpikes()
    {
        StopCoroutine(spikesMovment);
    }

    public void returnToDefaultSpeed()
    {
        print(defaultDelayTime.ToString());
        delayTime = defaultDelayTime;
    }


    IEnumerator Go()
    {
        while (true)
        {
            GetComponent<Animation>().Play();

            yield return new WaitForSeconds(delayTime);
        }

    }


}
