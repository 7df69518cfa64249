/*
 * Base for bonus actions, holding activity flags, a manager back-reference and two effect arrays.
 */
using UnityEngine;

public abstract class BonusAction : Activatable
{
    internal bool isActive;
    internal bool isCollectingNow;
    internal BonusActionManager BonusActionManager;
    public BonusEffect[] BonusEndEffects;
    public BonusEffect[] BonusItemTakeEffects;
}
