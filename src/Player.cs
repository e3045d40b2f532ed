/*
 * Controls the player in a maze-like level: it moves along one axis at a time, dies and respawns,
 * opens doors after a correct answer and collects pickups. FixedUpdate reduces the input to its
 * main axis and moves the player only while grounded and not frozen. Touching a closed door calls
 * QuestionManager and freezes the player until its answered and correct flags both turn on. Timed
 * rewards are tracked as strings in timerRewards, and the object's tag is "timerReward" while any
 * of them is active. Picking up a reward that is already active only asks GameManager for more
 * reward time, and GameManager calls the public remove methods when a reward ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public float moveSpeed;
    /// <summary>
    /// Speed captured at Start; Die restores it, which undoes any speed pickups.
    /// </summary>
    private float defaultSpeed;
    public GameObject deathParticles;
    public GameObject killOnTouch, protectVE;
    public GameManager manager;
    private bool waitingForAnswer;
    public QuestionManager Qmanager;
    private GameObject waitingDoor;
    public AudioClip[] audioClip;
    /// <summary>
    /// Movement vector in world axes: x is left/right and z is up/down. Only the axis with the
    /// larger absolute value is used.
    /// </summary>
    private Vector3 input;
    private Vector3 spawnPoint;
    private float horizontal;
    private float vertical;
    public List<string> timerRewards;
    bool moveUp, moveDown, moveRight, moveLeft;
    float maxSpeed = 20;
    Vector2 touchOrigin = -Vector2.one;
    private Animator anim;
    GameObject killEffect, ProtectEffect, SpeedEffect;

    /// <summary>
    /// Cleared while a door question is open and set again after a correct answer.
    /// </summary>
    bool movmentEnabled = true;

    /// <summary>
    /// Dead zone for the joystick: a component must exceed 0.5 in either direction before the
    /// player moves.
    /// </summary>
    public float singleJoyStickS = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        spawnPoint = transform.position;
        manager = manager.GetComponent<GameManager>();
        Qmanager = Qmanager.GetComponent<QuestionManager>();
        // Colliders on the protected_player layer stop colliding with the Player layer, so
        // addProtection can switch layers to stop those contacts.
        Physics.IgnoreLayerCollision((int)MyLayers.protected_player, (int)MyLayers.Player);
        defaultSpeed = moveSpeed;
        gameObject.layer = (int)MyLayers.Default;
        anim = gameObject.GetComponentInChildren<Animator>();

    }

    void FixedUpdate()
    {

        // When both axes are equal and non-zero, neither is zeroed, and movePlayer's check order
        // (up, left, right, down) decides the direction.
        if (Mathf.Abs(input.x) > Mathf.Abs(input.z))
        {
            input.z = 0;
        }
        else if (Mathf.Abs(input.x) < Mathf.Abs(input.z))
        {
            input.x = 0;
        }


        // Moves only when at or below 0.3 in height, which stops steering while the player is in
        // the air or falling.
        if (transform.position.y <= 0.3 && movmentEnabled)
        {
            movePlayer(input);
        }
        if (transform.position.y < -2)
        {
            Die();
        }
        // All three conditions and the door tag are needed, so an answer given to a door that is
        // already open changes nothing.
        if (waitingForAnswer && Qmanager.answered && Qmanager.correct && waitingDoor.transform.tag == "closed door")
        {
            Animation[] doorAnims = waitingDoor.GetComponents<Animation>();
            doorAnims[0].Play();
            waitingDoor.transform.tag = "opened door";

            // Removing the BoxCollider lets the player walk through the opened doorway.
            Destroy(waitingDoor.gameObject.GetComponent<BoxCollider>());
            waitingForAnswer = false;
            // Resets the QuestionManager flags so the next closed door needs a new correct answer.
            Qmanager.answered = false;
            Qmanager.correct = false;
            movmentEnabled = true;
        }
    }
    public void enableMovment(bool val)
    {
        movmentEnabled = val;
    }
    /// <summary>
    /// Turns the player to face the chosen direction, then moves along its local forward axis. For
    /// example, direction (0.7, 0, 0) gives right: yaw 180, and the player moves forward by
    /// deltaTime × moveSpeed × 0.7.
    /// </summary>
    private void movePlayer(Vector3 direction)
    {
       

        if (direction.z > singleJoyStickS)//up
        {
            transform.rotation = Quaternion.Euler(0, 90, 0);
            makePlayerTransition(direction.z);
        }

        else if (direction.x  < -singleJoyStickS)//left
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            makePlayerTransition(direction.x);
        }

        else if (direction.x > singleJoyStickS)//right
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
            makePlayerTransition(direction.x);
        }
        else if (direction.z < -singleJoyStickS)//down
        {
            transform.rotation = Quaternion.Euler(0, -90, 0);
            makePlayerTransition(direction.z);
        }
        
    }


    void makePlayerSlightMov()
    {

        // Moves the player 0.2 units along its local −z axis, which is opposite to the forward
        // axis used for movement.
        transform.Translate(new Vector3(0, 0, -0.2f));
    }
    void makePlayerTransition(float speedfactor)
    {
        // Takes the absolute value because the rotation already encodes the sign, so a negative
        // factor would move the player backwards.
        transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed * Mathf.Abs(speedfactor));
    }
    void move(Vector3 v)
    {

        // Adds force only while speed is below maxSpeed (20) and the player is at or below 0.25 in
        // height.
        if (GetComponent<Rigidbody>().velocity.magnitude < maxSpeed)
        {
            if (transform.position.y <= .25)
            {
                GetComponent<Rigidbody>().AddRelativeForce(v * moveSpeed);
            }
        }
    }

    public void moveRightButton()
    {

        moveRight = true;

    }
    public void stopMovment()
    {

        moveUp = false;
        moveDown = false;
        moveRight = false;
        moveLeft = false;

        // Clears the rigidbody velocity so no physics momentum remains after the buttons are
        // released.
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);

    }
    public void moveLeftButton()
    {
        moveLeft = true;
    }
    public void moveUpButton()
    {
        moveUp = true;
    }
    public void moveDownButton()
    {
        moveDown = true;
    }

    void playSound(int clip)
    {
        gameObject.GetComponent<AudioSource>().clip = audioClip[clip];
        gameObject.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// An enemy kills the player unless protection or killonTouch is active. With protection alone,
    /// neither enemy branch runs.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if(other.transform.tag == "enemy" && !timerRewards.Contains("protection") && !timerRewards.Contains("killonTouch"))
        {
            Die();
            
        }
        if(other.transform.tag == "enemy" && timerRewards.Contains("killonTouch"))
        {
            KillEnemy(other.gameObject);
        }
        if (other.transform.tag == "closed door")
        {


            Qmanager.getQuestion();
            waitingForAnswer = true;
            waitingDoor = other.gameObject;
            // Moves the player back from the door and freezes input until the question is answered
            // correctly in FixedUpdate.
            makePlayerSlightMov();
            enableMovment(false);
        }
    }
    /// <summary>
    /// Repeats the enemy checks for trigger colliders, then handles pickups by tag. Each pickup
    /// except "goal" is destroyed when touched.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "enemy" && !timerRewards.Contains("protection") && !timerRewards.Contains("killonTouch"))
        {
            Die();
        }
        if (other.transform.tag == "enemy" && timerRewards.Contains("killonTouch"))
        {
            KillEnemy(other.gameObject);
        }

        if (other.transform.tag == "goal")
        {

            manager.CompleteLevel();
            playSound((int)MySounds.goal);
        }
        if (other.transform.tag == "coin")
        {

            manager.addCoin();
            Destroy(other.gameObject);
            playSound((int)MySounds.coin);
        }
        if (other.transform.tag == "weapon")
        {

            Destroy(other.gameObject);
            AddKillOnTouch();
          

        }
        if (other.transform.tag == "extraTime")
        {

            Destroy(other.gameObject);
            increaseTime();
            playSound((int)MySounds.pickReward);

        }

        if (other.transform.tag == "protection")
        {

            Destroy(other.gameObject);
            addProtection();
            playSound((int)MySounds.pickReward);
        }
        if (other.transform.tag == "extraSpeed")
        {

            Destroy(other.gameObject);
            increaseSpeed();
            playSound((int)MySounds.pickReward);

        }
        if (other.transform.tag == "stopEnemies")
        {

            Destroy(other.gameObject);
            playSound((int)MySounds.pickReward);
            stopEnemy();


        }
        if (other.transform.tag == "slowEnemies")
        {

            Destroy(other.gameObject);
            playSound((int)MySounds.pickReward);
            decreaseEnemySpeed();


        }
        if (other.transform.tag == "soul")
        {

            Destroy(other.gameObject);
            manager.addSoul();
            playSound((int)MySounds.pickReward);
        }





    }


    /// <summary>
    /// The first pickup attaches the effect and records the reward. Another pickup while it is
    /// active only extends its time through the manager.
    /// </summary>
    void AddKillOnTouch()
    {
        if (!timerRewards.Contains("killonTouch"))
        {
            killEffect = Instantiate(killOnTouch, transform.position, Quaternion.Euler(270, 0, 0));
            killEffect.transform.SetParent(transform);
            timerRewards.Add("killonTouch");
            transform.tag = "timerReward";

        }
        else
        {
            manager.addExtraRewardTime();
        }

        playSound((int)MySounds.pickReward);

    }
    public void removeWeaponEffect()
    {
        Destroy(killEffect);
        playSound((int)MySounds.removeReward);
        timerRewards.Remove("killonTouch");
        // The tag stays "timerReward" until the last active reward is removed.
        if (timerRewards.Count == 0)
        {

            transform.tag = "Untagged";
        }

    }
    public void removeStopTimeReward()
    {
        playSound((int)MySounds.removeReward);
        timerRewards.Remove("stopEnemies");
        if (timerRewards.Count == 0)
        {

            transform.tag = "Untagged";
        }

    }
    void addProtection()
    {
        if (!timerRewards.Contains("protection"))
        {
            ProtectEffect = Instantiate(protectVE, transform.position, Quaternion.Euler(270, 0, 0));
            ProtectEffect.transform.SetParent(transform);
            timerRewards.Add("protection");
            // Switching to this layer relies on the IgnoreLayerCollision call in Start.
            gameObject.layer = (int)MyLayers.protected_player;
            transform.tag = "timerReward";
        }
        else
        {
            manager.addExtraRewardTime();
        }
        playSound((int)MySounds.pickReward);

    }

    public void removeProtection()
    {
        Destroy(ProtectEffect);
        playSound((int)MySounds.removeReward);
        timerRewards.Remove("protection");
        gameObject.layer = (int)MyLayers.Default;
        if (timerRewards.Count == 0)
        {

            transform.tag = "Untagged";
        }
    }

    void increaseSpeed()
    {
        moveSpeed = moveSpeed + 3;

    }
    public void removeIncreasedSpeed()
    {


    }

    void increaseTime()
    {
        // Each extra-time pickup adds 20 to the GameManager's startTime.
        manager.startTime = manager.startTime + 20;
    }
    void decreaseEnemySpeed()
    {
        manager.slowEnemies();

    }
    /// <summary>
    /// Follows the same pattern as the other timed rewards: the first pickup starts the effect and
    /// a repeat pickup extends its time.
    /// </summary>
    void stopEnemy()
    {
        if (!timerRewards.Contains("stopEnemies"))
        {
            transform.tag = "timerReward";
            timerRewards.Add("stopEnemies");
            manager.stopEnemies();
        }
        else
        {
            manager.addExtraRewardTime();
        }
        
    }
    /// <summary>
    /// Resets velocity, position and speed before notifying the manager, so the player respawns
    /// still and at normal speed.
    /// </summary>
    public void Die()
    {
        Instantiate(deathParticles, transform.position, Quaternion.Euler(270, 0, 0));
        playSound((int)MySounds.playerDie);

        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        transform.position = spawnPoint;
        moveSpeed = defaultSpeed;
        manager.Die(Player1.deathType.attacked);
    }

    /// <summary>
    /// The particles are spawned at the player's position, not at the enemy's.
    /// </summary>
    void KillEnemy(GameObject enemy)
    {
        Instantiate(deathParticles, transform.position, Quaternion.Euler(270, 0, 0));
        playSound((int)MySounds.enemyDie);
        Destroy(enemy);
    }
}
