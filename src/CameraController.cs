/*
 * Zooms an orthographic camera out while the player controller reports an angular velocity outside
 * ±0.05, easing the size through an animation curve, and adds a sine-based drift to the result.
 * Start caches the camera and its starting size and subscribes PlanetMoved to
 * OnAngularVelocityChanged; Update only refreshes _floatyFOV, so the size itself changes only when
 * that event fires.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField] private PlayerController _planetController;
    [SerializeField] private float _fovChangeAmount = 2f;
    private Camera _camera;

    private float _targetFOV;
    private float _initialFOV;

    [SerializeField] private float _fovFloatySpeed = 0.5f;
    [SerializeField] private float _fovFloatyChangeAmount = 1f;
    private float _floatyFOV;

    [SerializeField] private float _timerDuration = 0.5f;
    private float _timer;

    [SerializeField] private AnimationCurve _fovCurve;

    private void Start()
    {
        _camera = GetComponent<Camera>();
        _initialFOV = _camera.orthographicSize;
        
        _planetController.OnAngularVelocityChanged += PlanetMoved;
    }
    
    private void Update()
    {
        _floatyFOV = Mathf.Sin(Time.time * _fovFloatySpeed) * _fovFloatyChangeAmount;
    }

    /// <summary>
    /// Will cause the camera to zoom out based on the planet's movement speed
    /// </summary>
    private void PlanetMoved(float speed)
    {
        bool zoomState = speed > 0.05f || speed < -0.05;

        // The timer rises by the frame time while moving and falls while still, clamped to
        // 0.._timerDuration, so zooming in and out take equally long; e.g. duration 0.5 and timer
        // 0.25 gives t = 0.5.
        _timer = Mathf.Clamp(_timer + (Time.deltaTime * (zoomState ? 1 : -1)), 0, _timerDuration);

        float t = _timer / _timerDuration;
        float curveValue = _fovCurve.Evaluate(t);
        
        _targetFOV = _initialFOV + _fovChangeAmount;
        // A curve value of 0 keeps the starting size and 1 reaches starting size plus
        // _fovChangeAmount (2 by default), with the drift added on top.
        _camera.orthographicSize = Mathf.Lerp(_initialFOV, _targetFOV, curveValue) + _floatyFOV;
    }
}
