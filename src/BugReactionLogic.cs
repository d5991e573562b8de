/*
 * A bug's component: its species data, a runtime copy when one is set, and what it is doing.
 */
using UnityEngine;

public sealed class BugReactionLogic : MonoBehaviour
{
    public enum BugState { Idle, Walk, Run }

    public BugData baseData;
    public BugData runtimeData;
    public BugState currentState;
}
