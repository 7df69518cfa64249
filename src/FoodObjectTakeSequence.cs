/*
 * Requires food to be taken in foodTypes order; each take must match the entry at CurrentIndex,
 * and the sequence ends once that index reaches the array length.
 */
using UnityEngine;

    public class FoodObjectTakeSequence : TakeObjectSequence<FoodObject>
    {
        public FoodType[] foodTypes;

        protected override checkResult _checkTake(FoodObject takeObject)
        {
            return takeObject.FoodType == foodTypes[CurrentIndex] ? checkResult.Success : checkResult.Failure;
        }

        protected override bool _checkEnd()
        {
            return CurrentIndex >= foodTypes.Length;
        }
    }
