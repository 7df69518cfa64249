// Plain stand-in of 2D Toolkit's animated sprite: plays a clip's frames at its fps in game time, with the clip's wrap mode, events and completion.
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
		tk2dSpriteAnimationClip clip = sprite.ClipAt(clipId);
		if (clip != null && clip.frames.Length > 0) {
			sprite.ShowFrame(clip, 0, false);
		}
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
		_playing = _clip != null && _clip.frames.Length > 0;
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
		tk2dSpriteAnimationClip clip = ClipAt(clipId);
		if (clip != null && clip.frames.Length > 0) {
			_clip = clip;
			_clipTime = 0f;
			_step = 0;
			ShowFrame(clip, 0, false);
		}
	}

	public void Pause() {
		_paused = true;
	}

	public void Resume() {
		_paused = false;
	}

	public void SetFrame(int currFrame) {
		tk2dSpriteAnimationClip clip = ClipAt(clipId);
		if (clip == null || clip.frames.Length == 0) {
			return;
		}
		_clip = clip;
		int frame = currFrame % clip.frames.Length;
		_clipTime = frame;
		_step = frame;
		ShowFrame(clip, frame, true);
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

	tk2dSpriteAnimationClip ClipAt(int id) {
		if (anim == null || anim.clips == null || id < 0 || id >= anim.clips.Length) {
			return null;
		}
		return anim.clips[id];
	}

	void Enter(int step) {
		int count = _clip.frames.Length;
		int frame = step;
		switch (_clip.wrapMode) {
		case tk2dSpriteAnimationClip.WrapMode.Loop:
			frame = step % count;
			break;
		case tk2dSpriteAnimationClip.WrapMode.LoopSection:
			int start = Mathf.Clamp(_clip.loopStart, 0, count - 1);
			frame = step < count ? step : start + (step - start) % (count - start);
			break;
		case tk2dSpriteAnimationClip.WrapMode.PingPong:
			int period = count < 2 ? 1 : 2 * count - 2;
			frame = step % period;
			if (frame >= count) {
				frame = period - frame;
			}
			break;
		case tk2dSpriteAnimationClip.WrapMode.Single:
			frame = 0;
			_playing = false;
			break;
		default:
			if (step >= count) {
				_playing = false;
				if (animationCompleteDelegate != null) {
					animationCompleteDelegate(this, clipId);
				}
				return;
			}
			break;
		}
		ShowFrame(_clip, frame, true);
	}

	void ShowFrame(tk2dSpriteAnimationClip clip, int frame, bool fireEvent) {
		tk2dSpriteAnimationFrame f = clip.frames[frame];
		if (f.spriteCollection != null && f.spriteCollection != collection) {
			collection = f.spriteCollection;
			_spriteId = -1;
		}
		spriteId = f.spriteId;
		if (fireEvent && animationEventDelegate != null && (f.triggerEvent || !string.IsNullOrEmpty(f.eventInfo))) {
			animationEventDelegate(this, clip, f, frame);
		}
	}
}
