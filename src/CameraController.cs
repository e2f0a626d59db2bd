/*
 * Moves the gameplay camera between level pips and plays its effects, driven by three
 * GameplayEvents handlers that Init adds and OnDestroy removes. A next-pip event slides the camera
 * one chunk length forward along z, then has LevelManager spawn the new chunk's cars and clear the
 * old chunk. A last-car-parked event plays a quick field-of-view punch, and a camera-shake event
 * jitters the position. The pip slide lerps from m_startPosition, so that field must be refreshed
 * before each slide starts.
 */
using DradaVia.Utils;
using System.Collections;
using UnityEngine;

/// <summary>
///  Manages all camera effects
/// </summary>
public class CameraController : MonoSingleton<CameraController>
{
    private const float CAMERA_LERP_TIME = 0.5f;
    private const float CAMERA_ZOOM_TIME = 0.05f;

    [SerializeField]
    private Vector3 m_defaultStartPostion;
    private Vector3 m_startPosition;

    /// <summary>
    ///  Constructor
    /// </summary>
    protected override void Init()
    {
        m_startPosition = transform.position;
        GameplayEvents.NextPip += GameplayEvents_NextPip;
        GameplayEvents.LastCarParked += GameplayEvents_LastCarParked;
        GameplayEvents.CameraShake += GameplayEvents_CameraShake;

        // Places the camera at the current pip. For example, pip 2 with GameManager.s_chunkSize of
        // 117 puts it 234 units along z past m_defaultStartPostion.
        PositionCameraStart();
    }

    /// <summary>
    ///  Dispose
    /// </summary>
    protected override void OnDestroy()
    {
        GameplayEvents.NextPip -= GameplayEvents_NextPip;
        GameplayEvents.LastCarParked -= GameplayEvents_LastCarParked;
        GameplayEvents.CameraShake -= GameplayEvents_CameraShake;
    }

    /// <summary>
    ///  Received a camera shake event
    /// </summary>
    private void GameplayEvents_CameraShake(float duration, float amount, bool canLerpAmount)
    {
        StartCoroutine(ShakeCamera(duration, amount, canLerpAmount));
    }

    /// <summary>
    ///  Received last car parked event
    /// </summary>
    private void GameplayEvents_LastCarParked()
    {
        StartCoroutine(ZoomIn());
    }

    /// <summary>
    ///  Received move to next pip event
    /// </summary>
    private void GameplayEvents_NextPip()
    {
        // Captured just before the coroutine starts, so the slide begins from where the camera
        // sits now.
        m_startPosition = transform.position;
        StartCoroutine(TransitionToNextPip());
    }

    /// <summary>
    ///  Positions the camera to the start position on both the x and the z axis
    /// </summary>
    public void PositionCameraStart()
    {
        Vector3 newPos = m_defaultStartPostion;
        newPos.z += GameManager.s_chunkSize * LevelManager.Instance.m_CurrentPip;
        transform.position = newPos;
    }

    /// <summary>
    ///  Shakes the camera
    /// </summary>
    private IEnumerator ShakeCamera(float shakeDuration, float shakeAmount, bool canLerpAmount)
    {
        float elapsedTime = 0f;

        Vector3 originalPos = transform.position;
        float amount = 0f;

        while (elapsedTime < shakeDuration)
        {
            if (canLerpAmount)
            {
                // With canLerpAmount the offset radius ramps from 0 up to shakeAmount over the
                // shake. For example, halfway through a shake of 0.4 it is 0.2; otherwise it stays
                // at full strength.
                amount = Mathf.Lerp(0f, shakeAmount, elapsedTime / shakeDuration);
            }
            else
            {
                amount = shakeAmount;
            }

            transform.localPosition = originalPos + (Random.insideUnitSphere * amount);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        transform.localPosition = originalPos;
    }

    /// <summary>
    ///  Transitions to the next pip
    /// </summary>
    private IEnumerator TransitionToNextPip()
    {
        float elapsedTime = 0;

        Vector3 newPos = m_startPosition;
        newPos.z += GameManager.s_chunkSize;

        // The last frame's fraction can fall short of 1, so the position is snapped to newPos
        // after the loop.
        while (elapsedTime <= CAMERA_LERP_TIME)
        {
            transform.position = Vector3.Lerp(m_startPosition, newPos, elapsedTime / CAMERA_LERP_TIME);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.position = newPos;
        // The new chunk's cars are spawned only after the camera has arrived, and then the
        // previous chunk is cleared.
        LevelManager.Instance.SpawnChunkCars();

        LevelManager.Instance.ClearLastChunk();
    }

    /// <summary>
    ///  Zooms camera in and out
    /// </summary>
    private IEnumerator ZoomIn()
    {
        Camera zoomCam = GetComponent<Camera>();
        float elapsedTime = 0f;

        float startingFOV = zoomCam.fieldOfView;
        float endFov = 60f;

        while (elapsedTime <= CAMERA_ZOOM_TIME)
        {
            zoomCam.fieldOfView = Mathf.Lerp(startingFOV, endFov, elapsedTime / CAMERA_ZOOM_TIME);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0f;

        // The return leg advances elapsedTime at a fifth of the frame time. Zooming back out
        // therefore takes about 0.25 s, against 0.05 s for zooming in to a 60 degree field of
        // view.
        while (elapsedTime <= CAMERA_ZOOM_TIME)
        {
            zoomCam.fieldOfView = Mathf.Lerp(endFov, startingFOV, elapsedTime / CAMERA_ZOOM_TIME);

            elapsedTime += Time.deltaTime * 0.2f;
            yield return null;
        }

        zoomCam.fieldOfView = startingFOV;
    }
}
