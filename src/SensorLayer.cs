using UnityEngine;

public class SensorLayer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    /// <summary>
    /// This enemy check lets the player defend or swing as soon as an enemy comes within sensor
    /// range.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "enemy") {
            GetComponentInParent<Player1>().enemyNear();
        }
    }
   
}
