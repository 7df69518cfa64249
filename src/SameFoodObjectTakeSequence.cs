/*
 * Decides whether each taken food keeps the sequence going. Food matching ignoreType is skipped,
 * and food outside the foodType mask fails. With foodType Any, a take made while isCollectingNow
 * is false sets the type that later takes must equal; otherwise food must equal foodType exactly.
 * Taken and Failure report the object and current index, but a food outside the mask fails without
 * raising Failure. _checkEnd always returns false, so the sequence never finishes on its own.
 */
using System;
using UnityEngine;

    public sealed class SameFoodObjectTakeSequence : TakeObjectSequence<FoodObject>
    {
        private FoodType _currentFoodType;
        public FoodType ignoreType = FoodType.Hamburger;
        public FoodType foodType = FoodType.Any;

        public override bool Activate()
        {
            if (base.Activate())
            {
                // Zero clears the remembered type, but only after the base activation succeeds.
                _currentFoodType = 0;
                return true;
            }
            return false;
        }

        public static event Action<FoodObject, int> Taken;
        public static event Action<FoodObject, int> Failure;

        protected override checkResult _checkTake(FoodObject takeObject)
        {
            // The bitwise tests treat FoodType as flags; the ignore check runs first, so an
            // ignored type is skipped even when foodType includes it.
            if ((takeObject.FoodType & ignoreType) != 0)
            {
                return checkResult.Skip;
            }

            if ((takeObject.FoodType & foodType) == 0)
            {
                return checkResult.Failure;
            }

            if (foodType == FoodType.Any)
            {
                // While not collecting, any allowed type succeeds and becomes the type that later
                // takes must match.
                if (!isCollectingNow)
                {
                    _currentFoodType = takeObject.FoodType;
                    if (Taken != null)
                        Taken(takeObject, _currentIndex);
                    return checkResult.Success;
                }
                else
                {
                    if (takeObject.FoodType == _currentFoodType)
                    {
                        if (Taken != null)
                            Taken(takeObject, _currentIndex);
                        return checkResult.Success;
                    }
                    else
                    {
                        if (Failure != null)
                            Failure(takeObject, _currentIndex);
                        return checkResult.Failure;
                    }
                }
            }
            
            // A specific foodType needs an exact match, so a food whose flags only overlap
            // foodType fails here.
            if(takeObject.FoodType == foodType)
            {
                if (Taken != null)
                    Taken(takeObject, _currentIndex);
                return checkResult.Success;
            }

            if (Failure != null)
                Failure(takeObject, _currentIndex);
            return checkResult.Failure;
        }

        protected override bool _checkEnd()
        {
            return false;
        }
    }
