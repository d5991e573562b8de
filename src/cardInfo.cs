/*
 * Sits on a hand card's view and names the card it shows.
 */
using UnityEngine;

public sealed class cardInfo : MonoBehaviour
{
    public CardID cardID;
}
