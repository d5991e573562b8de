/*
 * The player's coin wallet, kept in the save, and the feedback that plays when coins are
 * collected. The feedback has no visual effect here; it plays the coin cue from the sound table.
 */
using System;

public static class coinFXScript
{
    public const string WalletKey = "Coins";

    /// <summary>Adds to the wallet; a total past int.MaxValue stays at int.MaxValue.</summary>
    public static void AwardCoins(int coins)
    {
        long total = (long)CardenSave.GetInt(WalletKey) + coins;
        CardenSave.SetInt(WalletKey, (int)Math.Min(total, int.MaxValue));
    }

    public static void PlayCollectionFeedback(bool playSound)
    {
        if (playSound) CardenQueuedSfx.Play("CoinCollect");
    }
}
