/*
 * Runs the in-game HUD: it listens to static Game events to update the score, energy bar, boost
 * icons, phase progress strip and short dog animations. ShowScreen is the entry point; it resets
 * the per-run counters, picks the energy bar through StartGameScreen and SetEnergyBar, then plays
 * either the start tutorial tip or the opening dog animation. _currentPanelType works as a single
 * overlay slot: dog animations and the mission tip start only while it is None, and
 * DogsAnimCompleteDelegate or OnHideMissionTip set it back to None. Completed phases go through
 * PlayerCompletePhase, BlinkBarGlow and ShowProgressBar, and a coroutine later slides the strip
 * away. Update watches travelled distance to trigger the halfway and fifth-stage animations.
 */
using UnityEngine;
using System.Collections;

public class PlayGameScreen : MonoBehaviour
{
    /// <summary>
    /// The value held in _currentPanelType, telling which overlay currently occupies the HUD's
    /// single panel slot.
    /// </summary>
    public enum UIPanelTypes
    {
        None,
        ProgressView,
        MissionTip,
        Dog
    }
    public ScoresCountUIShow scores;
    public GameObject[] places;
    public UISlider[] energyBars;
    public GameObject progressLevel;
    public UIAnchor anchorProgressLevel;
    public SpringPosition springProgressPanel;
    public UISlicedSprite barGlow;
    public PauseButton btnPause;
    public MenuPanel topMenu;
    public PauseScreen pauseScreen;
    public HelpCloud helpTip;
    public UISprite[] boostsIcon;
    public tk2dAnimatedSprite[] animStartGame;
    public tk2dAnimatedSprite[] animRepairVeh;
    public tk2dAnimatedSprite[] animTakeRocket;
    public tk2dAnimatedSprite[] animHalfpath;
    public tk2dAnimatedSprite animGeyzer;
    public tk2dAnimatedSprite animFacepalm;
    public tk2dAnimatedSprite animFiveStage;
    public UILabel signStage;
    public Animation iconDone;
    /// <summary>
    /// Localized name of the phase most recently coloured by GetProgressLevelColor.
    /// DogAnimEventDelegate shows it on frame 12 and clears it on frame 36; an empty value means no
    /// stage sign is shown.
    /// </summary>
    string currStage = string.Empty;
    UISlider energyBar;
    string[] randomPlaces;
    VehicleShop.Part[] gyroParts;
    public bool isPause;
    /// <summary>
    /// Number of phases completed this run. It indexes both places and Game.instance.runtimePhases,
    /// so it must stay within both arrays.
    /// </summary>
    int sumLevelComplete = 0;
    float progressSum;
    bool hadFirstAid;
    UISprite drugIcon;
    UISprite medicineIcon;
    public TweenScale twMedicine;
    public TweenScale twDrug;
    TweenColor twBarGlow;
    bool halfpathShowed = false;
    bool fivestageShowed = false;
    bool geyzerJumped = false;
    /// <summary>
    /// Distance at which the fourth phase was completed. Update plays the fifth-stage animation 600
    /// meters later. It is zero whenever the count is not four.
    /// </summary>
    float metersAfterFourthStage = 0;

    /// <summary>
    /// Ensures the low-energy tween starts once per dip below the threshold and is not restarted on
    /// every slider change.
    /// </summary>
    bool isBlinking = false;
    UIFilledSprite blinkingBar;
    UISprite pauseSprite;
    TweenColor tweenColor;

    /// <summary>
    /// Phases completed since ShowScreen. MedicineShopShow opens the shop only after at least one
    /// phase.
    /// </summary>
    private int _phaseCount;
    /// <summary>
    /// Rotating indices into the good and bad dog sound arrays, so consecutive tips play different
    /// clips.
    /// </summary>
    private int _dogGoodSoundIndex;
    private int _dogBadSoundIndex;
    
    #region New Behaviour
    
    UIPanelTypes _currentPanelType = UIPanelTypes.None;
    public MissionTip missionTip;
    public FruitBonusTip fruitBonusTip;
    public BuyMedicine medicineShop;
    public GameObject[] fruitBonusEmitters;
    #endregion

    /// <summary>
    /// Every handler added here, including the three added by ActivateUIPanels, is removed in
    /// OnDestroy. On screens wider than 1136 pixels the score anchor is lowered by 0.02 of its
    /// relative offset.
    /// </summary>
    void Start()
    {
        Game.PlayerChangeScore += PlayerChangeScore;
        Game.PlayerChangeEnergy += HandleGamePlayerChangeEnergy;
        Game.TipScreenShow += ShowHelpTip;
        Game.PlayerCompletePhase += PlayerCompletePhase;
        Game.PlayerNearDeath += ShowDogAnimDeathPlayer;
        Game.PlayerRepairVehicle += PlayerRepairVehicle;
        Game.PlayerTakeRocket += PlayerTakeRocket;
        Game.PlayerUseVerticalAccelerator += PlayerUseVerticalAccelerator;
        ActivateUIPanels();
        if (Screen.width > 1136)
        {
            scores.GetComponent<UIAnchor>().relativeOffset.y -= 0.02f;
        }
    }

