/*
 * Steers a 2D copter from virtual stick input on each physics step: it pushes the rigidbody along
 * the stick, tilts the body toward the horizontal input, flips the sprite to face its motion,
 * places a target marker ahead of it and caps its speed. The trigger callbacks count overlapping
 * wind zones, which raise that speed cap, report reaching the level end, and play water entry and
 * exit sounds. Start caches the rigidbody, the initial scale and the audio players that the other
 * methods use.
 */
using UnityEngine;
using CnControls;

public class CopterController : MonoBehaviour
{
    public float powerFly;
    public float maxSpeed;
    public float horizontalVelocity;
    public float targetInfluenceV;
    public float targetInfluenceH;
    public float dezoomTime;
    public float maxVelocityAreaEffector;
    private Vector2 targetCopter;
    public GameObject feedbackTarget;
    /// <summary>
    /// Only its absolute value is used when flipping, so a negative starting scale still works.
    /// </summary>
    private float initialX; // Valeur de scale.x initiale
    private float persoInitialX;
    private float maxSpeedTemp; // Valeur de maxSpeed initial.

    public SpriteRenderer sr;
    private LineRenderer lr;
    private Rigidbody2D rbCopter;
    private Color colorInit;
    private bool isFlying;
    public float windZoneSpeed = 100f;
    private Quaternion rotationCopter;
    private Quaternion rotationCopterLeft;
    private Vector2 stickDirection;
    public float maxRotation = 15f;
    public float rotationSpeed = 30;
    public float minOffsetTarget = 3f;
    public float maxOffsetTarget = 5f;

    /// <summary>
    /// A counter rather than a flag, so leaving one of two overlapping wind zones keeps the higher
    /// cap.
    /// </summary>
    private int inWindZone;
    private AudioSourcePlayer waterInPlayer;
    private AudioSourcePlayer waterOutPlayer;

    // Use this for initialization
    void Start ()
    {
        isFlying = false;
        rbCopter = GetComponent<Rigidbody2D>();
        lr = GetComponent<LineRenderer>();
        rotationCopter = Quaternion.Euler(0, 0, -7);
        rotationCopterLeft = Quaternion.Euler(0, 0, 7);
        colorInit = sr.color;
        initialX = transform.localScale.x;
        maxSpeedTemp = maxSpeed;

        waterInPlayer = GameObject.Find("WaterInAudioSource").GetComponent<AudioSourcePlayer>();
        waterOutPlayer = GameObject.Find("WaterOutAudioSource").GetComponent<AudioSourcePlayer>();
    }

    void FixedUpdate()
    {
        stickDirection = new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
        rbCopter.AddForce(stickDirection * powerFly);

        // With stick x = 0.5 and maxRotation 15, z is 7.5 and the target angle is -7.5 degrees;
        // with x = -0.5 it is +7.5 degrees.
        float z = Mathf.Abs(stickDirection.x) * maxRotation;
        if (stickDirection.x < 0)
        {
            z *= -1f;
        }

        Quaternion targetRotation = Quaternion.Euler(0, 0, -z);
        // rotationSpeed is degrees per fixed step and is not scaled by time.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationSpeed);
        // With no input, the copter looks along its facing side, taken from the sign of scale.x.
        var lookDirection = stickDirection.magnitude > 0
            ? stickDirection.normalized
            : ((Vector2)(transform.right * (transform.localScale.x > 0 ? 1 : -1))).normalized;
        // Full right stick with offsets 3 and 5 puts the marker 8 units ahead; with no input it
        // sits 3 units ahead.
        targetCopter = lookDirection * minOffsetTarget + stickDirection * maxOffsetTarget;
        // The copter flips only when the stick has a horizontal component, so x = 0 keeps the
        // current facing.
        bool areDirectionDifferent = transform.localScale.x < 0 != stickDirection.x < 0;
        bool isMoving = stickDirection.x != 0;
        if (isMoving && areDirectionDifferent)
        {
            transform.SetScaleX(stickDirection.x < 0 ? -Mathf.Abs(initialX) : Mathf.Abs(initialX));
        }
        feedbackTarget.transform.position = new Vector2(transform.position.x + targetCopter.x, transform.position.y + targetCopter.y);

        rbCopter.velocity = Vector2.ClampMagnitude(rbCopter.velocity, inWindZone > 0 ? windZoneSpeed : maxSpeed);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "EndLevel")
        {
            GetComponent<CopterLifeController>().win(false);
        }
        else if (coll.gameObject.tag == "WindZone")
        {
            inWindZone++;
        }
        else if (coll.gameObject.tag == "Water")
        {
            waterInPlayer.Play(transform.position);
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "WindZone")
        {
            inWindZone--;

            // Once no wind zone remains, the boss ambient audio resumes if a boss exists and its
            // audio is not already playing.
            if (inWindZone <= 0)
            {
                var boss = FindObjectOfType<BossAnimationController>();

                if (boss != null && !boss.ambientAudioPlayer.source.isPlaying)
                {
                    boss.ambientAudioPlayer.Play();
                }
            }
        }
        else if (coll.gameObject.tag == "Water")
        {
            waterOutPlayer.Play(transform.position);
        }
    }
}
