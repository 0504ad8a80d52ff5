/*
 * Drives one player's robot: reads input through PlayerInput, moves a Rigidbody and fires three
 * cooldown skills (world switch, bomb, slash). Each robot sits under one of two Gattolandia
 * worlds. Switching swaps currentWolrd and otherWorld, reparents the robot and moves it to that
 * world's layer. Using the switch also forces the other robot through the same switch via Suffer
 * and starts Gisus's screen swap. Death resets any carried pickup, freezes the body and restores
 * the start position 5.1 seconds later, and MiaoVittoria kills both robots and shows this one's
 * victory object.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;

public class GattoDinosauroRobot : MonoBehaviour
{
    #region Skill
    /// <summary>
    /// Wraps an action with a cooldown measured against Time.time; lastUseTime starts at 0, so Use
    /// is refused until cooldownDuration seconds into play.
    /// </summary>
    public class Skill
    {
        public delegate void ExecuteSkillDelegate();
        private float cooldownDuration = 0;
        private float lastUseTime = 0;
        private ExecuteSkillDelegate ExecuteSkill = null;


        // Constructors
        public Skill(float _cooldownDuration, ExecuteSkillDelegate SkillFunction)
        {
            cooldownDuration = _cooldownDuration;
            ExecuteSkill = SkillFunction;
        }

        /// <summary>
        /// Seconds since last use, capped at 999; Update maps this value to the four CiuffCiuff
        /// indicators.
        /// </summary>
        public float GetCooldown => Mathf.Clamp(Time.time - lastUseTime, 0, 999);
        public bool IsInCooldown => Time.time - lastUseTime < cooldownDuration;
        public bool IsAvailable => Time.time - lastUseTime > cooldownDuration;

        public bool Use()
        {
            if (IsInCooldown) return false;
            lastUseTime = Time.time;
            ExecuteSkill();
            return true;
        }

        /// <summary>
        /// Runs the action whatever the cooldown and backdates lastUseTime by half the cooldown, so
        /// with the 10 second switch the robot hit this way can switch again after 5 seconds.
        /// </summary>
        public bool Suffer()
        {
            lastUseTime = Time.time - cooldownDuration/2;
            ExecuteSkill();
            return true;
        }
    }
    #endregion

    public const float switchSkilCooldown = 10f;
    public const float labbbombaSkilCooldown = 1f;
    public const float graffioneSkilCooldown = 3.5f;

    public GameObject myVictory;

    /// <summary>
    /// Static, so it is shared by both robots: while either one is mid-switch, both skip input in
    /// Update and have their velocity zeroed in FixedUpdate.
    /// </summary>
    public static bool isSwitching = false;

    public const float switchTime = 1f;

    public SpriteRenderer[] CiuffCiuff;

    public Camera myCamera;

    public GattoDinosauroRobot otherGattoDinosauroRobot = null;
    public Gattolandia myHome = null;
    public Gattolandia currentWolrd = null;
    public Gattolandia otherWorld = null;
    public Skill SKILL_Switch = null;
    public Skill SKILL_LABBBOMBA = null;
    public Skill SKILL_GRAFFIONE = null;

    public int pID = 0;

    PlayerInput _input;
    Rigidbody _rigidbody;
    public bool isOnGround = false;
    float moveX;
    float speed = 0.2f;
    float jumpSpeed = 10f;
    float evilSpeed = 6.66f;
    TextMeshPro gattoText;
    TextMeshPro gattoTextPrefab;
    Vector3 startLocalPosition;
    bool isDeath;

    public AggiustatoreDiMondi stealing;

    public SpriteRenderer sprite;
    public Transform BG;
    public Animator anim;
    public float lastDir = 1;

    RaycastHit footHit;

    void Start()
    {
        _input = new PlayerInput(this.pID);

        SKILL_Switch = new Skill(switchSkilCooldown, SwitchWorldStart);
        SKILL_LABBBOMBA = new Skill(labbbombaSkilCooldown, UseLaBBBomba);
        SKILL_GRAFFIONE = new Skill(graffioneSkilCooldown, UseGraffione);

        // The world's GameObject name doubles as its layer name; the same lookup is used wherever
        // the robot or its effects change world.
        gameObject.layer = LayerMask.NameToLayer(myHome.name);

        _rigidbody = GetComponent<Rigidbody>();
        gattoTextPrefab = Resources.Load<TextMeshPro>("GattoText");

        // Starts the random voice-line loop; each call schedules the next one 5 to 9 seconds
        // later.
        Invoke("FaiVersettiCariniDaBabyYoda", Random.Range(5, 10));

        // Respawn point used by DeathEnd, taken in the parent world's local space.
        startLocalPosition = transform.localPosition;
    }

    void Update()
    {
        // Update CiuffCiuff
        int ciuffDaMostrare = (int)(Mathf.Clamp(SKILL_Switch.GetCooldown, 0, switchSkilCooldown) / switchSkilCooldown * 4);
        // Example: 6 seconds after the last switch gives 6/10*4 = 2.4, truncated to 2, so the
        // first two indicators show; all four show only once the full 10 seconds have passed.
        for (int i = 0; i < 4; i++)
        {
            if (i < ciuffDaMostrare) CiuffCiuff[i].enabled = true;
            else
            {
                CiuffCiuff[i].enabled = false;
            }
        }

        
        // The indicators keep updating during a switch, but movement, jumps and skills wait until
        // it ends.
        if (isSwitching) return;

        moveX = _input.GetAxis(InputAxis.MOVEX);

        if (_input.GetButtonDown(InputButton.SWAP))
        {
            if (SKILL_Switch.Use())
            {
                // Viewport points of both robots, swapped when this robot is pID 1 so that p0
                // comes from the other robot. x is squeezed into the left half for p0 and the
                // right half for p1, e.g. 0.4 and 0.6 become 0.2 and 0.8.
                Vector3 p0 = myCamera.WorldToViewportPoint(transform.position);
                Vector3 p1 = otherGattoDinosauroRobot.myCamera.WorldToViewportPoint(otherGattoDinosauroRobot.transform.position);
                if (pID == 1) (p0, p1) = (p1, p0);
                p0.x *= .5f;
                p1.x *= .5f;
                p1.x += .5f;
                Debug.Log(p0 + "   " + p1);
                Gisus.instance.Swap(p0, p1);
                // The other robot runs its own switch action too, so both robots change worlds
                // together.
                otherGattoDinosauroRobot.SKILL_Switch.Suffer();
            }
            else
            {
                // A negative punch briefly shrinks the robot to signal a refused switch.
                transform.DOPunchScale(Vector3.one * -0.25f, 0.25f);    
                Gisus.instance.PlaySfx(Gisus.instance.playerSwitchFail, currentWolrd);
            }
        }

        
        if(Mathf.Abs(moveX) > 0.1f) UpdateMove();

        if (_input.GetButtonDown(InputButton.JUMP))
        {
            if (isOnGround)
            {
                Jump();
            }
        }

        if (_input.GetButtonDown(InputButton.BOMB))
        {
            SKILL_LABBBOMBA.Use();
        }

        if (_input.GetButtonDown(InputButton.SCRATCH))
        {
            SKILL_GRAFFIONE.Use();
        }

        // flipX is true while facing right; facing flips only on input pointing the other way, so
        // releasing the stick keeps the last direction.
        if (lastDir > 0)
        {
            sprite.flipX = true;
            if (moveX < 0) lastDir = -1;
        }
        else
        {
            sprite.flipX = false;
            if (moveX > 0) lastDir = 1;
        }

        // Turns the background about Y by minus the robot's local x, in degrees, easing at dt*4.
        if(BG) BG.transform.localRotation = Quaternion.Slerp(BG.transform.localRotation, Quaternion.Euler(0, -transform.localPosition.x, 0), Time.deltaTime * 4f);


        anim.SetBool("Walk", Mathf.Abs(moveX) > 0);

       
    }

    public void Jump()
    {
        _rigidbody.AddForce(Vector3.up * jumpSpeed, ForceMode.Impulse);
        Gisus.instance.PlaySfx(Gisus.instance.playerJump, currentWolrd);
        anim.SetTrigger("Jump");
    }


    void UpdateMove()
    {
        // Scaling by dt*200 adds moveX*40 units/s of velocity per second whatever the frame rate;
        // FixedUpdate then clamps the result.
        _rigidbody.AddForce(Vector3.right * moveX * speed * Time.deltaTime * 200f, ForceMode.VelocityChange);
    }


    #region SKILLS

    public void UseLaBBBomba()
    {
        // The prefab is loaded from Resources on each use and receives both the current and the
        // other world.
        LaBbbbomba bomba = Instantiate(Resources.Load<LaBbbbomba>("BBBBBomba"));
        bomba.Activate(transform.position, currentWolrd, otherWorld);
    }

    public void UseGraffione()
    {
        SlashFx miao = Instantiate(Resources.Load<SlashFx>("Meow"));
        miao.Activate(transform.position, currentWolrd, otherWorld);
    }

    #endregion

    void FixedUpdate()
    {
        // Grounded when a sphere of radius 0.5, cast 1.1 units down, hits the layer in mask 1 <<
        // 13; this runs before the switch and death checks so it stays current.
        isOnGround = Physics.SphereCast(transform.position, .5f, Vector3.down, out footHit, 1.1f, 1 << 13);

        if (isSwitching)
        {
            // Holds the body still for the whole switch, including the half second after the swap.
            _rigidbody.velocity = Vector3.zero;
            return;
        }

        if (isDeath) return;

        if (!isOnGround)
        {
            // Rising with jump held gets normal gravity only, which allows a higher jump; falling
            // or releasing jump adds a second gravity each step until vertical speed reaches -22.
            if (_rigidbody.velocity.y > 0 && _input.GetButton(InputButton.JUMP))
            {
                if (_rigidbody.mass != 0.65f) _rigidbody.mass = 0.65f;
            }
            else
            {

                if (_rigidbody.velocity.y > -22f)
                    _rigidbody.AddForce(Physics.gravity);
            }
        }
        else
        {
            if (_rigidbody.mass != 0.65f) _rigidbody.mass = 0.65f;
        }

        
        // Clamps horizontal speed to ±6.66; the check against 1 skips the write at low speeds.
        if(_rigidbody.velocity.x > 1 || _rigidbody.velocity.x < -1){
            Vector3 velocity = _rigidbody.velocity;
            velocity.x = Mathf.Clamp(velocity.x, -evilSpeed, evilSpeed);
            _rigidbody.velocity = velocity;
        }
    }

    /// <summary>
    /// Switch timeline from this call: shrink over 1 s, SwitchWorldSwap at 1 s, regrow over 1 s,
    /// and isSwitching cleared at 1.5 s while the regrow is still running.
    /// </summary>
    public void SwitchWorldStart()
    {
        isSwitching = true;
        transform.DOScale(Vector3.one * 0.1f, switchTime).SetEase(Ease.InElastic);
        Invoke("SwitchWorldSwap", switchTime);
        Debug.Log("PEHPEH");
    }

    public void SwitchWorldSwap()
    {
        Gattolandia myworldswap = currentWolrd;
        currentWolrd = otherWorld;
        otherWorld = myworldswap;

        // Assigning parent keeps the world position, so the saved local position is reapplied to
        // land on the matching spot under the other world.
        Vector3 localpos = transform.localPosition;
        gameObject.layer = LayerMask.NameToLayer(currentWolrd.name);
        sprite.gameObject.layer = gameObject.layer;
        gameObject.transform.parent = currentWolrd.transform;
        transform.localPosition = localpos;

        _rigidbody.velocity = Vector3.zero;
        
        transform.DOScale(Vector3.one, switchTime).SetEase(Ease.OutElastic);
        Invoke("SwitchWorldEnd", switchTime * .5f);
    }

    public void SwitchWorldEnd()
    {
        isSwitching = false;
    }

    /// <summary>
    /// Called on a robot that touches a pickup while carrying one; both robots die, the win sound
    /// goes to this robot's home side and myVictory shows for 5 seconds.
    /// </summary>
    public void  MiaoVittoria(){
        Death();
        otherGattoDinosauroRobot.Death();
        Gisus.instance.PlaySfx(Gisus.instance.playerWin, myHome);
        myVictory.SetActive(true);
        Invoke("AfterVittoria", 5);
    }
    public void  AfterVittoria(){
        myVictory.SetActive(false);
    }


    public void Death()
    {
        // The guard makes repeated calls do nothing while the death lasts, e.g. a timeout kill and
        // a victory in the same window.
        if (isDeath) return;
        // Releases the carried pickup first so it tweens home.
        if(stealing) stealing.Reset();
        stealing = null;
        isDeath = true;
        // The shake lasts 5 s and DeathEnd runs at 5.1 s, so its scale reset comes after the
        // tween.
        transform.DOShakeScale(switchTime * 5, 1, 10, 90, true);
        UrlaMorte();
        Invoke("DeathEnd", switchTime * 5.1f);
        _rigidbody.velocity = Vector3.zero;
        // Kinematic stops physics, and FixedUpdate also returns early while isDeath is set.
        _rigidbody.isKinematic = true;
        Gisus.instance.PlaySfx(Gisus.instance.playerDeath, currentWolrd);
    }
    public void DeathEnd()
    {
        // Restores the start local position under whichever world the robot is parented to at that
        // moment.
        transform.localPosition = startLocalPosition;
        isDeath = false;
        transform.localScale = Vector3.one;
        _rigidbody.isKinematic = false;
    }


    List<string> versettiCariniList = new List<string>{
        "Miiiiao",
        "Frrr",
        "Miiiu",
        "Miaoaoao",
        "Mii?",
        "GRRRRR",
        "WGGHHRRRAAAA",
        "ROAR",
        "GRRWAA",
        "Grawr!!",
        "Beep",
        "Boop",
        "Ciuffciuff",
        "Bobottino!!",
        "Bip Bip",
    };

    public void FaiVersettiCariniDaBabyYoda()
    {
        // While the robot is dead the line is skipped, but the loop still reschedules below.
        if (!isDeath)
        {

            float textLifetime = Random.Range(2f, 3.5f);


            // Text and motion are random: one of three effects lasting 0.3 to 1.9 s, with the
            // object destroyed after 2 to 3.5 s.
            gattoText = Instantiate<TextMeshPro>(gattoTextPrefab);
            gattoText.text = versettiCariniList[Random.Range(0, versettiCariniList.Count)];

            switch (Random.Range(0, 3))
            {
                case (0):
                    gattoText.transform.DOPunchRotation(Random.insideUnitSphere, Random.Range(0.3f, 1.9f), 10, 1f);
                    break;
                case (1):
                    gattoText.transform.DOShakeScale(Random.Range(0.3f, 1.9f), 1, 10, 90, true);
                    break;
                case (2):
                    gattoText.transform.DOShakePosition(Random.Range(0.3f, 1.9f), 1, 10, 90, false, true);
                    break;
            }

            Destroy(gattoText.gameObject, textLifetime);
            // Parented to the robot and given its layer, so the text follows it and shows in its
            // current world.
            gattoText.transform.parent = transform;
            gattoText.transform.localPosition = Vector3.zero;
            gattoText.gameObject.layer = gameObject.layer;
        }

        Invoke("FaiVersettiCariniDaBabyYoda", Random.Range(5, 10));
    }

    public void UrlaMorte()
    {
        // Same pattern as the random lines, with fixed text and 3.9 s effects, destroyed after 4
        // s, which is before DeathEnd at 5.1 s.
        gattoText = Instantiate<TextMeshPro>(gattoTextPrefab);
        gattoText.text = "LA MIA GAMBAAAAAAAA";

        switch (Random.Range(0, 3))
        {
            case (0):
                gattoText.transform.DOPunchRotation(Random.insideUnitSphere, 3.9f, 10, 1f);
                break;
            case (1):
                gattoText.transform.DOShakeScale(3.9f, 1, 10, 90, true);
                break;
            case (2):
                gattoText.transform.DOShakePosition(3.9f, 1, 10, 90, false, true);
                break;
        }

        Destroy(gattoText.gameObject, 4f);
        gattoText.transform.parent = transform;
        gattoText.transform.localPosition = Vector3.zero;
        gattoText.gameObject.layer = gameObject.layer;
        
    }
}
