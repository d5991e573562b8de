/*
 * One entry of the scene's sound table: the cue id and group id it is found by, its clip, and
 * the volume and pitch it plays at.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class Sound
{
    public int id;
    public string groupId;
    public AudioClip clip;
    public float volume = 1f;
    public float pitch = 1f;
}
