/*
 * Gives each listed bonus action a reference to this manager, then forwards Initialize or Activate
 * to each action in array order.
 */
using UnityEngine;

    [AddComponentMenu("AroundTheWorld/Bonuses/BonusSequenceManager")]
    public class BonusActionManager : MonoBehaviour
    {
        public BonusAction[] bonusActions;

        public void Initialize()
        {
            foreach (var bonusSequence in bonusActions)
            {
                bonusSequence.BonusActionManager = this;
                bonusSequence.Initialize();
            }
        }

        public void Activate()
        {
            foreach (var bonusSequence in bonusActions)
            {
                // The reference is set again here so that Activate still works even if Initialize
                // was never called.
                bonusSequence.BonusActionManager = this;
                bonusSequence.Activate();
            }
        }
    }
