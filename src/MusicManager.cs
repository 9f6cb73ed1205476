/*
 * Plays the assigned clip on start and replays it once the source has been silent for longer than
 * _playFrequency seconds.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    private AudioSource _audioSource;

    [SerializeField]
    private float _playFrequency = 1.0f;
    [SerializeField]
    private AudioClip _music;
    private float _timer = 0;


    void Awake() {
        _audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        _audioSource.clip = _music;
        PlayMusic();
    }

    private void Update()
    {

        // The timer only counts while nothing is playing, so the wait runs from the clip's end;
        // with the default 1.0, the next play starts just over a second later.
        if (!_audioSource.isPlaying)
        {
            _timer += Time.deltaTime;
        }


        if (_timer > _playFrequency)
        {
            PlayMusic();
        }

    }


    void PlayMusic() {
        _timer = 0;
        _audioSource.Play();
    }

}
