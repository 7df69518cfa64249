using UnityEngine;

public class TutorialManager : BaseGameLogicManager
{
	public TutorialData tutorialData;

	private bool _isActive = true;
	private bool _isPending;
	private float _delay;
	private TutorialData.TutorialItem _pendingItem;

	// True once every tip was shown its full count.
	public bool IsEnded {
		get {
			foreach (TutorialData.TutorialItem item in tutorialData.items) {
				if (item.currentCount < item.maxCount) {
					return false;
				}
			}
			return true;
		}
	}

	public override void Activate() {
		tutorialData.Load();
		Game.GameStart += GameStart;
		// a tip still waiting when the run ends would freeze the menu
		Game.GameOver += Disactivate;
	}

	private void GameStart() {
		_isActive = true;
		_isPending = false;
	}

	public bool IsShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes type) {
		TutorialData.TutorialItem item = tutorialData.GetTutorialItem(type);
		return item != null && item.currentCount < item.maxCount;
	}

	// One tip waits at a time; a tip asked for meanwhile is left for a later occasion.
	public void ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes type, float delay = 0) {
		if (!_isActive || _isPending || !IsShowTutorialMessage(type)) {
			return;
		}
		_pendingItem = tutorialData.GetTutorialItem(type);
		_delay = delay;
		_isPending = true;
	}

	// Called every fixed step of a run.
	public void TutorialUpdate() {
		if (!_isPending) {
			return;
		}
		_delay -= Time.fixedDeltaTime;
		if (_delay > 0) {
			return;
		}
		_isPending = false;
		_pendingItem.currentCount++;
		tutorialData.Save();
		Game.TriggerTipScreenShow(Localization.instance.Get("ttrl" + _pendingItem.type.ToString()), _pendingItem.type);
	}

	// A new story shows every tip again.
	public void Reset() {
		foreach (TutorialData.TutorialItem item in tutorialData.items) {
			item.currentCount = 0;
		}
		tutorialData.Save();
		GameStart();
	}

	public void Disactivate() {
		_isActive = false;
		_isPending = false;
	}
}
