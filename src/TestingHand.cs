/*
 * The player's hand; keeps the card selected in it.
 */
using UnityEngine;

public sealed class TestingHand : MonoBehaviour
{
    public static TestingHand Instance { get; private set; }
    public CardID CurrentSelectedCard;

    private void Awake() => Instance = this;
}
