using UnityEngine;

/// <summary>
/// Условие которое возвращает true при финале
/// </summary>
public class FinalBirdCondition : Condition {
    private int _version = -10;

    public override bool Check() {
        bool result = false;
        // RuntimeVersion makes this true once per run; -10 as the initial value lets the first win
        // count.
        if(Game.player.win && Game.RuntimeVersion != _version) {
            _version = Game.RuntimeVersion; 
            result = true;
        }
        return inverse ? !result : result;
    }
}
