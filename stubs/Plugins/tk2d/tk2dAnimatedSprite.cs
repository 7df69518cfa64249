// Plain stand-in of 2D Toolkit's animated sprite: plays a clip's frames at its fps in game time, looping or once, with frame events and completion.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim;
	public int clipId;
	public bool playAutomatically;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	tk2dSpriteAnimationClip _clip;
	bool _playing;
	bool _paused;
	float _clipTime;
	int _step;
	int _run;

	public bool Playing {
		get { return _playing; }
	}

	public static tk2dAnimatedSprite AddComponent(GameObject go, tk2dSpriteAnimation anim, int clipId) {
		tk2dAnimatedSprite sprite = go.AddComponent<tk2dAnimatedSprite>();
		sprite.anim = anim;
		sprite.clipId = clipId;
		sprite.Seek(0, false);
		return sprite;
	}

	protected virtual void Start() {
		if (playAutomatically) {
			Play(clipId);
		}
	}

	public void Play() {
		Play(clipId);
	}

	public void Play(string name) {
		Play(anim.GetClipIdByName(name));
	}

	public void Play(int id) {
		clipId = id;
		PlayFromFrame(0);
	}

	public void PlayFromFrame(int frame) {
		_run++;
		_paused = false;
		_clip = ClipAt(clipId);
		_playing = _clip != null;
		if (_playing) {
			_clipTime = frame;
			_step = frame;
			Enter(frame);
		}
	}

	public void Stop() {
		_run++;
		_playing = false;
	}

	public void StopAndResetFrame() {
		Stop();
		Seek(0, false);
	}

	public void Pause() {
		_paused = true;
	}

	public void Resume() {
		_paused = false;
	}

	public void SetFrame(int currFrame) {
		Seek(currFrame, true);
	}

	protected virtual void Update() {
		if (!_playing || _paused) {
			return;
		}
		_clipTime += Time.deltaTime * _clip.fps;
		int run = _run;
		while (_playing && run == _run && _step < (int)_clipTime) {
			_step++;
			Enter(_step);
		}
	}

	// the clip of that id when it has frames
	tk2dSpriteAnimationClip ClipAt(int id) {
		if (anim == null || anim.clips == null || id < 0 || id >= anim.clips.Length) {
			return null;
		}
		tk2dSpriteAnimationClip clip = anim.clips[id];
		return clip != null && clip.frames.Length > 0 ? clip : null;
	}

	void Seek(int frame, bool fireEvent) {
		tk2dSpriteAnimationClip clip = ClipAt(clipId);
		if (clip == null) {
			return;
		}
		_clip = clip;
		frame %= clip.frames.Length;
		_clipTime = frame;
		_step = frame;
		ShowFrame(clip, frame, fireEvent);
	}

	void Enter(int step) {
		int count = _clip.frames.Length;
		// Only Loop and Once exist here; 2D Toolkit also has modes such as PingPong and Single,
		// which this stub does not handle.
		if (_clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) {
			ShowFrame(_clip, step % count, true);
		} else if (step < count) {
			ShowFrame(_clip, step, true);
		} else {
			_playing = false;
			if (animationCompleteDelegate != null) {
				animationCompleteDelegate(this, clipId);
			}
		}
	}

	void ShowFrame(tk2dSpriteAnimationClip clip, int frame, bool fireEvent) {
		tk2dSpriteAnimationFrame f = clip.frames[frame];
		if (f.spriteCollection != null && f.spriteCollection != collection) {
			collection = f.spriteCollection;
			_spriteId = -1;
		}
		spriteId = f.spriteId;
		// Fires for any frame with non-empty eventInfo, where 2D Toolkit fires only for frames
		// whose triggerEvent flag is set.
		if (fireEvent && animationEventDelegate != null && !string.IsNullOrEmpty(f.eventInfo)) {
			animationEventDelegate(this, clip, f, frame);
		}
	}
}
