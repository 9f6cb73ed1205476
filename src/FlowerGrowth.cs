/*
 * Tracks a flower's progress through a serialized plan of day and night environments. Each Grow
 * call classifies the flower as DAY when its world y is above 0 and NIGHT otherwise, then advances
 * the timer for that environment. When a timer reaches the settings' timeUnitDuration the stage
 * ends: it advances if the environment matches the plan's entry, and otherwise the plant dies and
 * OnPlantDied fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlowerGrowth : MonoBehaviour
{
    [SerializeField] private float growRate = 0.1f;

    private GrowthEnvironment _currentGrowthEnvironment;

    private float growth;

    public int TotalGrowthStages => _growthPlan.Count;
    /// <summary>
    /// E.g. stage 2 of a 4-entry plan gives 0.5.
    /// </summary>
    public float Growth => (float)_currentGrowthStage / TotalGrowthStages;

    /// <summary>
    /// The index is clamped so a fully grown plant, whose stage equals the plan length, does not
    /// read past the list.
    /// </summary>
    public bool IsCurrentlyGrowing => _growthPlan[Mathf.Min(_currentGrowthStage, _growthPlan.Count - 1)] == _currentGrowthEnvironment && _isAlive && !IsFullyGrown;

    private List<GrowthEnvironment> growthHistory = new();

    private int _currentGrowthStage;
    private float _dayTimer;
    private float _nightTimer;

    [SerializeField] private List<GrowthEnvironment> _growthPlan = new();

    [SerializeField] private GameSettings _gameSettings;

    public System.Action OnPlantDied;
    public System.Action<int> OnPlantStepChanged;

    private bool _isAlive = true;

    public void StartGrowth()
    {
        CheckState();
    }

    private void ResetTimers()
    {
        _dayTimer = 0;
        _nightTimer = 0;
    }

    public void Grow()
    {
        if (!_isAlive)
            return;

        CheckState();
        UpdateGrowthTimers();
    }

    public void CheckState()
    {
        // A y of exactly 0 counts as NIGHT.
        GrowthEnvironment state = transform.position.y > 0 ? GrowthEnvironment.DAY : GrowthEnvironment.NIGHT;

        if (state != _currentGrowthEnvironment)
        {
            if (state == GrowthEnvironment.DAY)
            {
                Debug.LogFormat(gameObject, "{0} entered day time", name);
            }
            else
            {
                Debug.LogFormat(gameObject, "{0} entered night time", name);
            }

            _currentGrowthEnvironment = state;
        }
    }

    private void UpdateGrowthTimers()
    {
        if (IsFullyGrown)
            return;

        if (_currentGrowthEnvironment == GrowthEnvironment.DAY)
            UpdateGrowthTimer(ref _dayTimer);
        else
            UpdateGrowthTimer(ref _nightTimer);
    }

    private void UpdateGrowthTimer(ref float timer)
    {
        // Clamping to the unit duration makes the equality check below hit exactly, e.g. 9.99 +
        // 0.02 becomes 10 for a 10-second unit.
        timer = Mathf.Min(timer + Time.deltaTime, _gameSettings.timeUnitDuration);

        if (timer == _gameSettings.timeUnitDuration)
            EnterNextStage();
    }

    private void EnterNextStage()
    {
        // The day and night timers run separately, so a unit can finish in an environment other
        // than the one the stage expects, and that kills the plant.
        if (_currentGrowthEnvironment != _growthPlan[_currentGrowthStage])
        {
            KillPlant();
            return;
        }

        // Caps the stage at the plan length.
        int nextStage = Mathf.Min(_currentGrowthStage + 1, TotalGrowthStages);
         
        if (nextStage != _currentGrowthStage)      
        {
            growthHistory.Add(_currentGrowthEnvironment);
            _currentGrowthStage = nextStage;
            OnPlantStepChanged?.Invoke(_currentGrowthStage);
            // Both timers restart, discarding any partial time in the other environment.
            ResetTimers();
        }
    }

    private void KillPlant()
    {
        _isAlive = false;
        OnPlantDied?.Invoke();
    }

    /// <summary>
    /// Rebuilds the history from the plan rather than from recorded events: stages already passed
    /// show their plan entry and the rest UNKNOWN, e.g. plan [DAY, NIGHT, DAY] at stage 1 gives
    /// [DAY, UNKNOWN, UNKNOWN].
    /// </summary>
    public List<GrowthEnvironment> GetGrowthHistory()
    {
        List<GrowthEnvironment> history = new();
        for (int i = 0; i < _growthPlan.Count; i++)
        {
            history.Add(i < _currentGrowthStage ? _growthPlan[i] : GrowthEnvironment.UNKNOWN);
        }

        return history;
    }

    public bool IsFullyGrown
    {
        get
        {
            if (_currentGrowthStage == TotalGrowthStages)
                return true;
            return false;
        }
    }
}
