using UnityEngine;

public class Destroy : MonoBehaviour
{
    public float lifeTime;
    // Start is called before the first frame update
    void Start()
    {
        // Removes the whole object lifeTime seconds after Start; nothing else in this script runs.
        Destroy(gameObject, lifeTime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
