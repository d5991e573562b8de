/*
 * Keeps the tool the player currently wields.
 */
using UnityEngine;

public sealed class ToolSystem : MonoBehaviour
{
    public enum ToolType { None, SlingShot }

    public static ToolSystem Instance { get; private set; }
    public ToolType currentTool;

    private void Awake() => Instance = this;
}
