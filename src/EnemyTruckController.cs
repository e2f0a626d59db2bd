/*
 * Drives a truck around a road spline and knocks it away on impact. Init sets the start parameter
 * and speed, subscribes to the last-car-parked event and arms collisions after a short delay.
 * While canUpdate holds, Update advances m_time each frame and places and turns the truck along
 * the spline. Hitting a car (through Collided), hitting another truck, or the last car being
 * parked clears canUpdate and leaves the truck to the physics forces.
 */
using PrilaLia;
using System.Collections;
using UnityEngine;

/// <summary>
///  Controller for enemy trucks outside of rounabout
/// </summary>
public class EnemyTruckController : MonoBehaviour, ITruckInterface
{
    private const float MIN_T = 0f;
    private const float MAX_T = 1f;
    /// <summary>
    /// Turns the road speed given to Init into spline parameter per second. For example, a road
    /// speed of 2 gives 0.2, which is one full lap every 5 seconds.
    /// </summary>
    private const float ROAD_SPEED_MULTI = 0.1f;
    private const float COLLISION_FORCE = 5f;
    private const float COLLISION_TORQUE = 500f;

    private Road m_roadParent;
    private Spline m_spline;
    private float m_time;
    private float m_roadSpeed;

    private Rigidbody m_body;

    private bool canUpdate;
    private bool canCollide;

    private Vector3 m_lastPosition;
    private AudioSource m_audioSource;
    [SerializeField]
    private AudioClip m_crashAudio;

    /// <summary>
    ///  Inits the truck
    /// </summary>
    public void Init(Road roadParent, Spline spline, float startingT, float roadSpeed)
    {
        // Subscribed here rather than in Awake, so only trucks that have been through Init react;
        // OnDestroy removes it.
        GameplayEvents.LastCarParked += GameplayEvents_LastCarParked;

        m_body = GetComponent<Rigidbody>();
        m_roadSpeed = roadSpeed * ROAD_SPEED_MULTI;
        m_roadParent = roadParent;
        m_spline = spline;
        m_time = startingT;
        canUpdate = true;

        m_audioSource = GetComponent<AudioSource>();
        StartCoroutine(EnableCollision());
    }

    /// <summary>
    ///  Dispose
    /// </summary>
    private void OnDestroy()
    {
        GameplayEvents.LastCarParked -= GameplayEvents_LastCarParked;
    }

    /// <summary>
    ///  Received last car parked event
    /// </summary>
    private void GameplayEvents_LastCarParked()
    {
        canUpdate = false;
        // Pushes the truck straight out from the road object's centre.
        Vector3 hitDir = (transform.position - m_roadParent.transform.position).normalized;
        m_body.AddForce(hitDir * 10f, ForceMode.VelocityChange);
    }

    /// <summary>
    ///  Updates position along spline
    /// </summary>
    private void Update()
    {
        if (canUpdate)
        {
            float t = Mathf.Lerp(MIN_T, MAX_T, m_time);

            if (m_roadSpeed < 0f)
            {
                // A negative speed runs the truck backwards. m_time still grows, because
                // subtracting a negative step adds to it, and t is mirrored, so an m_time of 0.25
                // gives a t of 0.75.
                t = Mathf.Lerp(MAX_T, MIN_T, m_time);
                m_time -= m_roadSpeed * Time.deltaTime;
            }
            else
            {
                m_time += m_roadSpeed * Time.deltaTime;
            }

            // Wraps m_time back to the start once it passes 1 so the truck keeps looping. This
            // frame's t was taken before the step, so it stays between 0 and 1.
            if (m_time > MAX_T)
            {
                m_time = MIN_T;
            }

            transform.position = m_spline.GetPoint(t);
            SplineRotation();
            m_lastPosition = transform.position;
        }
    }

    /// <summary>
    ///  Rotates truck on the spline
    /// </summary>
    private void SplineRotation()
    {
        // Faces the truck along its movement since the last frame, which is why m_lastPosition is
        // updated only after rotating.
        Vector3 translationDirection = transform.position - m_lastPosition;
        transform.rotation = Quaternion.LookRotation(translationDirection);
    }

    public void CleanUp()
    {
    }

    public void Explode()
    {
    }

    /// <summary>
    ///  Collided with car
    /// </summary>
    /// <param name="hitDir">Direction to push truck</param>
    public void Collided(Vector3 hitDir)
    {
        m_audioSource.PlayOneShot(m_crashAudio);
        canUpdate = false;
        GameplayEvents.SendCameraShake(0.1f, 0.3f, false);
        m_body.AddForce((Vector3.up + hitDir) * COLLISION_FORCE, ForceMode.VelocityChange);
        m_body.AddTorque((hitDir + Vector3.up) * COLLISION_TORQUE);
    }

    /// <summary>
    ///  Enables collision after a short delay
    /// </summary>
    private IEnumerator EnableCollision()
    {
        // Truck-to-truck contacts are ignored for the first 0.1 s after Init.
        yield return new WaitForSeconds(0.1f);
        canCollide = true;
    }

    /// <summary>
    ///  Collided with other truck
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (canCollide && collision.gameObject.CompareTag("EnemyTruck"))
        {
            // Pushes this truck along its own heading.
            Collided(transform.forward);
        }
    }
}
