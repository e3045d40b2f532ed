using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject player;
    private Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        // Offset is captured once here, so the camera follows the player's position but never its
        // rotation.
        offset = transform.position - player.transform.position;
    }



    // LateUpdate is called once per frame after all Update calls
    void LateUpdate()
    {
        if (player != null)
        {
            transform.position = player.transform.position + offset;
        }
    }
}
