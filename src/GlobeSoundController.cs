/*
 * Maps the player controller's angular velocity to an AudioSource's volume and pitch. SetSpeed,
 * subscribed in Start, computes the targets, and Update copies them onto the source every frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GlobeSoundController : MonoBehaviour
{
    [SerializeField] private float _minPitch = 0.9f;

    private AudioSource _audioSource;

    private float _currentPitch;
    private float _currentVolume;

    [Range(0, 1)]
    [SerializeField] private float _moveSpeed;
    [SerializeField] private PlayerController _playerController;

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();

        _playerController.OnAngularVelocityChanged += SetSpeed;
    }

    private void Update()
    {
        PlayEarthMoveSound();
    }

    public void SetSpeed(float speed)
    {
        // Direction is ignored and 0.1 is full speed, e.g. speed -0.05 gives t = 0.5, volume 0.5
        // and pitch 0.95 with the default minimum of 0.9.
        SetMoveSpeed(Mathf.Abs(speed), 0.1f);
    }

    public void SetMoveSpeed(float currentSpeed, float maxSpeed)
    {
        currentSpeed = Mathf.Clamp(currentSpeed, 0, maxSpeed);
        var t = currentSpeed / maxSpeed;
        _currentVolume = Mathf.Lerp(0, 1, t);
        _currentPitch = Mathf.Lerp(_minPitch, 1, t);
    }

    private void PlayEarthMoveSound()
    {
        _audioSource.volume = _currentVolume;
        _audioSource.pitch = _currentPitch;
    }
}
