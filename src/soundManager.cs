/*
 * The scene's sound table and the mixer group that sound effects play through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public sealed class soundManager : MonoBehaviour
{
    public static soundManager Instance { get; private set; }
    public List<Sound> sounds = new List<Sound>();
    public AudioMixerGroup sfxGroup;

    private void Awake() => Instance = this;
}
