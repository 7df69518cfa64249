/*
 * Builds the list of current missions shown in this window and manages the tint and the escape key
 * while it is open. ShowCurrentMissions fetches the missions from the mission manager. For each
 * one it writes the text, icon and done mark onto the shared missionDesc, missionIcon and
 * missionDone widgets, then clones the item template into the table, so those writes must happen
 * before each clone. Every clone is recorded in missionsList so that DeleteMission can destroy it
 * later. Open and Close pair up to set and clear the escape handler and the full-screen tint, and
 * Close ends by destroying the panel.
 */
using UnityEngine;

public class CurrentMissionPanel : MonoBehaviour
{
    public GameObject item;
    public UILabel missionDesc;
    public UISprite missionIcon;
    public UISprite missionDone;
    public GameObject table;
    public MissionStars stars;
    public GameObject iconNew;
    public UILabel allMissionComplete;
	public UISlicedSprite tintBg;
	public GameObject kidsModeMissions;
    
	private MissionGroup.Mission[] items;
    private int itemPlace;

    private BetterList<GameObject> missionsList;
    private Transform transPanel;
    private bool isOpenMissionsWindow = false;
        
    void Start()
    {
    }

    public void EnableMissionWindow(bool enable)
    {
        // Comparing with the current active state first means SetActive only runs when the state
        // actually changes.
        if (gameObject.active != enable)
        {
            NGUITools.SetActive(gameObject, enable);
        }
    }

    public void AnchorEnable(bool enable)
    {
        GetComponent<UIAnchor>().enabled = enable;
    }

    void Open()
    {
        // While the window is open, Escape routes to Close, and Close clears the handler again.
        GameManager.onPressEscapeBtn = Close;

        if (!isOpenMissionsWindow)
        {
            isOpenMissionsWindow = true;
        }

        if (tintBg.enabled == false)
        {
            tintBg.enabled = true;
        }

		// The tint is pulled in front at z -50 and scaled 30 pixels past the screen on each axis,
		// so 1024x768 gives 1054x798. Close later collapses it to zero.
		tintBg.transform.localPosition = new Vector3(0f, 0f, -50f);
		tintBg.transform.localScale = new Vector3(Screen.width + 30, Screen.height + 30, 1);
		
		// slide in from right
		SpringPosition.Begin(gameObject, new Vector3(0f, 0f, -51f), 20f);
    }

    void EndShow()
    {
    }
		
    public void ShowCurrentMissions()
    {
        transPanel = transform;
        // The list is created lazily here, so DeleteMission and Close rely on this method having
        // run first, because they read missionsList.size.
        if (missionsList == null)
        {
            missionsList = new BetterList<GameObject>();
        }
        allMissionComplete.enabled = false;
		items = GameManager.missionManager.GetCurrentMissions();
        itemPlace = 1;

        // Outside the pause screen the window opens and rows left from an earlier call are
        // removed; on the pause screen neither happens here.
        if (GameManager.currentScreen != GameManager.UIScreenType.ScreenPause)
        {
            Open();
            DeleteMission();
        }

		kidsModeMissions.SetActiveRecursively(GameManager.isActiveKidMode);

        if (GameManager.isActiveKidMode)
        {
            table.SetActiveRecursively (false);
        }
        else if (items.Length > 0)
        {
			for (int i = 0; i < items.Length; i++)
            {
                // Remaining count, for example needCount 10 and currentCount 7 give 3 and the
                // suffix ", [F0F050]3[FFFFFF] to go", using NGUI colour tags. Zero or negative
                // gives no suffix.
                int missionTime = (int)items[i].needCount - (int)items[i].currentCount;
                string remain = string.Empty;
                if (missionTime > 0)
                {
                    remain = ", [F0F050]" + missionTime.ToString() + "[FFFFFF] to go";
                }

                // The key is "msn" plus the mission type plus the id; its format argument is
                // needCount with no decimals, or empty when needCount is exactly 1.
                missionDesc.text = string.Format(Localization.instance.Get("msn" + items[i].type.ToString() + items[i].id.ToString()), (items[i].needCount == 1) ? string.Empty : items[i].needCount.ToString("0")) + remain;
                missionIcon.spriteName = items[i].pictureSpriteName;

                if (items[i].isDone)
                {
                    if (missionDone != null && missionDone.enabled == false)
                    {
                        missionDone.enabled = true;
                    }
                }
                else
                {
                    if (missionDone != null && missionDone.enabled == true)
                    {
                        missionDone.enabled = false;
                    }
                }

                // The template itself stays hidden; only the clone made from it is activated.
                if (item.active)
                {
                    NGUITools.SetActive(item, false);
                }

                GameObject newMission = NGUITools.AddChild(table, item);
                NGUITools.SetActive(newMission, true);

                missionsList.Add(newMission);

                // Each clone needs a child named "stars"; its star count is delivered by
                // SendMessage to a ShowStars handler.
                GameObject starsObj = newMission.transform.FindChild("stars").gameObject;                
                starsObj.SendMessage("ShowStars", items[i].starsCount);
                
                table.GetComponent<UITable>().Reposition();
                itemPlace++;
            }
        }
        else
        {
            // With no current missions the table is hidden and the all-complete label is shown.
            table.SetActiveRecursively(false);
            allMissionComplete.enabled = true;
        }
    }

    void Close()
    {
        GameManager.onPressEscapeBtn = null;
        DeleteMission();

        // The rank panel is hidden only when this window was opened through Open, and never in kid
        // mode.
        if (isOpenMissionsWindow == true)
        {
            if (!GameManager.isActiveKidMode)
                UIManager.topPanel.startGameManager.rankPanel.ShowRankPanel(false);

            isOpenMissionsWindow = false;
        }

        if (tintBg.enabled == true)
        {
            tintBg.enabled = false;
        }

		tintBg.transform.localPosition = new Vector3(0f, 0f, 0f);
		tintBg.transform.localScale = new Vector3(0f, 0f, 0f);

        if (!GameOverManager.buttonPlay.active)
           NGUITools.SetActive(GameOverManager.buttonPlay, true);

        // The panel is moved far off to the side before it is destroyed, and unused assets are
        // then unloaded.
        transPanel.localPosition = new Vector3(2500, 0, -19);

        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void DeleteMission()
    {
        if (item.active)
        {
            NGUITools.SetActive(item, false);
        }
        // After every clone is destroyed, Release empties the list so the next ShowCurrentMissions
        // starts with no rows.
        if (missionsList.size != 0)
        {
            foreach (GameObject missions in missionsList)
            {
                Destroy(missions);
            }
            missionsList.Release();
        }
    }
}
