using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gifts : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Go());
    }

    IEnumerator Go()
    {
        // Plays the animation once a second for as long as the object exists.
        while (true)
        {
            gameObject.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(1);
        }
    }
}
