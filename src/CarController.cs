using System.Collections;
using UnityEngine;

/// <summary>
///  Handles all logic for the car
/// </summary>
public class CarController : MonoBehaviour, ICarInterface
{
    public enum CarState { IDLE, DRIVE, PARK, CRASH }

    private const float GAMEOVER_DELAY = 2f;
    private const float COLLISION_FORCE = 10f;
    private const float COLLISION_TORQUE = 500f;
    private const float MOVE_TO_WAIT_SPEED = 2f;
    private const string PARAM_CAR_SPINS = "Car spins";
    private const string PARAM_CAR_SPIN_R = "CarspinR";
    private const string PARAM_CAR_SPIN_L = "CarspinL";

    private float m_speed;
    private Rigidbody m_body;
    private Collider m_collider;

    private CarState m_state;
    private bool m_hasFailed;
    public CarState m_State { get { return m_state; } }

    private ChunkController m_chunkController;
    private Animator m_animator;
    private Vector3 m_lastPosition;
    private Coroutine m_parkCoroutine;
    private Coroutine m_moveUpCoroutine;
    private AudioSource m_audioSource;

    /// <summary>
    ///  Constructor
    /// </summary>
    private void Awake()
    {
        GameplayEvents.PipReset += GameplayEvents_PipReset;
        m_animator = GetComponent<Animator>();
        m_body = GetComponent<Rigidbody>();
        m_collider = GetComponent<Collider>();
    }

    /// <summary>
    ///  Dispose
    /// </summary>
    private void OnDestroy()
    {
        GameplayEvents.PipReset -= GameplayEvents_PipReset;
    }

    /// <summary>
    ///  Initialize
    /// </summary>
    /// <param name="carSpeed">Speed of the car</param>
    /// <param name="chunkController">Chunk parent controller</param>
    /// <param name="carNum">Position in queue</param>
    public void Init(float carSpeed, ChunkController chunkController, int carNum)
    {
        m_audioSource = GetComponent<AudioSource>();

        m_hasFailed = false;
        m_state = CarState.IDLE;
        m_speed = carSpeed;
        m_chunkController = chunkController;
        // Pitch rises with queue position: car 3 of 6 spaces gives 1 + (3/6)/2 = 1.25, so later
        // cars sound higher, up to just under 1.5.
        m_audioSource.pitch = 1+((float)carNum / chunkController.GetParkingSpaceNum()) / 2f;
    }

    /// <summary>
    ///  Drive the car from the queue
    /// </summary>
    public void Drive()
    {
        // Stops any queue slide still running so it cannot keep moving the car after it starts
        // driving.
        StopAllCoroutines();

        m_body.isKinematic = false;
        m_collider.enabled = true;
        m_state = CarState.DRIVE;
    }

    /// <summary>
    ///  Park the car
    /// </summary>
    /// <param name="parkingSpace">Location of parking space</param>
    /// <param name="curvePoint">Corner of rotary to align for parking</param>
    public void Park(Vector3 parkingSpace, Vector3 curvePoint)
    {
        // Only a driving car that has not crashed may park, so a repeated trigger cannot count the
        // same car twice.
        if (m_state == CarState.DRIVE && !m_hasFailed)
        {
            // Counted before the slide starts, so the chunk may finish the pip while this car is
            // still moving into its space.
            m_chunkController.CarParked();
            m_state = CarState.PARK;
            // Keeps the car at its own height so the curve only bends across the ground plane.
            parkingSpace.y = transform.position.y;
            Vector3 startPos = transform.position;
            // The curve's control point is pushed forward along z by the same constant used as the
            // crash force, shaping the arc.
            curvePoint.z += COLLISION_FORCE;
            m_parkCoroutine = StartCoroutine(SlideIntoSpace(startPos, curvePoint, parkingSpace));
        }
    }

