/*
 * The current weather: whether it rains and whether the wind blows.
 */
using UnityEngine;

public sealed class WeatherLogic : MonoBehaviour
{
    public static WeatherLogic Instance { get; private set; }
    public bool isCurrentlyRaining;
    public bool windActive;

    private void Awake() => Instance = this;
}
