/*
 * Drives the player. Update reads the joystick. FixedUpdate moves the character, toggles the sword
 * collider by animation clip, checks for a fall, and opens a door once QuestionManager reports a
 * correct answer. Collisions and triggers act on the other object's tag and lead to deaths,
 * pickups or door questions. Timed rewards are kept as strings in timerRewards; while any is held
 * the tag is "timerReward", and each remove method restores "Player" when the list empties. The
 * "Dying" tag guards Die and the fall check, so each death runs once until createNewLife resets
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Player1 : MonoBehaviour
{
    public float moveSpeed;
    float defaultSpeed;
    /// <summary>
    /// Cleared while a door question is pending; movePlayer does nothing while this is false.
    /// </summary>
    bool movmentEnabled = true;
    float maxSpeed = 20f;
    public GameObject deathParticles;
    public GameObject killOnTouch;
    public GameObject protectVE;
    public GameManager manager;
    /// <summary>
    /// Set when a door collision puts up a question; FixedUpdate polls QuestionManager while it is
    /// true.
    /// </summary>
    bool waitingForAnswer = false;
    public QuestionManager Qmanager;
    /// <summary>
    /// The door that asked the pending question; FixedUpdate opens it on a correct answer.
    /// </summary>
    GameObject waitingDoor;
    public AudioClip[] audioClip;

    Vector3 joyStickInput;
    Vector3 keyborardInput;
    /// <summary>
    /// Position captured in Start; createNewLife returns the player here.
    /// </summary>
    Vector3 spawnPoint;
    float horizontal;
    float vertical;
    Vector2 touchOrigin = -Vector2.one;
    /// <summary>
    /// Names of active timed rewards: "protection", "killonTouch", "speed", "slowEnemies",
    /// "stopEnemies". A name is never added twice; a repeated pickup asks the manager for extra
    /// reward time instead.
    /// </summary>
    public List<string> timerRewards;
    bool moveUp, moveDown, moveRight, moveLeft;
    Animator anim;
    /// <summary>
    /// Added to moveSpeed on every speed pickup, repeats included.
    /// </summary>
    public float extraSpeedReward = 5f;
    GameObject killEffect;
    GameObject ProtectEffect;
    GameObject SpeedEffect;
    public enum deathType { fall, attacked }
    public GameObject sowred;
    public GameObject shield;
    public GameObject Sensor;
    /// <summary>
    /// When set, DieEnd skips reporting the death to the manager.
    /// </summary>
    bool terminate;
    /// <summary>
    /// Read from PlayerPrefs in Start; playSound plays only when this equals 1.
    /// </summary>
    public int playSoundEnabled;
    public int playMusicEnabled;
    public UltimateJoystick joystick;
    AnimatorClipInfo[] m_CurrentClipInfo;

    // Start is called before the first frame update
    void Start()
    {
        joystick.enabled = true;
        spawnPoint = transform.position;
        manager = manager.GetComponent<GameManager>();
        Qmanager = Qmanager.GetComponent<QuestionManager>();
        // protected_player is set only while protection is active, so during protection the player
        // does not collide with anything on the Player layer.
        Physics.IgnoreLayerCollision((int)MyLayers.protected_player, (int)MyLayers.Player);
        // Saved so removing the speed reward and starting a new life can restore the base speed.
        defaultSpeed = moveSpeed;
        gameObject.layer = (int)MyLayers.Default;
        anim = GetComponentInChildren<Animator>();
        transform.tag = "Player";
        terminate = false;
        playSoundEnabled = PlayerPrefs.GetInt("EnableSound");
        playMusicEnabled = PlayerPrefs.GetInt("EnableMusic");
    }


    void FixedUpdate()
    {

            movePlayer(joyStickInput);

        // Reads the clip playing on animator layer 0. The sword's collider is live only while
        // "Attack01" plays, so it can hit enemies only mid-swing.
        m_CurrentClipInfo = anim.GetCurrentAnimatorClipInfo(0);

        if (m_CurrentClipInfo[0].clip.name == "Attack01")
        {
            sowred.GetComponentInChildren<BoxCollider>().enabled = true;
        }
        else
        {
            sowred.GetComponentInChildren<BoxCollider>().enabled = false;
        }

        // Below y = -2.5 counts as a fall. The Dying check, together with DieFall setting that
        // tag, makes this fire once per life.
        if (transform.position.y <= -2.5f && transform.tag != "Dying")
        {
            DieFall();
        }
        
        // The door opens only for a correct answer. It plays the door's first Animation, is
        // retagged so later collisions no longer ask a question, and loses its BoxCollider so the
        // player can walk through. Clearing answered keeps this block from running again.
        if (waitingForAnswer && Qmanager.answered && Qmanager.correct && waitingDoor.transform.tag == "closed door")
        {
           Animation[] animations = waitingDoor.GetComponents<Animation>();
           animations[0].Play();
           waitingDoor.transform.tag = "opened door";
           Destroy(waitingDoor.gameObject.GetComponent<BoxCollider>());
            waitingForAnswer = false;
            Qmanager.answered = false;
        }
    }

    private void Update()
    {
        
           // Joystick vertical maps to world x and negated horizontal to world z; FixedUpdate
           // consumes this value.
           joyStickInput = new Vector3(joystick.GetVerticalAxis(), 0, -joystick.GetHorizontalAxis());
    }

    public void enableMovment(bool val)
    {
        movmentEnabled = val;
    }

    void movePlayer(Vector3 input)
    {
        // Movement needs non-zero input, the player at or below y = 1, movement enabled and no
        // Dying tag; otherwise the running animation is switched off.
        if (!input.Equals(Vector3.zero) && transform.position.y <= 1f && movmentEnabled 
            && transform.tag != "Dying")
        {
            transform.rotation = Quaternion.LookRotation(input);
            // Speed scales with the larger absolute input component. Example: input (0.6, 0, -0.8)
            // gives dragFactor 0.8, so with moveSpeed 10 the player moves 8 units per second.
            float xAbs = Mathf.Abs(input.x);
            float zAbs = Mathf.Abs(input.z);
            float dragFactor=0;
            if (xAbs >= zAbs) {
                dragFactor = xAbs;

            }
            else {
                dragFactor = zAbs;
            }
            makePlayerTransition(dragFactor);
        }else
        {
            anim.SetBool("IsRunning", false);
        }
    }

    void makePlayerTransition(float DragFactor)
    {
        anim.SetBool("IsRunning", true);
      
        // Translate works in local space, so forward is the facing that movePlayer just set.
        transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed*DragFactor);
    }

    void playSound(int clip)
    {
        if (playSoundEnabled == 1)
        {
            gameObject.GetComponent<AudioSource>().clip = audioClip[clip];
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    void OnCollisionEnter(Collision other)
    {
        
            if (transform.tag != "Dying")
            {
                // Touching an enemy without protection or killonTouch kills the player.
                if (other.transform.tag == "enemy" && !timerRewards.Contains("protection")
                    && !timerRewards.Contains("killonTouch")
                    )
                {
                    Die();
                }
                
                if(other.transform.tag=="closed door")
                {
                    // A value of 0 or more means a question is now on screen. A value below 0 means
                    // none are left.
                    int returnValue = Qmanager.getQuestion();
                    if (returnValue >= 0)
                    {
                        waitingForAnswer = true;
                        waitingDoor = other.gameObject;
                        // Backs the player 0.2 units along local z off the door and freezes
                        // movement while the question is open.
                        makePlayerSlightMov(-0.2f);
                        enableMovment(false);

                    }
                    else if(returnValue<0)
                    {
                        manager.showQuestionNotification();
                    }
                }
            }
        


    }

    void makePlayerSlightMov(float val)
    {
        transform.Translate(new Vector3(0, 0, val));
    }

    void OnTriggerEnter(Collider other)
    {
        if (transform.tag != "Dying")
        {
            // With protection alone, only Defend plays. With killonTouch, the enemy is killed.
            // With neither, the player dies. Holding both rewards plays Defend and also kills the
            // enemy.
            if (other.transform.tag == "enemy" && timerRewards.Contains("protection"))
            {
                Defend();
            }
            if (other.transform.tag == "enemy" && !timerRewards.Contains("protection")
                && !timerRewards.Contains("killonTouch")
                )
            {
                Die();
            }

            if (other.transform.tag == "enemy" && timerRewards.Contains("killonTouch"))
            {
                manager.KillEnemy(other.gameObject);
            }

            if (other.transform.tag == "goal")
            {
                manager.CompleteLevel();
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
                // No sound call here; AddKillOnTouch plays its own.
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
                // No sound call here; increaseSpeed plays its own.
                increaseSpeed();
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
            if(other.transform.tag=="soul")
            {
                Destroy(other.gameObject);
                manager.addSoul();
                playSound((int)MySounds.pickReward);
            }

        }
    }

    /// <summary>
    /// Follows the damage reaction by firing the Die animation trigger.
    /// </summary>
    public void TakeDamageEnded()
    {
        anim.SetTrigger("Die");


      
    }


    /// <summary>
    /// Finishes an attacked death: spawns particles, hides the mesh and reports to the manager
    /// unless Terminate started the death.
    /// </summary>
    public void DieEnd()
    {
        Instantiate(deathParticles, transform.position, Quaternion.Euler(270, 0, 0));
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
        if (!terminate)
        {
            manager.Die(deathType.attacked);
        }
    }


    void AddKillOnTouch()
    {
        // The first pickup attaches the effect one unit above the player as a child, then shows
        // the sword and the sensor. A repeat pickup only asks the manager for more reward time.
        if (!timerRewards.Contains("killonTouch"))
        {
            Vector3 effLocation = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
            killEffect = Instantiate(killOnTouch, effLocation, Quaternion.Euler(270, 0, 0));
            killEffect.transform.SetParent(this.transform);
            timerRewards.Add("killonTouch");
            transform.tag = "timerReward";
            sowred.SetActive(true);
            Sensor.SetActive(true);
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
        sowred.SetActive(false);
        // The sensor stays on if protection is still held, since enemyNear serves both rewards.
        Sensor.SetActive(timerRewards.Contains("protection"));
        // The tag returns to "Player" only when no timed reward remains.
        if (timerRewards.Count == 0)
        {
            transform.tag = "Player";
        }
    }


    public void removeSlowEnemies()
    {
        playSound((int)MySounds.removeReward);
        timerRewards.Remove("slowEnemies");
        if (timerRewards.Count == 0)
        {
            transform.tag = "Player";
        }
    }

    public void removeStopTimeReward()
    {
        playSound((int)MySounds.removeReward);
        timerRewards.Remove("stopEnemies");
        if (timerRewards.Count == 0)
        {
            transform.tag = "Player";
        }
    }
    
    void addProtection()
    {
        if (!timerRewards.Contains("protection"))
        {
            Vector3 effLocation = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
            ProtectEffect = Instantiate(protectVE, effLocation, Quaternion.Euler(270, 0, 0));
            ProtectEffect.transform.SetParent(this.transform);
            timerRewards.Add("protection");
            // This layer pairs with the IgnoreLayerCollision call in Start; removeProtection
            // returns the player to the Default layer.
            gameObject.layer = (int)MyLayers.protected_player;
            transform.tag = "timerReward";
            shield.SetActive(true);
            Sensor.SetActive(true);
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
        shield.SetActive(false);
        // The sensor stays on if killonTouch is still held.
        Sensor.SetActive(timerRewards.Contains("killonTouch"));
        if (timerRewards.Count == 0)
        {
            transform.tag = "Player";
        }
    }

    




    void increaseSpeed()
    {
        // Speed grows on every pickup, repeats included. With moveSpeed 10 and extraSpeedReward 5,
        // two pickups give 20, and removeIncreasedSpeed drops straight back to defaultSpeed.
        moveSpeed = moveSpeed + extraSpeedReward;
        if (!timerRewards.Contains("speed"))
        {
            
            timerRewards.Add("speed");
            transform.tag = "timerReward";
        }
        else
        {
            manager.addExtraRewardTime();
        }
        playSound((int)MySounds.pickReward);
    }

    public void removeIncreasedSpeed()
    {
        playSound((int)MySounds.removeReward);
        timerRewards.Remove("speed");
        moveSpeed = defaultSpeed;
        if (timerRewards.Count == 0)
        {
            transform.tag = "Player";
        }
    }


    void increaseTime()
    {
        // Not a timed reward, so the tag and timerRewards are left untouched.
        manager.startTime = manager.startTime + 20;
    }


    void decreaseEnemySpeed()
    {
        // The first pickup records the reward and has the manager slow enemies; a repeat only
        // extends reward time.
        if (!timerRewards.Contains("slowEnemies"))
        {
            transform.tag = "timerReward";
            timerRewards.Add("slowEnemies");
            manager.slowEnemies();
            
        }
        else
        {
            manager.addExtraRewardTime();
        }
    }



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


    void DieFall()
    {
        // Set first so the fall check and Die ignore the player from now on. A fall reports
        // straight to the manager, with no damage animation.
        transform.tag = "Dying";
        playSound((int)MySounds.playerDie);
        Instantiate(deathParticles, transform.position, Quaternion.Euler(270, 0, 0));
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
            manager.Die(deathType.fall);
    }


    void dieEffect()
    {
        // Stops the body, plays the death sound, starts the damage animation and nudges the player
        // 0.4 units back along local z.
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        playSound((int)MySounds.playerDie);
        anim.SetTrigger("Take Damage");
        makePlayerSlightMov(-0.4f);
    }

    public void Terminate()
    {
        // The flag is set before Die so that DieEnd does not report this death.
        terminate = true;
       Die();
    }


    public IEnumerator createNewLifeWithDelay()
    {
        // WaitForSeconds uses scaled time, so the delay stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(2);
        createNewLife();
    }

    public void createNewLife()
        {
            // Restores base speed, the "Player" tag, the spawn position, a 90-degree yaw and the
            // mesh hidden at death.
            moveSpeed = defaultSpeed;
            transform.tag = "Player";
            transform.position = spawnPoint;
            transform.rotation = Quaternion.Euler(0, 90f, 0);
            GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
        }

        public void Die()
    {
        // The Dying tag makes repeat calls do nothing until createNewLife resets the tag.
        if (transform.tag != "Dying")
        {
            transform.tag = "Dying";
            dieEffect();
        }
    }


    public void Attack()
    {
        anim.SetTrigger("Attack 01");
    }

    public void Defend()
    {
        anim.SetTrigger("Defend");
    }


    /// <summary>
    /// SensorLayer calls this when an enemy enters the sensor trigger. It plays Defend under
    /// protection and Attack under killonTouch, or both when both are held.
    /// </summary>
    public void enemyNear()
    {
        if(timerRewards.Contains("protection"))
            {
                Defend();

        }

        if (timerRewards.Contains("killonTouch"))
        {
            print("Attacking");
            Attack();
        }
    }

    public void DefendEnded()
    {
        anim.SetTrigger("Defend");
    }
}
