/*
 * Effects run when a bonus action calls Do, and a static Received event reports an effect with its
 * sequence position. GiveEnergyEffect reads the current index of a TakeObjectSequence. It grants
 * FruitEnergy2 at index 2 and FruitEnergy3 above it, and reports the collection to Game. The test
 * effect only logs.
 */
using System;
using UnityEngine;

public abstract class BonusEffect : Activatable
{
    public abstract void Do(BonusAction sequence);

    public static event Action<BonusEffect, int> Received;

    protected static void _onReceived(BonusEffect effect, int index)
    {
        if (Received != null)
            Received(effect, index);
    }
}

public sealed class GiveEnergyEffect : BonusEffect
{
    public int FruitEnergy1 = 0;
    public int FruitEnergy2 = 30;
    public int FruitEnergy3 = Int32.MaxValue;

    public override void Do(BonusAction sequence)
    {
        // Any sequence that is not a TakeObjectSequence counts as index 0 and so grants nothing.
        var index = 0;
        var tsq = sequence as TakeObjectSequence;

        if (tsq != null)
        {
            index = tsq.CurrentIndex;
        }

        // Indexes 0 and 1 grant no energy and raise no event.
        if (index == 2)
        {

            _onReceived(this, index);

            Game.player.TakeFood(FruitEnergy2, FoodSettings.FoodTypes.None);
            Game.OnPlayerSequenceItemCollected(sequence);
        }
        else if (index > 2)
        {

            _onReceived(this, index);

            Game.player.TakeFood(FruitEnergy3, FoodSettings.FoodTypes.None);
            Game.OnPlayerSequenceItemCollected(sequence);
        }
    }
}

public sealed class TestBonusEffect : BonusEffect
{
    public override void Do(BonusAction sequence)
    {
        Debug.Log("Effect сработал!", this);
    }
}
