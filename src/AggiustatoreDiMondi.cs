/*
 * A pickup tied to one world that only its designated stealer robot can carry off. Touching it
 * while IDLE calls Steal, which parents it to the stealer and sets the robot's stealing field.
 * Update then follows the carrier's layer and kills the carrier after 30 seconds. The robot's
 * Death calls Reset, which tweens the pickup home and sets IDLE again.
 */
using DG.Tweening;
using UnityEngine;

public class AggiustatoreDiMondi : MonoBehaviour
{
    public State state = State.IDLE;

    /// <summary>
    /// Seconds a carrier may hold the pickup; the warning sound plays 5 seconds earlier, at 25.
    /// </summary>
    public const float killMyOwnerAfterSeconds = 30;

    public Gattolandia myWorld;

    public float stealTime;
    public GattoDinosauroRobot stealer;

    public Vector3 startingPos;

    /// <summary>
    /// Makes the warning play once per steal; Steal clears it.
    /// </summary>
    bool killSoundPlayed = false;
    
    public enum State
    {
        IDLE,
        STEALED,
        RESETTING
    }
    void Start()
    {
        startingPos = transform.position;
    }

    void Update()
    {
        if (state == State.IDLE) return;
        if(state == State.STEALED) {
            // The carrier's layer changes when it switches worlds, so the pickup copies that layer
            // while its sprite child stays on the home world's layer.
            if(gameObject.layer != stealer.gameObject.layer){ 
                gameObject.layer = stealer.gameObject.layer;
                gameObject.GetComponentInChildren<SpriteRenderer>().gameObject.layer = LayerMask.NameToLayer(myWorld.name);
            }
            if(Time.time - stealTime >= killMyOwnerAfterSeconds) {
                // KillAndReset leads through the robot's Death to Reset, which sets RESETTING, so
                // this branch stops firing after one kill.
                KillAndReset();
            }
            if(!killSoundPlayed && Time.time - stealTime >= killMyOwnerAfterSeconds - 5) {
                killSoundPlayed = true;
                Gisus.instance.PlaySfx(Gisus.instance.idolOverload, myWorld, 0.5f);
            }
        }
    }

    public void Steal() {
        stealTime = Time.time;
        state = State.STEALED;
        transform.parent = stealer.transform;
        transform.localPosition = Vector3.zero;
        stealer.stealing = this;
        killSoundPlayed = false;
        Gisus.instance.PlaySfx(Gisus.instance.getIdol, myWorld, 1f);
    }

    public void KillAndReset() {
        stealer.Death();
        stealer.stealing = null;
    }

    public void Reset() {
        // While RESETTING, OnTriggerEnter ignores contacts until the 2.66 second tween back to
        // startingPos completes and sets IDLE.
        state = State.RESETTING;
        gameObject.layer = LayerMask.NameToLayer(myWorld.name);
        gameObject.transform.parent = myWorld.transform;
        gameObject.GetComponentInChildren<SpriteRenderer>().gameObject.layer = LayerMask.NameToLayer(myWorld.name);
        transform.localScale = Vector3.one;
        gameObject.transform.DOMove(startingPos, 2.66f).OnComplete(() => {
            state = State.IDLE;
        });
    }

    private void OnTriggerEnter(Collider other) {
        if(state != State.IDLE) return;
        GattoDinosauroRobot gatto = other.GetComponent<GattoDinosauroRobot>();
        if(gatto) {
            // Only the designated stealer picks it up; any other robot touching it while carrying
            // a pickup gets MiaoVittoria.
            if(other.gameObject == stealer.gameObject) {
                Steal();
            } else {
                if(other.GetComponent<GattoDinosauroRobot>().stealing) {
                    other.GetComponent<GattoDinosauroRobot>().MiaoVittoria();
                }
            }
        }

        
    }
}
