/*
 * Walks the object through its patrol points at a constant speed, wrapping from the last point to
 * the first, logs the tag of anything touching it, and Die spawns death particles at its position.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Transform[] patrolPoints; // points to patrol
    private int currentPoint;
    public float speed;
    public GameObject deathParticles;
    // Start is called before the first frame update
    void Start()
    {
        transform.position = patrolPoints[0].position;
        currentPoint = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Exact equality works here because MoveTowards lands exactly on the target once it is
        // within one step.
        if ( transform.position == patrolPoints[currentPoint].position)
        {
            currentPoint++;
        }

        if(currentPoint >= patrolPoints.Length)
        {
            currentPoint = 0;
        }

        transform.position = Vector3.MoveTowards(transform.position,
            patrolPoints[currentPoint].position, speed * Time.deltaTime);

    }

    

    private void OnCollisionEnter(Collision other)
    {
        print(other.transform.tag);
    }

    private void OnTriggerEnter(Collider other)
    {
        print(other.transform.tag);
    }

    public void Die()
    {
        Instantiate(deathParticles, transform.position, Quaternion.Euler(270, 0, 0));

    }
}
