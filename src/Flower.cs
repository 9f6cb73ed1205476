/*
 * Drives one flower's visuals and game events around its FlowerGrowth component.
 * MoveFlowerToParent glides the flower onto a target, parents it there and calls Plant, after
 * which Update calls growth.Grow each frame and toggles the growth particles. FlowerGrowth's step
 * and death callbacks feed the animator; death plays the death trigger and then Harvest, which
 * reports the growth history through OnFlowerEndOfLife and destroys the object 1.5 seconds later.
 * The static actions are shared by every flower, and only OnFlowerEndOfLife passes the flower that
 * raised it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flower : MonoBehaviour
{
    /// <summary>
    /// Equals the number of entries in the growth plan.
    /// </summary>
    public int GrowthSteps => growth.TotalGrowthStages;

    [SerializeField] private Vector2 offsetAtMaxVelocity = new Vector2(0, 2);
    [SerializeField] private float maxVelocity = 0.5f;
    [SerializeField] private float swaySpeed = 25f;

    [SerializeField] private ParticleSystem harvestParticles;
    [SerializeField] private ParticleSystem growParticle;
    [SerializeField] private GameObject seedVisuals;
    [SerializeField] private GameObject flowerVisuals;

    [SerializeField] private Animator flowerAnim;
    public FlowerGrowth growth;

    public static Action OnFlowerPlanted;
    public static Action OnFlowerPlucked;
    public static Action OnFlowerFullyGrown;
    public static Action<Flower, List<GrowthEnvironment>> OnFlowerEndOfLife;


    public int ID;

    public Color SeedColor;
    private bool planted = false;

    private int deathHash;
    private int stepHash;
    private int harvestedHash;

    [SerializeField] private Transform angularVelocityHandle;

    private void Start()
    {
        // Both subscriptions need growth, so Start must run before the flower can grow or die.
        growth = GetComponent<FlowerGrowth>();
        growth.OnPlantDied += KillPlant;
        growth.OnPlantStepChanged += PlantStepChanged;

        deathHash = Animator.StringToHash("Death");
        harvestedHash = Animator.StringToHash("Harvested");
    }

    private void PlantStepChanged(int step)
    {
        Debug.Log("step " + step.ToString());
        // The animator receives the new stage index, which is 1 after the first completed stage.
        flowerAnim.SetInteger("CurrentStep", step);

        if (growth.IsFullyGrown)
            OnFlowerFullyGrown?.Invoke();
    }

    void Update()
    {
        // Unplanted flowers neither grow nor check their environment.
        if (!planted)
            return;

        growth.Grow();

        // Particles play only while the flower is alive, not fully grown, and in the environment
        // its current plan stage asks for.
        if (!growth.IsCurrentlyGrowing && growParticle.isPlaying)
            growParticle.Stop();

        else if (growth.IsCurrentlyGrowing && !growParticle.isPlaying)
            growParticle.Play();
    }

    public void UpdateState()
    {
        growth.CheckState();
    }

    public void Plant()
    {
        planted = true;
        // The seed shrinks to 70% of unit scale once planted.
        seedVisuals.transform.localScale = Vector3.one * 0.7f;
        flowerVisuals.SetActive(true);
        
        growth.StartGrowth();

        OnFlowerPlanted?.Invoke();
    }

    public void Harvest()
    {
        // The harvested animation plays only for a fully grown flower; particles, the history
        // report and destruction happen either way.
        if (growth.IsFullyGrown)
        {
            flowerAnim.SetTrigger(harvestedHash);
        }

        harvestParticles.Play();

        // Reports the history once here; KillPlant calls this method, so a dead plant reports too.
        OnFlowerEndOfLife.Invoke(this, growth.GetGrowthHistory());

        // The object stays for 1.5 seconds before it is destroyed.
        Destroy(gameObject, 1.5f);
    }

    /// <summary>
    /// Raises OnFlowerPlucked only for a fully grown flower; pass false to query without raising
    /// it.
    /// </summary>
    public bool IsFullyGrown(bool triggerEvent = true)
    {
        if (growth.IsFullyGrown)
        {
            if (triggerEvent)
            {
                OnFlowerPlucked?.Invoke();
            }
            return true;
        }
        return false;
    }

    public void MoveFlowerToParent(Transform parent)
    {
        StartCoroutine(MoveRoutine(0.4f, parent));
    }

    private IEnumerator MoveRoutine(float duration, Transform target)
    {
        Vector3 startPosition = transform.position;
        Quaternion startRotation = transform.rotation;

        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            float t = timer / duration;
            // Smoothstep easing: t = 0.25 becomes 0.15625 and t = 0.5 stays 0.5.
            t = t*t*(3f - 2f*t);

            // The target's position is read each frame, so a moving target is followed.
            transform.position = Vector3.Lerp(startPosition, target.position, t);
            transform.rotation = Quaternion.Lerp(startRotation, target.rotation, t);

            yield return null;
        }
        
        // The loop ends before t reaches 1, so the flower is snapped exactly onto the target after
        // parenting.
        transform.parent = target;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        
        Plant();
    }

    private void KillPlant()
    {
        flowerAnim.SetTrigger(deathHash);
        Harvest();
    }

    public void UpdateAngularVelocity(float angVel)
    {
        // The vertical offset flips with the velocity's sign; Mathf.Sign returns 1 for zero.
        var offset = new Vector3(offsetAtMaxVelocity.x, -offsetAtMaxVelocity.y * Mathf.Sign(angVel), 0);
        // The sway target scales with speed, e.g. angVel 0.25 with maxVelocity 0.5 gives half the
        // offset, and the handle eases toward it by swaySpeed times frame time per call.
        angularVelocityHandle.localPosition = Vector3.Lerp(angularVelocityHandle.localPosition, Vector3.Lerp(Vector3.zero, offset, Mathf.Clamp01(Mathf.Abs(angVel) / maxVelocity)), swaySpeed * Time.deltaTime);
    }
}
