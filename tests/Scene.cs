/*
 * What every test starts from: an empty save of its own in a temporary folder and a freshly booted
 * engine, as when the program starts; the folder is removed afterwards. It also builds the scene
 * pieces several tests share: the sound table, cards and their hand views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's scene, time and save are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene : IDisposable
{
    private readonly string save = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
    protected soundManager sounds;

    protected Scene()
    {
        Application.persistentDataPath = save;
        Engine.Boot();
    }

    public void Dispose()
    {
        Engine.Boot();
        if (Directory.Exists(save)) Directory.Delete(save, true);
    }

    /// <summary>A sound table with the wind (91) and rain (95) cues and every group id the game plays.</summary>
    protected void SoundTable(float clipSeconds = 0.01f)
    {
        sounds = new GameObject("Sound Manager", typeof(soundManager)).GetComponent<soundManager>();
        string[] groups = { "Wind", "Rain", "CoinCollect", "SpeciesDiscovered", "GroupMark", "GroupLimit", "GroupCollapse",
            "LetterStamp", "LetterSlide", "GroundBugScuttle1", "GroundBugScuttle2", "GroundBugScuttle3" };
        for (int index = 0; index < groups.Length; index++)
            sounds.sounds.Add(new Sound { id = index == 0 ? 91 : index == 1 ? 95 : 100 + index, groupId = groups[index],
                clip = AudioClip.Create(groups[index], (int)(clipSeconds * 1000f), 1, 1000, false) });
    }

    /// <summary>Runs 20 frames and lists the queued cues heard, in order (clips shorter than a frame).</summary>
    protected List<string> Heard()
    {
        var heard = new List<string>();
        for (int frame = 0; frame < 20; frame++)
        {
            Engine.Step(1f / 60f);
            var source = sounds.GetComponent<AudioSource>();
            if (source != null && source.isPlaying) heard.Add(source.clip.name);
        }
        return heard;
    }

    protected static CardID Card(int id, params CardID.CardType[] types)
    {
        var card = ScriptableObject.CreateInstance<CardID>();
        card.idNumber = id;
        card.quantity = 1;
        card.cardTypes.AddRange(types);
        return card;
    }

    protected static RectTransform View(CardID card)
    {
        var view = new GameObject("Card " + card.idNumber, typeof(RectTransform), typeof(cardInfo));
        view.GetComponent<cardInfo>().cardID = card;
        return (RectTransform)view.transform;
    }

    protected static int Wallet => CardenSave.GetInt(coinFXScript.WalletKey);
}
