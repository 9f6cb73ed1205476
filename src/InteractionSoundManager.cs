/*
 * Plays a random clip from one of three pools when a flower is planted, plucked or fully grown.
 * Each pool pairs a list of remaining clips with a list of used ones: a played clip moves to the
 * used list, and once the remaining list is empty the used clips refill it. No clip repeats within
 * a round, although the last clip of one round can be the first of the next. OnDestroy removes the
 * subscriptions to Flower's static events.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class InteractionSoundManager : MonoBehaviour
{
    private AudioSource _audioSource;

    [SerializeField] private List<AudioClip> _interactionSounds = new List<AudioClip>();
    private List<AudioClip> _usedInteractionSounds = new List<AudioClip>();

    [SerializeField] private List<AudioClip> _fullyGrownPlantSound = new List<AudioClip>();
    private List<AudioClip> _usedFullyGrownPlantSound = new List<AudioClip>();

    [SerializeField] private List<AudioClip> _harvestSounds = new List<AudioClip>();
    private List<AudioClip> _usedHarvestSounds = new List<AudioClip>();

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();

        // Planting plays the interaction clips and plucking, the harvest, plays the harvest clips.
        Flower.OnFlowerPlanted += PlayInteractionSound;
        Flower.OnFlowerPlucked += PlayHarvestSound;
        Flower.OnFlowerFullyGrown += PlayFullyGrownSound;
    }

    private void OnDestroy()
    {
        Flower.OnFlowerPlanted -= PlayInteractionSound;
        Flower.OnFlowerPlucked -= PlayHarvestSound;
        Flower.OnFlowerFullyGrown -= PlayFullyGrownSound;
    }

    /// <summary>
    /// E.g. with clips A, B, C, playing B leaves [A, C] remaining and [B] used; after all three
    /// play, the next call moves them back.
    /// </summary>
    private void PlaySound(ref List<AudioClip> clips, ref List<AudioClip> usedClips)
    {
        if (clips.Count == 0)
        {
            clips.AddRange(usedClips);
            usedClips.Clear();
        }
        
        int index = Random.Range(0, clips.Count);
        // PlayOneShot lets a new clip overlap one still playing.
        _audioSource.PlayOneShot(clips[index]);
        
        usedClips.Add(clips[index]);
        clips.RemoveAt(index);
    }

    public void PlayHarvestSound()
    {
        PlaySound(ref _harvestSounds, ref _usedHarvestSounds);
    }

    public void PlayInteractionSound()
    {
        PlaySound(ref _interactionSounds, ref _usedInteractionSounds);
    }

    public void PlayFullyGrownSound()
    {
        PlaySound(ref _fullyGrownPlantSound, ref _usedFullyGrownPlantSound);
    }
}
