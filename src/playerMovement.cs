/*
 * The player; other components find its transform through Instance.
 */
using UnityEngine;

public sealed class playerMovement : MonoBehaviour
{
    public static playerMovement Instance { get; private set; }

    private void Awake() => Instance = this;
}
