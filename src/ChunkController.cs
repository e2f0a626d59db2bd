using System.Collections;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
///  Controller for the level pips
/// </summary>
public class ChunkController : MonoBehaviour, IChunkInterface
{
    private const float CAR_SEND_DELAY = 0.15f;
    private const float SPACE_BETWEEN_CARS = 3f;
    private const float RESPAWN_DELAY = 0.4f;
    private const float CAR_DRIVE_SPEED = 55f;
    private const float CAMERA_SHAKE_AMOUNT = 0.1f;
    private const float CAMERA_SHAKE_DURATION = 0.25f;

    [Space]
    [ReadOnly]
    [SerializeField]
    private GameObject m_chunkStore;
    [SerializeField]
    private Transform m_carSpawnPoint;
    [SerializeField]
    private Transform m_carWaitPoint;

    public EnvironmentType m_environmentType;

    [Space]
    [Header("Sound")]
    [SerializeField]
    private AudioSource m_audioSource;
    [SerializeField]
    private AudioClip m_pipCompleteClip;

    private GameObject m_chunkBackup;
    private Queue<CarController> m_chunkCarController;
    private List<GameObject> m_chunkCars;
    private bool m_sentCar;
    private bool m_firstCar = true;

    private float m_delayTimer;
    private GameObject[] m_parkingSpaces;

    private Roundabout m_chunkRoundabout;

    private bool m_chunkReady;
    private bool m_canUpdate;
    private int m_parkingSpacesFilled;

    /// <summary>
    ///  Constructor
    /// </summary>
    private void Awake()
    {
        GameplayEvents.CarHitTruck += GameplayEvents_CarHitTruck;
    }

    /// <summary>
    ///  Dispose
    /// </summary>
    private void OnDestroy()
    {
        GameplayEvents.CarHitTruck -= GameplayEvents_CarHitTruck;
    }

    /// <summary>
    ///  Sets up the chunk for use
    /// </summary>
    public void ReadyChunk()
    {
        // The store object is kept and reactivated, so the same chunk can be made ready again on
        // reset.
        m_chunkBackup = m_chunkStore;
        m_chunkStore.SetActive(true);
        // Must run before reading parking spaces, which come from the first active roundabout
        // found.
        GetActiveRoundAbout();

        m_parkingSpaces = m_chunkRoundabout.m_ParkingSpaces;
        m_parkingSpacesFilled = 0;
    }

    /// <summary>
    ///  Spawns all cars within the chunk
    /// </summary>
    public void SpawnCars()
    {
        PopulateCarQueue();
        MoveCarsToWait();
        m_chunkReady = true;
    }

    /// <summary>
    ///  Gets the currently active roundabout
    /// </summary>
    private void GetActiveRoundAbout()
    {
        Roundabout[] roundabouts = GetComponentsInChildren<Roundabout>();

        for (int i = 0; i < roundabouts.Length; i++)
        {
            if (roundabouts[i].gameObject.activeSelf)
            {
                m_chunkRoundabout = roundabouts[i];
                return;
            }
        }
    }

    /// <summary>
    ///  Received car hit truck event 
    /// </summary>
    private void GameplayEvents_CarHitTruck()
    {
        m_canUpdate = false;
    }

    /// <summary>
    ///  Populate the queue with cars
    /// </summary>
    private void PopulateCarQueue()
    {
        // One car is spawned per parking space, so filling every space empties the queue exactly.
        int carCount = m_parkingSpaces.Length;
        m_chunkCarController = new Queue<CarController>();
        m_chunkCars = new List<GameObject>();

        Vector3 pos = m_carSpawnPoint.position;

        for (int i = 0; i < carCount; i++)
        {
            CarController randomCar = VehicleManager.Instance.GetRandomCar();
            SpawnAndPositionCar(randomCar.gameObject, pos, i);
            // Spawned cars line up backwards along z, three units apart.
            pos.z -= SPACE_BETWEEN_CARS;
        }
    }

    /// <summary>
    ///  Grabs a car in the vehicle manager and positions it correctly
    /// </summary>
    private void SpawnAndPositionCar(GameObject car, Vector3 pos, int carNum)
    {
        GameObject newCar = GameObject.Instantiate(car, pos, Quaternion.identity);
        m_chunkCarController.Enqueue(newCar.GetComponent<CarController>());

        // Parented under the chunk store so they are shown and hidden with the chunk.
        newCar.transform.parent = m_chunkStore.transform;
        newCar.GetComponent<ICarInterface>().Init(CAR_DRIVE_SPEED, this, carNum);
        m_chunkCars.Add(newCar);
    }