    /// <summary>
    /// Each flag makes its animation fire once per run. The flag is set even when the show method
    /// returns early because another panel is up, so in that case the animation is skipped for the
    /// rest of the run.
    /// </summary>
    void Update()
    {
        // With two phases done, this fires once distance reaches half the level length plus 1000;
        // for a length of 10000 that is 6000 meters.
        if (sumLevelComplete == 2 && !halfpathShowed && Game.instance.Length / 2f + 1000f <= Game.player.distanceTraveled)
        {
            HalfpathFinished();
            halfpathShowed = true;
        }
        // For example, if the fourth phase completed at 4200 meters, the fifth-stage animation
        // fires at 4800.
        if (sumLevelComplete == 4 && !fivestageShowed && metersAfterFourthStage + 600 <= Game.player.distanceTraveled)
        {
            ShowDogAnimFiveStage();
            fivestageShowed = true;
        }
    }

    /// <summary>
    /// Besides returning the strip colour, this stores the phase's localized name in currStage as a
    /// side effect. An unlisted type returns white and leaves currStage unchanged.
    /// </summary>
    Color GetProgressLevelColor(Phase.UIPhaseType phaseType)
    {
        
        switch (phaseType)
        {            
            case Phase.UIPhaseType.Sea:   
                currStage = Localization.instance.Get("stageSea");            
                return new Color(132 / 255f, 182 / 255f, 227 / 255f, 1f);
            case Phase.UIPhaseType.Desert:
                currStage = Localization.instance.Get("stageDesert");
                return new Color(235 / 255f, 234 / 255f, 148 / 255f, 1f);
            case Phase.UIPhaseType.Ice:
                currStage = Localization.instance.Get("stageIce");
                return new Color(186 / 255f, 1f, 247 / 255f, 1f);
            case Phase.UIPhaseType.Mounatins:
                currStage = Localization.instance.Get("stageCliffs");
                return new Color(234 / 255f, 162 / 255f, 121 / 255f, 1f);
            case Phase.UIPhaseType.Tropic:
                currStage = Localization.instance.Get("stageTropics");
                return new Color(147 / 255f, 217 / 255f, 108 / 255f, 255f);
        }
        return Color.white;
    }
    /// <summary>
    /// InitFields clears the per-run flags before the energy bar is chosen. RefreshCalculatedLength
    /// runs here because Update later reads Game.instance.Length for the halfway check.
    /// </summary>
    void StartGameScreen()
    {
        Game.TriggerPlayerOpenMenu("playGame");
        isPause = false;
        InitFields();
        GameManager.currentScreen = GameManager.UIScreenType.ScreenPlayGame;
        topMenu.startGameManager.PlayerChangeThought(Game.ChangeThoughtSource.ThoughtObject, 0);
        topMenu.startGameManager.cashIdea.cachedTransform.parent.gameObject.SetActiveRecursively(true);
        BlinkingOff();
        missionTip.ResetPos();
        gyroParts = GameManager.gadgetryStorage.gyro.GetBuyParts();              
        Game.instance.RefreshCalculatedLength();
        scores.SetScore ( Game.scoresManager.overalPlayerScore );
        SetEnergyBar();
    }
    /// <summary>
    /// The previously chosen bar is hidden first, so that only the newly selected bar can be shown
    /// by ShowBars.
    /// </summary>
    public void SetEnergyBar()
    {
        GameManager.currentScreen = GameManager.UIScreenType.ScreenPlayGame;
        gyroParts = GameManager.gadgetryStorage.gyro.GetBuyParts();
        if(energyBar != null && energyBar.enabled)
            NGUITools.SetActive(energyBar.gameObject, false);

        #region Item Logic
        // The box slot of the purchased gyro parts decides which energy bar is used. gyroParts must
        // hold at least four entries.
        int itemIndex = (int)VehicleShop.Part.partType.Gyro_box - (int)VehicleShop.Part.partType.Gyro_wheels;
        // In kid mode the bar is always energyBars[3]. Otherwise the level of the purchased box
        // part is the bar index, so energyBars needs an entry for every part level. With no box
        // part, bar 0 is used.
        if(gyroParts[itemIndex] != null ||  GameManager.isActiveKidMode)
        {
                
                if (GameManager.isActiveKidMode)
                {
                    energyBar = energyBars[3];
                }
                else
                {
                    energyBar = energyBars [gyroParts[itemIndex].level];   
                }

                
                // Routing the slider's notifications to this object lets OnSliderChange react to
                // every value change.
                energyBar.eventReceiver = gameObject;
                blinkingBar = energyBar.foreground.GetComponent<UIFilledSprite>();
                
                tweenColor = blinkingBar.cachedTransform.GetComponent<TweenColor>();
                // Resets the foreground to opaque white so no tint left over from an earlier blink
                // remains.
                blinkingBar.color = new Color(1f,1f,1f,1f);
            }
            else
            {
                energyBar = energyBars[0];
                energyBar.eventReceiver = gameObject;
                blinkingBar = energyBar.foreground.GetComponent<UIFilledSprite>();
                blinkingBar.color = new Color(1f,1f,1f,1f);
                tweenColor = blinkingBar.cachedTransform.GetComponent<TweenColor>();
                
            }

        #endregion
        // Each run starts with a full bar; later values arrive through
        // HandleGamePlayerChangeEnergy.
        energyBar.sliderValue = 1;          
    }
     /// <summary>
     /// Receives the new energy value from the Game event and writes it to the active slider, which
     /// in turn triggers OnSliderChange.
     /// </summary>
     void HandleGamePlayerChangeEnergy ( float obj )
    {
        energyBar.sliderValue = obj;
    }

