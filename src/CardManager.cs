/*
 * Holds the scene's card definitions and finds one by its id.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class CardManager : MonoBehaviour
{
    public static CardManager Instance { get; private set; }
    public List<CardID> cards = new List<CardID>();

    private void Awake() => Instance = this;

    /// <summary>Returns the first card with that idNumber, or null when none has it.</summary>
    public CardID GetCardById(int id) => cards.Find(card => card != null && card.idNumber == id);
}