    /// <summary>
    ///  Slides into the parking space using a ring bezier curve
    /// </summary>
    /// <param name="p0">Starting point</param>
    /// <param name="p1">Curve tool point</param>
    /// <param name="p2">Parking space</param>
    private IEnumerator SlideIntoSpace(Vector3 p0, Vector3 p1, Vector3 p2)
    {
        float elapsedTime = 0f;

        // Duration comes from the summed control-polygon length over speed, e.g. 20 + 35 units at
        // speed 55 gives 1 second.
        float s0 = Vector3.Distance(p0, p1);
        float s1 = Vector3.Distance(p1, p2);
        float totalDistance = s0 + s1;

        float lerpTime = totalDistance / m_speed;
        string animName = string.Empty;

        if (p2.x > p0.x)
        {
            animName = PARAM_CAR_SPIN_R;
        }
        else
        {
            animName = PARAM_CAR_SPIN_L;
        }

        while (elapsedTime <= lerpTime)
        {
            float t = elapsedTime / lerpTime;
            Vector3 p0p1 = Vector3.Lerp(p0, p1, t);
            Vector3 p1p2 = Vector3.Lerp(p1, p2, t);

            // Lerping between the two lerps gives a quadratic Bezier point at fraction t.
            transform.position = Vector3.Lerp(p0p1, p1p2, t);
            // The spin animation is scrubbed to the same fraction so the turn finishes as the car
            // reaches the space.
            m_animator.Play(animName, 0, t);
            elapsedTime += Time.deltaTime;

            yield return null;
        }

        // Snaps to the space since the loop can exit before t reaches 1.
        transform.position = p2;
        m_audioSource.Play();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("EnemyTruck"))
        {
            Vector3 hitDir = (collision.transform.position - transform.position).normalized;
            collision.gameObject.GetComponent<ITruckInterface>().Collided(hitDir);
            m_body.AddForce((-transform.forward + transform.up) * COLLISION_FORCE, ForceMode.VelocityChange);
            m_body.AddTorque((-transform.forward + transform.up) * COLLISION_TORQUE);

            // Crash state stops Update from driving the car forward, and both slides are cancelled
            // so they do not fight the physics push.
            m_state = CarState.CRASH;
            if (m_moveUpCoroutine != null)
            {
                StopCoroutine(m_moveUpCoroutine);
            }

            if (m_parkCoroutine != null)
            {
                StopCoroutine(m_parkCoroutine);
            }

            // Only the first truck hit on this car triggers game over; CallGameOver sets the flag
            // to block repeats.
            if (!m_hasFailed)
            {
                StartCoroutine(CallGameOver());
            }

            GameplayEvents.SendCameraShake(0.1f, 0.3f, false);
            GameplayEvents.SendCarHitTruck();
        }

        if (collision.gameObject.CompareTag("Player"))
        {
            m_state = CarState.CRASH;
        }
    }

    /// <summary>
    ///  Moves the car along the x axis while driving
    /// </summary>
    private void Update()
    {
        if (!m_hasFailed)
        {
            switch (m_state)
            {
                case CarState.DRIVE:
                    transform.position += transform.forward * Time.deltaTime * m_speed;
                    break;
                case CarState.PARK:

                    m_lastPosition = transform.position;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    ///  Moves the car up in the queue
    /// </summary>
    /// <param name="newLoc">Vector to move car to</param>
    /// <param name="firstCar">First car on queue</param>
    public void MoveCarUp(Vector3 newLoc, bool firstCar)
    {
        if (m_moveUpCoroutine != null)
        {
            StopCoroutine(m_moveUpCoroutine);
        }

        m_moveUpCoroutine = StartCoroutine(MoveToNewLocation(newLoc, firstCar));
    }

    /// <summary>
    ///  Slides the car to a new vector location on the queue
    /// </summary>
    /// <param name="newLoc">Vector to move car to</param>
    private IEnumerator MoveToNewLocation(Vector3 newLoc, bool firstCar)
    {
        float t = 1f;
        float elapsedTime = 0f;

        Vector3 startPos = transform.position;

        while (elapsedTime < t)
        {
            transform.position = Vector3.Lerp(startPos, newLoc, elapsedTime / t);
            // Doubling the time step makes the one-unit slide finish in about half a second.
            elapsedTime += Time.deltaTime * MOVE_TO_WAIT_SPEED;
            yield return null;
        }

        if (firstCar)
        {
            // Only the front car reports ready, which lets the chunk accept taps once the queue
            // has settled.
            m_chunkController.CarReady();
        }
    }

    /// <summary>
    ///  Calls game over event
    /// </summary>
    private IEnumerator CallGameOver()
    {
        m_hasFailed = true;
        // Waits GAMEOVER_DELAY so the crash is seen before the Game Over screen covers it.
        yield return new WaitForSeconds(GAMEOVER_DELAY);
        GameplayEvents.SendGameOverEvent();
    }

    /// <summary>
    ///  Received level reset event
    /// </summary>
    private void GameplayEvents_PipReset()
    {
        // Every car listens for the reset and removes itself, so a replay starts with no leftover
        // cars.
        GameObject.Destroy(gameObject);
    }
}