    public void PlayerChangeScore ( int value )
    {
        scores.AddScore( value );
    }
    void ShowBars (bool value)
    {
        NGUITools.SetActive(energyBar.gameObject, value);
    }
    void HideBars( )
    {
        gameObject.GetComponent<UIAnchor>().enabled = false;        
        if(energyBar.enabled) NGUITools.SetActive(energyBar.gameObject, false);
    }
    
    /// <summary>
    /// Used for both opening and closing the HUD. The phase, distance and strip state are cleared
    /// on both paths, so a later show always starts from an empty progress strip.
    /// </summary>
    public void ShowScreen( bool isShow)
    {
        _phaseCount = 0;
        IdeasShop.medicineShop = null;
        gameObject.active = isShow;
        if (!isShow)
        {
            helpTip.gameObject.SetActiveRecursively(false);
        }
        ActivateBoostsIcon(isShow);                              
        fruitBonusTip.SetEnableObject(isShow);
        
        sumLevelComplete = 0;
        metersAfterFourthStage = 0;
        fivestageShowed = false;
        ResetProgressBar();       
        if (isShow)
        {            
            // This must run before ShowBars, because StartGameScreen is what chooses energyBar.
            StartGameScreen();           
        }
        NGUITools.SetActive(missionTip.gameObject, isShow);
        btnPause.ShowPauseButton(isShow);
        ShowBars(isShow);
        if (isShow) scores.Activate();
        NGUITools.SetActive(scores.gameObject, isShow);
        if (isShow)
        {            
            // When the start tutorial is still due, the tip is shown first and the opening dog
            // animation is chained to its onFinished. Otherwise the animation plays at once.
            if (GameManager.tutorialManager.IsShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Start))
            {
                var item = GameManager.tutorialManager.tutorialData.GetTutorialItem(TutorialData.TutorialItem.TutorialTypes.Start);
                helpTip.ShowHelp(true, true, Localization.instance.Get("ttrl" + item.type.ToString()));
                helpTip.onFinished = ShowStartGameAnim;
            }
            else
            {
                ShowStartGameAnim();
            }

            // The loading screen calls OnFinishHideLoadingScreen on this object once it has
            // finished hiding.
            UIManager.loadingScreen.Hide(true, this.gameObject, "OnFinishHideLoadingScreen");
        }
    }

    /// <summary>
    /// Runs after the loading screen has gone. It counts one more display of the start tutorial,
    /// saves that count, and sets timeScale to 0 so the game stays stopped while the tip is up.
    /// </summary>
    void OnFinishHideLoadingScreen()
    {
        if (GameManager.tutorialManager.IsShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Start))
        {
            var item = GameManager.tutorialManager.tutorialData.GetTutorialItem(TutorialData.TutorialItem.TutorialTypes.Start);
            if(item != null)
            {
                item.currentCount ++;
                GameManager.tutorialManager.tutorialData.Save();
            }
            Time.timeScale = 0f;
        }
    }
    /// <summary>
    /// Every call adds one completed phase, whatever the value of enable, and recolours places 0
    /// through count-1 from runtimePhases in order. On the third call, for example, places 0 to 2
    /// are coloured and currStage ends up holding the name of runtimePhases[2].
    /// </summary>
    public void ShowProgressBar(bool enable)
    {        
        sumLevelComplete++;
        for (int i = 0; i < sumLevelComplete; i++)
        {            
            var phase = Game.instance.runtimePhases[i];
            places[i].gameObject.GetComponent<UISprite>().color = GetProgressLevelColor(phase.uiPhaseType);
        }
        NGUITools.SetActive(progressLevel, enable);
        // The fourth completion records the current distance for the fifth-stage check; any other
        // count sets it back to zero.
        if (sumLevelComplete == 4)
            metersAfterFourthStage = Game.player.distanceTraveled;
        else metersAfterFourthStage = 0;
    }
    /// <summary>
    /// Paints every place in the neutral colour and clears the stage name, so no sign from an
    /// earlier run can appear.
    /// </summary>
    void ResetProgressBar()
    {
        for (int i = 0; i < places.Length; i++)
        {
            places[i].gameObject.GetComponent<UISprite>().color = new Color(69 / 255f, 79 / 255f, 117 / 255f, 255f);
        }
        currStage = string.Empty;
    }
    /// <summary>
    /// Called once per completed phase while the panel slot is free. It shows the strip, moves the
    /// glow to the newest place and plays the one-sprite halfway animation with the stage name,
    /// then schedules the strip to hide.
    /// </summary>
    void BlinkBarGlow()
    {
        ShowProgressBar(true);       
        // sumLevelComplete - 1 is valid here because ShowProgressBar has just incremented it.
        barGlow.cachedTransform.localPosition = new Vector3(places[sumLevelComplete - 1].transform.localPosition.x, barGlow.cachedTransform.localPosition.y, barGlow.cachedTransform.localPosition.z);
        barGlow.enabled = true;
        barGlow.GetComponent<TweenColor>().Play(true);
        HalfpathFinished(currStage);
        StartCoroutine(StopBlinkingGlowLevel(4));
    }
    /// <summary>
    /// Turns the glow off after the given delay, slides the strip down 0.3 s later and deactivates
    /// it another 0.3 s after that. WaitForSeconds uses scaled time, so these waits do not advance
    /// while timeScale is 0.
    /// </summary>
    IEnumerator StopBlinkingGlowLevel(float time)
    {
        yield return new WaitForSeconds(time);
        barGlow.enabled = false;
        yield return new WaitForSeconds(0.3f);
        HideProgressBar();
        yield return new WaitForSeconds(0.3f);
        DisableProgressPanel();
    }
    /// <summary>
    /// The anchor is disabled first; otherwise it would hold the panel in place while
    /// SpringPosition moves it 40 units down.
    /// </summary>
    void HideProgressBar()
    {
        anchorProgressLevel.enabled = false;
        SpringPosition.Begin(progressLevel, new Vector3(progressLevel.transform.localPosition.x, progressLevel.transform.localPosition.y - 40, progressLevel.transform.localScale.z), 23);        
    }
    /// <summary>
    /// Re-enabling the anchor puts the panel back at its anchored position before the next time it
    /// is shown.
    /// </summary>
    void DisableProgressPanel()
    {
        anchorProgressLevel.enabled = true;
        progressLevel.SetActiveRecursively(false);
        barGlow.GetComponent<TweenColor>().enabled = false;
        springProgressPanel.enabled = false;
    }
    /// <summary>
    /// The HUD object is hidden while paused and shown again on resume. Deactivating a GameObject
    /// stops its coroutines, so resuming starts StopBlinkingGlowLevel again with a 2 s delay to
    /// finish hiding the progress strip. timeScale returns to 1 as the last step.
    /// </summary>
    public void Paused(bool isPaused)
    {
        gameObject.active = !isPaused;
        if(isPaused)
        {
            missionTip.ResetPos();
            GameManager.currentScreen = GameManager.UIScreenType.ScreenPause;
            isPause = true;
            Time.timeScale = 0f;
            pauseScreen.ShowHidePauseScreen();
            pauseScreen.GetComponent<CurrentMissionPanel>().ShowCurrentMissions();
            if(missionTip.isShowing)
            {
                missionTip.ResetPos();
            }
            topMenu.ShowTopMenu(isPause);
        }
        else
        {
            GameManager.currentScreen = GameManager.UIScreenType.ScreenPlayGame;
            isPause = false;
            topMenu.ShowTopMenu(isPause);
            btnPause.ShowPauseButton(true);
            if(helpTip.gameObject.active) StartCoroutine(helpTip.tutorTip.Hide());
            StartCoroutine(StopBlinkingGlowLevel(2f));
            Time.timeScale = 1f;
        }
                
    }
    /// <summary>
    /// The phase type is not used. If another panel holds the slot, the phase still counts toward
    /// the medicine shop but the strip is not advanced for it.
    /// </summary>
    void PlayerCompletePhase(Phase.UIPhaseType phaseType)
    {
        _phaseCount++;
        if(_currentPanelType == UIPanelTypes.None)
            BlinkBarGlow();
    }
    
    /// <summary>
    /// Icons are matched by sprite name: a boost used in this run is drawn opaque and an unused one
    /// at 0.3 alpha. The parent of the first icon is toggled as the container of all of them.
    /// </summary>
    public void ActivateBoostsIcon(bool activated)
    {
        hadFirstAid = false;
        boostsIcon[0].cachedTransform.parent.gameObject.SetActiveRecursively(activated);
        for(int i = 0; i < boostsIcon.Length; i++)
        {
            switch(boostsIcon[i].name)
            {
                case "armor":
                    if (Game.player.usedBoost[(int)BoostItem.BoostType.Armor]) boostsIcon[i].color = new Color(1, 1, 1, 1);
                    else boostsIcon[i].color = new Color(1, 1, 1, 0.3f);
                    break;
                case "drug":
                    drugIcon = boostsIcon[i];
                    // The drug icon lights up only when Medicine was used and MedicineChest was
                    // not. In that case it hides the firstAid icon. Otherwise hadFirstAid is set,
                    // and the firstAid case hides the drug icon, so only one of the two stays
                    // visible.
                    if (Game.player.usedBoost[(int)BoostItem.BoostType.Medicine] && !Game.player.usedBoost[(int)BoostItem.BoostType.MedicineChest])
                    {
                        boostsIcon[i].color = new Color(1, 1, 1, 1);
                        boostsIcon[i].cachedTransform.parent.FindChild("firstAid").gameObject.active = false;
                    }
                    else
                    {
                        boostsIcon[i].color = new Color(1, 1, 1, 0.3f);
                        hadFirstAid = true;
                    }
                    break;
                case "firstAid":
                    // This works only when the drug icon comes before firstAid in boostsIcon,
                    // because hadFirstAid is set while the drug case runs.
                    if (hadFirstAid)
                    {
                        boostsIcon[i].cachedTransform.parent.FindChild("drug").gameObject.active = false;
                    }
                    medicineIcon = boostsIcon[i];
                    if (Game.player.usedBoost[(int)BoostItem.BoostType.MedicineChest]) boostsIcon[i].color = new Color(1, 1, 1, 1);                    
                    else boostsIcon[i].color = new Color(1, 1, 1, 0.3f);
                    break;
                case "pepper":
                    if (Game.player.usedBoost[(int)BoostItem.BoostType.DoublePepper]) boostsIcon[i].color = new Color(1, 1, 1, 1);
                    else boostsIcon[i].color = new Color(1, 1, 1, 0.3f);
                    break;
                case "vitamins":
                    if (Game.player.usedBoost[(int)BoostItem.BoostType.FlavorEnhancer]) boostsIcon[i].color = new Color(1, 1, 1, 1);
                    else boostsIcon[i].color = new Color(1, 1, 1, 0.3f);
                    break;
                case "arrester":
                    if (Game.player.usedBoost[(int)BoostItem.BoostType.LightingConductor]) boostsIcon[i].color = new Color(1, 1, 1, 1);
                    else boostsIcon[i].color = new Color(1, 1, 1, 0.3f);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Each visible medicine icon is pulsed from 1.3 times its current scale back to that scale.
    /// When a tween finishes, its callback ShowStartScale dims the icons.
    /// </summary>
    public void DeactivateMedicineIcon()
    {
        if (drugIcon != null && drugIcon.gameObject.active)
        {
            twDrug.from = new Vector3(drugIcon.cachedTransform.localScale.x * 1.3f, drugIcon.cachedTransform.localScale.y * 1.3f, 1f);
            twDrug.to = new Vector3(drugIcon.cachedTransform.localScale.x, drugIcon.cachedTransform.localScale.y, 1f);
            twDrug.Play(true);
            twDrug.eventReceiver = gameObject;
            twDrug.callWhenFinished = "ShowStartScale";
        }
        if (medicineIcon != null && medicineIcon.gameObject.active)
        {
            twMedicine.from = new Vector3(medicineIcon.cachedTransform.localScale.x * 1.3f, medicineIcon.cachedTransform.localScale.y * 1.3f, 1f);
            twMedicine.to = new Vector3(medicineIcon.cachedTransform.localScale.x, medicineIcon.cachedTransform.localScale.y, 1f);
            twMedicine.Play(true);
            twMedicine.eventReceiver = gameObject;
            twMedicine.callWhenFinished = "ShowStartScale";
        }
    }
    /// <summary>
    /// Dims both medicine icons to 0.3 alpha, the same look as an unused boost.
    /// </summary>
    void ShowStartScale()
    {
        medicineIcon.color = new Color(1, 1, 1, 0.3f);
        drugIcon.color = new Color(1, 1, 1, 0.3f);
    }
        
    /// <summary>
    /// Frozen and Start tips are always shown in the first mode and stop time. Other tips appear
    /// only during an unpaused, started game. onFinished is cleared so that the opening-animation
    /// chain set in ShowScreen does not fire for these tips.
    /// </summary>
    void ShowHelpTip( string text, TutorialData.TutorialItem.TutorialTypes type)
    {
        if (type == TutorialData.TutorialItem.TutorialTypes.Frozen || type == TutorialData.TutorialItem.TutorialTypes.Start)
        {
            helpTip.enabled = true;
            helpTip.ShowHelp(true, true, text);
            helpTip.onFinished = null; 
            Time.timeScale = 0f;
        }
        else if(!isPause && GameOverManager.isGameStarted)
        {
            helpTip.ShowHelp(true, false, text);
            helpTip.onFinished = null;
            Time.timeScale = 0f;
        }
    }
    void BlinkingBar()
    {        
        tweenColor.Play(true);
    }
    /// <summary>
    /// Does nothing unless a blink is running. It then stops the tween and restores opaque white.
    /// </summary>
    void BlinkingOff()
    {
        if (isBlinking)
        {
            tweenColor.enabled = false;
            isBlinking = false;

            blinkingBar.color = new Color(1,1,1,1);
        }           
    }
    /// <summary>
    /// The decision uses the player's energyCoef, not the slider value. Below 0.3 blinking starts
    /// once; at or above 0.3 it stops. For example, 0.25 starts the blink, a later 0.2 changes
    /// nothing, and 0.3 ends it.
    /// </summary>
    void OnSliderChange()
    {
        if (Game.player == null)
            return;

        float energyBarPercentValue = Game.player.energyCoef;
        if (energyBarPercentValue < 0.3f)
        {
            if(!isBlinking)
            {
                isBlinking = true;                
                BlinkingBar();
            }

        }
        else
        {
            BlinkingOff();    
        }        
    }
    
    IEnumerator HideAddedEnergy()
    {
        yield return new WaitForSeconds(1);
    }
    
    /// <summary>
    /// Resets the per-run flags and frees the panel slot, so new animations can claim it.
    /// </summary>
    private void InitFields()
    {
        _dogGoodSoundIndex = 0;
        _dogBadSoundIndex = 0;
        _currentPanelType = UIPanelTypes.None;
        halfpathShowed = false;
        fivestageShowed = false;
        sumLevelComplete = 0;
        metersAfterFourthStage = 0;
        geyzerJumped = false;
        iconDone.gameObject.active = false;
    }
    /// <summary>
    /// Every dog animation follows this pattern: return if the slot is taken, activate the sprites,
    /// hook the delegates, restart the clip, and claim the slot as Dog. DogsAnimCompleteDelegate
    /// gives the slot back.
    /// </summary>
    private void ShowStartGameAnim()
    {
        if (_currentPanelType != UIPanelTypes.None) return;
        foreach (tk2dAnimatedSprite sprite in animStartGame)
        {
            sprite.gameObject.active = true;
            sprite.animationCompleteDelegate = DogsAnimCompleteDelegate;
            sprite.animationEventDelegate = DogAnimEventDelegate;
            sprite.StopAndResetFrame();
            sprite.Play(0);
        }
        _currentPanelType = UIPanelTypes.Dog;
    }
    private void PlayerRepairVehicle()
    {
        if (_currentPanelType != UIPanelTypes.None) return;
        foreach (tk2dAnimatedSprite sprite in animRepairVeh)
        {
            sprite.gameObject.active = true;
            sprite.animationCompleteDelegate = DogsAnimCompleteDelegate;
            sprite.animationEventDelegate = DogAnimEventDelegate;
            sprite.StopAndResetFrame();
            sprite.Play(0);
        }
        _currentPanelType = UIPanelTypes.Dog;
    }
    /// <summary>
    /// Each sprite plays the clip whose index matches its position in the array: sprite 0 plays
    /// clip 0, sprite 1 plays clip 1, and so on.
    /// </summary>
    private void PlayerTakeRocket()
    {
        if (_currentPanelType != UIPanelTypes.None) return;
        int i = 0;
        foreach (tk2dAnimatedSprite sprite in animTakeRocket)
        {
            sprite.gameObject.active = true;
            sprite.animationCompleteDelegate = DogsAnimCompleteDelegate;
            sprite.animationEventDelegate = DogAnimEventDelegate;
            sprite.StopAndResetFrame();
            sprite.Play(i);
            i++;
        }
        _currentPanelType = UIPanelTypes.Dog;
    }
    /// <summary>
    /// With a stage name (the phase-completion path) only the first sprite plays clip 0, and the
    /// sign is shown through frame events. With no name (the halfway-distance path) every sprite
    /// plays its own clip and the stage sign and icon are hidden.
    /// </summary>
    private void HalfpathFinished(string phase = "")
    {
        if (_currentPanelType != UIPanelTypes.None) return;
        if (!string.IsNullOrEmpty(phase))
        {
            animHalfpath[0].gameObject.active = true;
            animHalfpath[0].animationCompleteDelegate = DogsAnimCompleteDelegate;
            animHalfpath[0].animationEventDelegate = DogAnimEventDelegate;
            animHalfpath[0].StopAndResetFrame();
            animHalfpath[0].Play(0);
            _currentPanelType = UIPanelTypes.Dog;
        }
        else
        {
            int i = 0;
            foreach (tk2dAnimatedSprite sprite in animHalfpath)
            {
                sprite.gameObject.active = true;
                signStage.gameObject.active = false;
                iconDone.gameObject.active = false;
                sprite.animationCompleteDelegate = DogsAnimCompleteDelegate;
                sprite.animationEventDelegate = DogAnimEventDelegate;                
                sprite.StopAndResetFrame();
                sprite.Play(i);
                i++;
            }
            _currentPanelType = UIPanelTypes.Dog;
        }
    }
    /// <summary>
    /// Plays only on the first vertical-accelerator use of a run. If the slot is busy it returns
    /// before setting geyzerJumped, so a later use can still trigger the animation.
    /// </summary>
    private void PlayerUseVerticalAccelerator()
    {
        if (!geyzerJumped)
        {
            if (_currentPanelType != UIPanelTypes.None) return;
            animGeyzer.gameObject.active = true;
            animGeyzer.animationCompleteDelegate = DogsAnimCompleteDelegate;
            animGeyzer.animationEventDelegate = DogAnimEventDelegate;
            animGeyzer.StopAndResetFrame();
            animGeyzer.Play();
            geyzerJumped = true;
            _currentPanelType = UIPanelTypes.Dog;
        }
    }
    /// <summary>
    /// Pausing, tutorials and the progress strip are shut down before the slot check, so they
    /// happen even while another dog animation is playing.
    /// </summary>
    private void ShowDogAnimDeathPlayer()
    {
        btnPause.ShowPauseButton(false);
        GameManager.canPause = false;
        GameManager.tutorialManager.Disactivate();
        HideProgressBar();
        if (_currentPanelType != UIPanelTypes.None) return;
        animFacepalm.gameObject.active = true;
        animFacepalm.animationCompleteDelegate = DogsAnimCompleteDelegate;
        animFacepalm.animationEventDelegate = DogAnimEventDelegate;
        animFacepalm.StopAndResetFrame();
        animFacepalm.Play();
        _currentPanelType = UIPanelTypes.Dog;
    }
    private void ShowDogAnimFiveStage()
    {       
        if (_currentPanelType != UIPanelTypes.None) return;
        animFiveStage.gameObject.active = true;
        animFiveStage.animationCompleteDelegate = DogsAnimCompleteDelegate;
        animFiveStage.animationEventDelegate = DogAnimEventDelegate;
        animFiveStage.StopAndResetFrame();
        animFiveStage.Play();
        _currentPanelType = UIPanelTypes.Dog;
        // Clearing the recorded distance keeps the fifth-stage check from matching again.
        metersAfterFourthStage = 0;
    }

    /// <summary>
    /// Frames 12 and 36 carry the events that show and hide the stage sign. Sound events step the
    /// index before using it and wrap it to 0, so with three clips the order is 1, 2, 0, 1 and so
    /// on.
    /// </summary>
    private void DogAnimEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        if (frameNum == 12 && currStage != string.Empty && frame.eventInfo == "showCurrStage")
        {
            signStage.gameObject.active = true;
            iconDone.gameObject.active = true;
            signStage.text = currStage;
            ActiveAnimation.Play(iconDone, AnimationOrTween.Direction.Forward);
        }
        else if (frameNum == 36 && currStage != string.Empty && frame.eventInfo == "hideCurrStage")
        {
            signStage.text = string.Empty;
            signStage.gameObject.active = false;
            currStage = string.Empty;
            iconDone.gameObject.active = false;
        }
        
        if (frame != null && frame.eventInfo != null)
        {
            
            float volume = 1;
            AudioClip clipSound = null;
            if(Game.player != null)
            {
                if (frame.eventInfo == "PlayDogGoodSound")
                {
                    _dogGoodSoundIndex++;
                    if (_dogGoodSoundIndex >= Player.soundData.dogGoodTip.Length)
                    {
                        _dogGoodSoundIndex = 0;
                    }
                    
                    clipSound = Player.soundData.dogGoodTip[_dogGoodSoundIndex];
                    volume = Player.soundData.dogGoodTipVolume[_dogGoodSoundIndex];
                }
                else if (frame.eventInfo == "PlayDogBadSound")
                {
                    _dogBadSoundIndex ++;
                    if (_dogBadSoundIndex >= Player.soundData.dogBadTip.Length)
                    {
                        _dogBadSoundIndex = 0;
                    }
                    
                    clipSound = Player.soundData.dogBadTip[_dogBadSoundIndex];
                    volume = Player.soundData.dogBadTipVolume[_dogBadSoundIndex];
                }
                if (clipSound != null)
                {
                    Game.player.PlayClipOnce(clipSound, volume);
                }
            }
        }
    }
    /// <summary>
    /// Any sprite finishing its clip hides every animated sprite under the same parent, together
    /// with the stage sign and icon, and then frees the panel slot.
    /// </summary>
    private void DogsAnimCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {        
        signStage.gameObject.active = false;
        iconDone.gameObject.active = false;
        tk2dAnimatedSprite[] dogsSprites = sprite.transform.parent.GetComponentsInChildren<tk2dAnimatedSprite>();
        foreach (var dog in dogsSprites)
        {
            dog.gameObject.active = false;
        }
        _currentPanelType = UIPanelTypes.None;
    }

    /// <summary>
    /// The events are accessed through the Game type, so a handler left attached would keep calling
    /// into this destroyed component. Each subscription is removed here.
    /// </summary>
    void OnDestroy()
    {
        Game.PlayerChangeScore -= PlayerChangeScore;
        Game.PlayerChangeEnergy -= HandleGamePlayerChangeEnergy;
        Game.TipScreenShow -= ShowHelpTip;
        Game.PlayerCompletePhase -= PlayerCompletePhase;
        Game.PlayerNearDeath -= ShowDogAnimDeathPlayer;
        Game.PlayerRepairVehicle -= PlayerRepairVehicle;
        Game.PlayerTakeRocket -= PlayerTakeRocket;
        Game.PlayerUseVerticalAccelerator -= PlayerUseVerticalAccelerator;
        Game.PlayerCompleteMission -= ShowMissionTip;
        Game.PlayerGetFruitBonus -= PlayerGetFruitBonus;
        Game.MedicineShopShow -= MedicineShopShow;
    }
    #region UIPanels
    void SubscribeToUIPanelEvents()
    {
        Game.PlayerCompleteMission += ShowMissionTip;
        Game.PlayerGetFruitBonus += PlayerGetFruitBonus;
        Game.MedicineShopShow += MedicineShopShow;
    }
    /// <summary>
    /// Frees the panel slot and attaches the mission, fruit bonus and medicine shop handlers.
    /// </summary>
    void ActivateUIPanels()
    {
        _currentPanelType = UIPanelTypes.None;
        SubscribeToUIPanelEvents();
    }

    /// <summary>
    /// The shop is offered only after at least one phase has been completed since ShowScreen.
    /// </summary>
    void MedicineShopShow()
    {
        if(_phaseCount > 0) medicineShop.Show();
    }
    void HideDog()
    {
    }
    void HideBoostsAndFruitBonus()
    {
    }
    void HideMissionTip()
    {
    }
    void HideProgressView()
    {
    }
    
    bool IsShowPanel(UIPanelTypes newPanelType)
    {
        return true;
    }
    /// <summary>
    /// Runs when the slot is free or already holds a mission tip, so consecutive missions replace
    /// each other. The tip calls OnHideMissionTip on this object when it finishes, which frees the
    /// slot.
    /// </summary>
    void ShowMissionTip(MissionGroup.Mission mission)
    {
        if ((_currentPanelType == UIPanelTypes.MissionTip) || (_currentPanelType == UIPanelTypes.None))
        {
            if(!missionTip.gameObject.active)
            {
                NGUITools.SetActive(missionTip.gameObject, true);
            }
            missionTip.finishTarget = gameObject;
            missionTip.onFinishFunctionName = "OnHideMissionTip";
            missionTip.ShowMissionTip(mission);
            _currentPanelType = UIPanelTypes.MissionTip;
        }
    }
    void OnHideMissionTip()
    {
        _currentPanelType = UIPanelTypes.None;
    }
    /// <summary>
    /// The plain and _ice versions of a fruit share one emitter; an unlisted type plays nothing.
    /// The emitter is placed on the energy bar's icon child, one unit closer in z, and only when
    /// that child exists.
    /// </summary>
    void PlayFruitEffect(FoodSettings.FoodTypes foodType, int count)
    {
        GameObject emitter = null;
        switch (foodType)
        {
            case FoodSettings.FoodTypes.Apple:
            case FoodSettings.FoodTypes.Apple_ice:
                emitter = fruitBonusEmitters[0];
                break;
            case FoodSettings.FoodTypes.Banana:
            case FoodSettings.FoodTypes.Banana_ice:
                emitter = fruitBonusEmitters[1];
                break;
            case FoodSettings.FoodTypes.Blackberry:
            case FoodSettings.FoodTypes.Blackberry_ice:
                emitter = fruitBonusEmitters[2];
                break;
            case FoodSettings.FoodTypes.Cherry:
            case FoodSettings.FoodTypes.Cherry_ice:
                emitter = fruitBonusEmitters[3];
                break;
            case FoodSettings.FoodTypes.Orange:
            case FoodSettings.FoodTypes.Orange_ice:
                emitter = fruitBonusEmitters[4];
                break;
            case FoodSettings.FoodTypes.Watermelon:
            case FoodSettings.FoodTypes.Watermelon_ice:
                emitter = fruitBonusEmitters[5];
                break;            
        }
        if (emitter != null)
        {
            Transform sprite = energyBar.transform.FindChild("icon");
            if (sprite != null)
            {
                emitter.transform.position = new Vector3(sprite.position.x, sprite.position.y, sprite.position.z - 1);
                emitter.SetActiveRecursively(true);  
          
                var emitters = emitter.GetComponentsInChildren<ParticleEmitter>();
                Stone.Util.CallEmitForEmmiters(emitters);
            }            
        }
    }
    void PlayerGetFruitBonus( FoodSettings.FoodTypes foodType, int count )
    {
        PlayFruitEffect(foodType, count);
    
    }
    
    /// <summary>
    /// Restarts the HUD for a new run without going through ShowScreen. InitFields must run before
    /// ShowStartGameAnim, because that method returns early while the slot is taken.
    /// </summary>
    public void ResetUIPanels ()
    {
        topMenu.startGameManager.PlayerChangeThought(Game.ChangeThoughtSource.ThoughtObject, 0);
        PlayerChangeScore(0);
        fruitBonusTip.Reset();
        missionTip.ResetPos();
        ActivateBoostsIcon(true);
        InitFields();
        ShowStartGameAnim();
        ResetProgressBar();
    }
    #endregion
    
}
