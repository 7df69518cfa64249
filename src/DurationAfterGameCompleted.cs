/*
 * Condition that stays true for a window after a game is completed. The completion event arms it,
 * the next Check starts a real-time clock, and later checks return true until duration seconds
 * pass.
 */
using UnityEngine;

public class DurationAfterGameCompleted : Condition, IGameManagerActivatable {
    public float duration;
    public int completedGamesCount = 1;

    private bool _active;
    private float _startTime;
    private bool _completed;


    void IGameManagerActivatable.Activate() {}

    void IGameManagerActivatable.Initialize() {
        _active = false;
        Game.PlayerCompleteGame += Game_PlayerCompleteGame;
    }

    private void Game_PlayerCompleteGame() {
        _active = true;
        _completed = true;
    }
    
    public override bool Check() {
        if(!_active) return false;

        if(_completed) {
            // Fewer finished games than required drops the event and disarms.
            if(GameManager.statistics.numberOfCompleteGames < completedGamesCount) {
                _completed = false;
                _active = false;
                return false;
            } else {
                // Example: duration 5 and this first check at 100 s give true until 105 s.
                _startTime = Time.realtimeSinceStartup;
                _completed = false;
            }
        }

        if(Time.realtimeSinceStartup - _startTime > duration) {
            _active = false;
            return false;
        }
        return true;
    }
}
