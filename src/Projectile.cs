/*
 * Flies toward a target once fire is called, facing and moving toward it each frame. On entering
 * any trigger it leaves an impact effect attached to the object it hit for one second and destroys
 * itself.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public GameObject target;
    public GameObject impactEffect;
    private bool fireSignal;
    public float speed = 2f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void fire()
    {
        fireSignal = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (fireSignal)
        {
            transform.LookAt(target.transform);
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        var tempImpactEffect = Instantiate(impactEffect, transform.position, transform.rotation);
        // Parenting makes the effect follow the object that was hit.
        tempImpactEffect.transform.SetParent(other.gameObject.transform);
        Destroy(gameObject);
        Destroy(tempImpactEffect, 1f);
        fireSignal = false;
    }
}
