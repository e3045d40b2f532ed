/*
 * Patrols an animated enemy between points and attacks a player it touches. Update turns the enemy
 * toward its next point, or toward the player position saved at contact while attacking, and moves
 * it only while the animator's current clip is Walk or Run. Speed is kept in two fields:
 * currentSpeed is what movement uses and speedCash holds the speed to return to. changeSpeed,
 * enableMovment and increaseSpeedBy keep these and the animator's IsWalking and IsRunning bools in
 * step. attack stops movement and fires the trigger for the chosen attack type, and AttackEnd
 * resumes movement.
 */
using UnityEngine;

public class EnemyDeath : MonoBehaviour
{
    public Transform[] patrolPoints; // points to patrol
    private int currentPoint;
    public float defaultSpeed;
    public GameObject deathParticles;
    private Animator anim;
    private bool attacking;
    private float currentSpeed;
    private float speedCash;
    private AnimatorClipInfo[] m_CurrentClipInfo;

    public enum AttackType { doubleAttack, slashAttack1, slashAttack2, jumpAttack}
    public AttackType attackType;
    public float rotationSpeed = 2f;
    public float runWalkThreshold=3f;
    private bool enableMovmentFlag = true;
    public float maxSpeed = 4f;
    private Vector3 playerPosition = Vector3.zero;
    


    void Start()
    {
        transform.position = patrolPoints[0].position;
        currentPoint = 0;
        anim = gameObject.GetComponentInChildren<Animator>();
        anim.SetBool("IsWalking", true);
        currentSpeed = defaultSpeed;
        speedCash = defaultSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 patrolDirection = patrolPoints[currentPoint].position;

        Vector3 _direction = (patrolDirection - transform.position);

        m_CurrentClipInfo = anim.GetCurrentAnimatorClipInfo(0);
        if (_direction != Vector3.zero && !attacking)
        {
            Quaternion _lookRotation = Quaternion.LookRotation(_direction);

            // Lerping toward the look rotation by rotationSpeed times frame time turns the enemy
            // gradually, and keeping only the yaw holds it upright even when the target point is
            // higher or lower.
            Vector3 _rotation  = Quaternion.Lerp(transform.rotation,
                _lookRotation, rotationSpeed * Time.deltaTime).eulerAngles;
           transform.rotation = Quaternion.Euler(0f,_rotation.y, 0f);
        }

        if (attacking)
        {
            Vector3 _direction_2 = (playerPosition - transform.position);

            Quaternion _lookRotation = Quaternion.LookRotation(_direction_2);

            Vector3 _rotation = Quaternion.Lerp(transform.rotation,
                _lookRotation, rotationSpeed * Time.deltaTime).eulerAngles;
            transform.rotation = Quaternion.Euler(0f, _rotation.y, 0f);
        }
     
        // Gating movement on the clip name holds the enemy in place during attack and other
        // non-locomotion clips, whatever currentSpeed holds.
        if (m_CurrentClipInfo[0].clip.name =="Walk" || m_CurrentClipInfo[0].clip.name=="Run")
        {
            transform.position = Vector3.MoveTowards(transform.position,
                          patrolPoints[currentPoint].position, currentSpeed * Time.deltaTime);
        }


        // The check runs after the move, so the index advances in the same frame the point is
        // reached; MoveTowards snaps exactly onto the target once within one step, so exact
        // equality is met.
        if ( transform.position == patrolPoints[currentPoint].position)
        {
            currentPoint++;
        }

        if(currentPoint >= patrolPoints.Length)
        {
            currentPoint = 0;
        }

    }

    public void returnToDefaultSpeed()
    {
        changeSpeed(defaultSpeed);
    }

    public void changeSpeed(float requiredSpeed)
    {
        print(requiredSpeed + " its the required speed");
      
        // Speeds map to animator states by range: with runWalkThreshold 3 and maxSpeed 4, a speed
        // of 3.5 runs, 2 walks and 0 stops; a value above maxSpeed or below zero matches no
        // branch, which leaves the speed and animation unchanged.
        if (requiredSpeed >= runWalkThreshold && requiredSpeed <= maxSpeed)
        {
            anim.SetBool("IsWalking",false);
            anim.SetBool("IsRunning", true);
            currentSpeed = requiredSpeed;
        }

        else if (requiredSpeed > 0f && requiredSpeed < runWalkThreshold)
        {
            anim.SetBool("IsRunning", false);
            anim.SetBool("IsWalking", true);
            currentSpeed = requiredSpeed;
        }

        else if(requiredSpeed == 0f)
        {
            anim.SetBool("IsRunning", false);
            anim.SetBool("IsWalking", false);
            currentSpeed = 0f;
        }
    }

    public void increaseSpeedBy(float speedFactor)
    {
       
        // The increase accumulates in speedCash rather than currentSpeed; from speed 2, adding 1.5
        // gives 3.5, which changeSpeed turns into running at 3.5 with the default limits.
        speedCash +=speedFactor;
        changeSpeed(speedCash);
      
    }

    public void enableMovment(bool val)
    {
        if (val)
        {
            // currentSpeed is set before changeSpeed is called, so a saved speed outside
            // changeSpeed's ranges is still restored, though the animator bools then stay as they
            // were.
            currentSpeed = speedCash;
            changeSpeed(speedCash);

        }
        else
        {
            // The current speed is saved so enableMovment(true) can restore it; an enemy already
            // stopped keeps the speed its first stop saved.
            if (currentSpeed > 0f) speedCash = currentSpeed;
            currentSpeed = 0f;
            changeSpeed(0f);
        }
    }

    void AttackEnd()
    {

        anim.SetTrigger("Cast Spell");
        enableMovment(true);
        attacking = false;

    }

    void attack(GameObject other)
    {
        enableMovment(false);
        // The player position is captured once at contact, so the enemy keeps turning toward that
        // spot, not toward the moving player, until AttackEnd.
        playerPosition = other.transform.position;
        attacking = true;
        if ( attackType == AttackType.slashAttack1)
        {
            anim.SetTrigger("Slash Attack 01");
        }

        else if(attackType == AttackType.slashAttack2)
        {
            anim.SetTrigger("Slash Attack 02");
        }

        else if (attackType == AttackType.doubleAttack)
        {
            anim.SetTrigger("Double Attack");
        }
        else if (attackType == AttackType.jumpAttack)
        {
            anim.SetTrigger("Jump Attack");
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "Player")
        {
            attack(other.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        
        if (other.transform.tag == "Player")
        {
            
            attack(other.gameObject);
        }
    }

    public void Die()
    {
        Instantiate(deathParticles, transform.position, Quaternion.Euler(270,0,0));
     
    }
}
