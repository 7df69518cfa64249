using UnityEngine;

/// <summary>
/// Условие которое возвращает true при финале
/// </summary>
public class FinalCondition : Condition {
    private int _version = -10;

    public override bool Check() {
        bool result = false;
        // Returns true once per run when the player wins; repeated calls in the same run give
        // false.
        if(Game.player.win && Game.RuntimeVersion != _version) {
            _version = Game.RuntimeVersion; 
            result = true;
        }
        return inverse ? !result : result;
    }
}
