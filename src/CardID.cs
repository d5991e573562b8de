/*
 * One card definition: its id, how many the player holds, its types and the tool it wields.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class CardID : ScriptableObject
{
    public enum CardType { Tool, menu }

    public int idNumber;
    public int quantity;
    public List<CardType> cardTypes = new List<CardType>();
    public ToolSystem.ToolType toolType;
}
