/*
 * Shows completed-mission popups one after another from a queue. ShowMissionTip adds the mission
 * and starts the timed coroutine if no popup is running. The coroutine raises the icon, the done
 * mark and the label in turn, holds them, lowers them, and then either moves on to the next queued
 * mission or resets and sends onFinishFunctionName to finishTarget. Rest positions are captured
 * just before each rise and are used to bring the widgets back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MissionTip : MonoBehaviour
{
    public UISprite iconMission;
    public GameObject missionFrame;
    public GameObject done;
    public GameObject label;
	/// <summary>
	/// Queue of missions for group showing
	/// </summary>
	private Queue<MissionGroup.Mission> _missions;

    /// <summary>
    /// анимация выполняется
    /// </summary>
	public bool isShowing = false;
    public GameObject finishTarget;
    public string onFinishFunctionName;

    private Vector3 _missionIconPos = Vector3.zero;
    private Vector3 _doneIconPos = Vector3.zero;
    private Vector3 _labelPos = Vector3.zero;
    /// <summary>
    /// How far each widget rises: 120 units, or 130 when the screen is taller than 768.
    /// </summary>
    private float _deltaYShow = 120;

	// Use this for initialization
	void Start ()
    {
		_missions = new Queue<MissionGroup.Mission>();
        if (Screen.height > 768)
        {
            _deltaYShow = 130;
        }
	}

    public void EnableMissionTip(bool enable)
    {
        if (gameObject.active != enable)
        {
            NGUITools.SetActive(gameObject, enable);
        }
    }

	public void ShowMissionTip(MissionGroup.Mission mission)
	{
        Game.TriggerPlayerOpenMenu("completeMission");

		// Missions that arrive while a popup is running only join the queue; the running coroutine
		// picks them up.
		_missions.Enqueue(mission);
		if (!isShowing)
		{
			isShowing = true;
			StartCoroutine(StartShowMissionTip());
		}
	}
	
	IEnumerator StartShowMissionTip()
	{
        // задержка перед отображением
        yield return new WaitForSeconds(0.6f);

        // отображение
        ShowMissionIcon();

        yield return new WaitForSeconds(0.3f);

        ShowDone();

        yield return new WaitForSeconds(0.4f);

        ShowLabel();

        yield return new WaitForSeconds(1.6f);

        HideMissionTip();
        yield return new WaitForSeconds(1.2f);

        // Each mission takes 4.1 seconds of waits before the queue is checked again.
        if (_missions.Count > 0)
		{
			NextMission();
		}
		else
		{
			ResetPos();
			if (finishTarget != null)
			{
				finishTarget.SendMessage(onFinishFunctionName);
			}
		}
    }

    private void ShowMissionIcon()
    {
		if (_missions.Count > 0)
		{
			// The mission is dequeued here, so each one is shown once; its label uses the same
			// "msn" key format as the mission panel.
			MissionGroup.Mission mission = _missions.Dequeue();
            iconMission.spriteName = mission.pictureSpriteName;
            label.GetComponent<UILabel>().text = string.Format(Localization.instance.Get("msn" + mission.type.ToString() + mission.id.ToString()), (mission.needCount == 1)?string.Empty:mission.needCount.ToString("0"));
            if (Game.player != null)
            {
                Game.player.PlayClipOnce(Player.soundData.showMissionComplite, Player.soundData.showMissionCompliteVolume);
            }
            
            // The rest position is read before the spring starts; HideMissionTip, NextMission and
            // ResetPos return to it.
            _missionIconPos = missionFrame.transform.localPosition;
            SpringPosition.Begin(missionFrame, new Vector3(_missionIconPos.x, _missionIconPos.y + _deltaYShow, _missionIconPos.z), 30f);
		}
		else
		{
			ResetPos();
		}
    }

    private void ShowDone()
    {
        _doneIconPos = done.transform.localPosition;
        SpringPosition.Begin(done, new Vector3(_doneIconPos.x, _doneIconPos.y + _deltaYShow, _doneIconPos.z), 25f);
    }

    private void ShowLabel()
    {
        _labelPos = label.transform.localPosition;
        SpringPosition.Begin(label, new Vector3(_labelPos.x, _labelPos.y + _deltaYShow, _labelPos.z), 20f);
    }

    private void HideMissionTip()
    {
        SpringPosition.Begin(missionFrame, _missionIconPos, 14f);
        SpringPosition.Begin(done, _doneIconPos, 14f);
        SpringPosition.Begin(label, _labelPos, 14f);
    }
    public void NextMission()
    {
        // The widgets are snapped back to rest before the next cycle, so a raised position is
        // never captured as the rest position.
        missionFrame.transform.localPosition = _missionIconPos;
        done.transform.localPosition = _doneIconPos;
        label.transform.localPosition = _labelPos;
        StartCoroutine(StartShowMissionTip());
    }

    public void ResetPos()
    {
        isShowing = false;
        // If any rest position is still zero, no cycle has captured it yet; the method returns
        // with isShowing cleared and the queue left as it is.
        if (_missionIconPos == Vector3.zero 
            || _doneIconPos == Vector3.zero 
            || _labelPos == Vector3.zero)
        {
            return;
        }

        StopCoroutine("StartShowMissionTip");
        missionFrame.transform.localPosition = _missionIconPos;
        done.transform.localPosition = _doneIconPos;
        label.transform.localPosition = _labelPos;
		// A fresh queue drops any missions still waiting.
		_missions = new Queue<MissionGroup.Mission>();
    }
}
