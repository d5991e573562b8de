/*
 * Keeps the card the player is acting with.
 */
using UnityEngine;

public sealed class cardActionsLogic : MonoBehaviour
{
    public static cardActionsLogic Instance { get; private set; }
    public CardID ActiveCard;

    private void Awake() => Instance = this;
}