    /// <summary>
    ///  Redraws the cars waiting on the queue
    /// </summary>
    private void MoveCarsToWait()
    {
        Vector3 pos = m_carWaitPoint.position;
        float spacing = 0f;

        for (int i = 0; i < m_chunkCars.Count; i++)
        {
            if (m_chunkCars[i].GetComponent<CarController>().m_State == CarController.CarState.IDLE)
            {
                // Spacing is zero for the first idle car, so it takes the wait point itself and
                // each later idle car sits three units behind.
                pos.z -= spacing;
                m_chunkCars[i].GetComponent<CarController>().MoveCarUp(pos, m_firstCar);   
                spacing = SPACE_BETWEEN_CARS;
                // Only the first idle car in the chunk's lifetime reports readiness; the flag
                // stays false until a reset.
                m_firstCar = false;
            }
        }
    }

    /// <summary>
    ///  Drive cars from the queue
    /// </summary>
    private void Update()
    {
        // True only when no UI element is selected, so taps on UI buttons do not send cars.
        bool noObjectSelected = (EventSystem.current.currentSelectedGameObject == null);
        if ((m_chunkReady && m_canUpdate) && noObjectSelected)
        {
            // After sending a car, input is ignored for a short cooldown so a held press sends at
            // most one car per 0.15s.
            if (m_sentCar)
            {
                m_delayTimer += Time.deltaTime;

                if (m_delayTimer >= CAR_SEND_DELAY)
                {
                    m_sentCar = false;
                    m_delayTimer = 0f;
                }
            }
            else if (Input.GetMouseButton(0) && !m_sentCar && m_chunkCarController.Count > 0)
            {
                // The front car drives off and the remaining idle cars slide up to close the gap.
                m_chunkCarController.Dequeue().Drive();
                MoveCarsToWait();
                m_sentCar = true;
            }
        }
    }

    /// <summary>
    ///  Resets chunk for replay
    /// </summary>
    public void ResetChunk()
    {
        m_firstCar = true;

        m_chunkCarController.Clear();
        m_chunkCars.Clear();
        ReadyChunk();
        SpawnCars();
    }

    /// <summary>
    ///  Send car parked count and finish pip if conditions are met
    /// </summary>
    public void CarParked()
    {
        m_parkingSpacesFilled++;

        // The pip completes only when the count hits the space total exactly; sending stops at
        // once.
        if (m_parkingSpacesFilled == m_parkingSpaces.Length)
        {
            m_canUpdate = false;
            StartCoroutine(PipComplete());
        }
    }

    /// <summary>
    ///  Initiates sending completed level event
    /// </summary>
    private IEnumerator PipComplete()
    {
        // Waits the shake duration before the completion sound and camera zoom.
        yield return new WaitForSeconds(CAMERA_SHAKE_DURATION);
        m_audioSource.PlayOneShot(m_pipCompleteClip);
        GameplayEvents.SendLastCarParked();
        yield return new WaitForSeconds(1.5f);
        LevelManager.Instance.PipCompleted();
    }

    /// <summary>
    ///  Gets the next parking space on the roundabout
    /// </summary>
    public Vector3 GetNextParkingSpace()
    {
        // The next free space is indexed by the filled count, so spaces fill in array order; after
        // all are filled this index is out of range.
        return m_parkingSpaces[m_parkingSpacesFilled].transform.position;
    }

    /// <summary>
    ///  Allows cars to be sent from the queue
    /// </summary>
    public void CarReady()
    {
        m_canUpdate = true;
    }

    /// <summary>
    ///  Destroys all the paused cars in the chunk
    /// </summary>
    public void CleanChunk()
    {
        // Destroys every car spawned for this chunk, whether parked, waiting or crashed.
        for (int i = 0; i < m_chunkCars.Count; i++)
        {
            GameObject.Destroy(m_chunkCars[i]);
        }

        m_chunkCars.Clear();
    }

    public int GetParkingSpaceNum()
    {
        return m_parkingSpaces.Length;
    }
}
