/*
 * A geyser that plays a looping sound, louder as the player approaches, and launches the player
 * upward on their first trigger entry. Activate runs from both Start and OnEnable; it resets the
 * one-shot flag and measures the starting squared distance used for the volume.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/VerticalAccelerator/VerticalAccelerator")]
public class VerticalAccelerator : MonoBehaviour {
    protected bool _isCollision;
    AudioSource _audioSource;
    private float _startSoundMagnitude;
    private float _maxVolume;

    #region Private Methoth

    private void Activate() {
		_isCollision = false;
        if (Game.player != null && Player.soundData != null) {
            _startSoundMagnitude = (transform.position - Game.player.transform.position).sqrMagnitude;
            _audioSource = Stone.Util.GetOrAddComponent<AudioSource>(gameObject);
            _audioSource.tag = "Sound";
            _audioSource.clip = Player.soundData.geyser;
            _audioSource.loop = true;
            _audioSource.volume = 0.0f;
            audio.rolloffMode = AudioRolloffMode.Linear;
            _audioSource.maxDistance = 100.0f;
            _maxVolume = Player.soundData.geyserVolume;
            if (!GameManager.isMuteSound) {
                _audioSource.Play();
            }
        }
    }

    void Update() {
        if (_audioSource != null && !GameManager.isMuteSound) {
            float magSqr = (transform.position - Game.player.transform.position).sqrMagnitude;
            // Volume falls linearly with squared distance, relative to the starting one. Example:
            // a start distance of 10 (100) and a current distance of 5 (25) give 0.75 ×
            // _maxVolume.
            float newVolume = 1.0f - ((magSqr) / (_startSoundMagnitude));
            float finalVolume = _maxVolume * newVolume;
            _audioSource.volume = finalVolume;
        }
    }
    private void Disactivate() {
        _isCollision = true;
    }

    void Start() {
        Activate();
    }

    private void OnTriggerEnter(Collider other) {
        // Ignores repeat entries, non-player colliders, and a frozen, tumbling or dying player.
        if (_isCollision || other == null || other.tag == null || !(other.tag == "Player") || Game.player.frozen || Game.player.tumbling || Game.player.dying){
            return;
        }

        Disactivate();

        Game.player.PlayClipOnce(Player.soundData.geyserJump, Player.soundData.geyserJumpVolume);
        Game.player.skyjump = true;
        // Horizontal speed is zeroed so the jump goes straight up at geyserJump vertical speed.
        Game.player.SetVerticalVelocity(Game.player.param.geyserJump);
        Game.player.SetHorizontalVelocity(0.0f);
        Game.TriggerPlayerUseVerticalAccelerator();
    }
    
    #endregion

    private void OnEnable() {
        Activate();
    }

}
