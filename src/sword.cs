using UnityEngine;

public class sword : MonoBehaviour
{
    public GameManager gameManager;
    // Start is called before the first frame update
    void Start()
    {
        print("sword starting");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Player1 enables this collider only while the Attack01 clip plays.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.tag=="enemy")
        {
            gameManager.KillEnemy(other.gameObject);
        }
    }
}
