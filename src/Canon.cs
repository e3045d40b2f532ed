using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Canon : MonoBehaviour
{
    public float delayTime = 6f;
    private float defaultDelayTime;
    public GameObject projectile;
    public GameObject target;
    private Coroutine canonFiring;
    // Start is called before the first frame update
    void Start()
    {
       // The inspector value is saved so returnToDefaultSpeed can restore it.
       defaultDelayTime = delayTime;
       startCanon();
    }

    public void startCanon()
    {
        // Only the latest coroutine is kept, so stopCanon stops only that one.
        canonFiring = StartCoroutine(Fire());
    }

    public void stopCanon()
    {
        StopCoroutine(canonFiring);
    }

    public void returnToDefaultSpeed()
    {
        delayTime = defaultDelayTime;
    }


    IEnumerator Fire()
    {
        while (true)
        {
            GameObject shot = Instantiate(projectile, transform.position, transform.rotation);
            shot.GetComponent<Projectile>().target = target;
            shot.GetComponent<Projectile>().fire();

            // delayTime is read on every loop, so a change takes effect after the current wait.
            yield return new WaitForSeconds(delayTime);
        }

    }


}
