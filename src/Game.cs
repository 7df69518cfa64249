/*
 * Runs one play session of a side-scrolling level: SetGame seeds randomness, orders the phases,
 * then sets up the camera, background, first phase, player, optional HUD and bonus manager before
 * firing GameStart. On each physics step FixedUpdate advances the player, moves the camera,
 * updates every generated phase, appends the next phase once the last one is ending, and updates
 * the background and tutorial. The camera follows the player with speed-dependent zoom and a
 * reference height interpolated between two ground points. Static pools and cache transforms
 * recycle grounds, renderables, meshes and effects between sessions, and static events with
 * null-checked Trigger methods broadcast gameplay moments to any listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using Stone;
using System.Linq;
using Random = UnityEngine.Random;

public partial class Game : MonoBehaviour
{
	public const string GameName = "AroundTheWorld";

	/// <summary>
	/// Assigned to Random.seed at the start of every SetGame, before the phase order is built, so
	/// the same value gives the same sequence of Unity random numbers from that point on.
	/// </summary>
	public static int RandomSeed = 0;
	public Phase[] phases;
	public Phase endPhase;
	public bool NotRandom = false;
	/// <summary>
	/// Phase order for this session: the configured phases, shuffled or copied, plus endPhase in
	/// the extra last slot; _phaseIndex walks through it.
	/// </summary>
	private Phase[] _runtimePhases;
	public float cameraDampTime = 0.2f;
	
	private static float _cameraPosX;
	private static float _cameraPosY;
	private static float _cameraDeltaX;
	private static float _cameraDeltaY;
	/// <summary>
	/// SmoothDamp velocity state for the camera's x and y, carried from one camera update to the
	/// next; zVelocity plays the same role for depth.
	/// </summary>
	private Vector3 velocity = Vector3.zero;
	
	private float _currentScale;
	private bool _touched;
	private Vector3 _updateCameraVelocity;
	/// <summary>
	/// Largest camera x reached so far; the target position is clamped to it so the camera never
	/// scrolls back left.
	/// </summary>
	private float _cameraLastX;
	private bool _needCameraUpdate;
	/// <summary>
	/// Time.time of the previous camera calculation, used as the SmoothDamp delta time.
	/// </summary>
	private float _lastTime;
	/// <summary>
	/// Serves as both the camera's last computed position (read as the starting point) and the
	/// output of _calculateTargetCameraPosition.
	/// </summary>
	private Vector3 _newCameraPositionForUpdate;

	/// <summary>
	/// Index of the next slot of _runtimePhases to generate; it is only reset by ClearEditor, not
	/// by SetGame.
	/// </summary>
	private int _phaseIndex;
	private Phase _nextPhase;
	public GameState State;

	private float _cameraMinZDistance;
	private float _cameraMaxZDistance;
	public Difficulty difficulty;
	public Difficulty[] difficulties;
	private float _referenceHeight;
	/// <summary>
	/// Endpoints of the segment along which GetPlayHeight interpolates the reference height; point1
	/// is moved forward to the middle of the next ground whenever the player passes it.
	/// </summary>
	public Vector3 _cameraPoint0, _cameraPoint1;

	/// <summary>
	/// Incremented by RandomizeVersion on each SetGame, so each session gets a new number.
	/// </summary>
	public static int RuntimeVersion = 0;

	public static Player player;
	public static HUD hud;
	public static Camera mainCamera;
	public static Transform cameraTransform;
	internal static BackgroundManager backgroundManager;

	private PhaseGenerated _lastGeneratedPhase;
	/// <summary>
	/// Every phase added by _addPhase, in generation order; RefreshCalculatedLength relies on it
	/// matching the front of _runtimePhases.
	/// </summary>
	private readonly List<PhaseGenerated> _phasesGenerated = new List<PhaseGenerated>();

	private static Game _instance;
	internal static Transform _effectsCacheTransform;
	internal static Transform _groundCacheTransform;
	internal static Transform _entityCacheTransform;

	/// <summary>
	/// Shared across sessions; meshes are cleared in ReturnMeshToCache before going back into the
	/// pool.
	/// </summary>
	internal static readonly ResourcePool<Mesh> meshPool = new ResourcePool<Mesh>(() => new Mesh(), 16);
	internal static ResourcePool<GameObject> groundPool;
	internal static ResourcePool<GameObject> renderableObjectPool;

	internal static GameObject LoadCube;

	private float _length;

	/// <summary>
	/// Every event below is static, so a handler stays subscribed across Game instances until it
	/// removes itself; each Trigger method does nothing when there are no subscribers, and an
	/// exception thrown by one handler keeps the later handlers from running.
	/// </summary>
	public static event System.Action<Player.VehicleType, Player.VehicleType> PlayerChangeVehicle;
	public static void TriggerPlayerIsFrosenAndTakeFrosenFruit() {
		if (PlayerIsFrosenAndTakeFrosenFruit != null) PlayerIsFrosenAndTakeFrosenFruit();
	}
	public static void TriggerPlayerTakeVehicle(Player.VehicleType oldVehicle, Player.VehicleType newVehicle) { if( PlayerChangeVehicle != null ) PlayerChangeVehicle(oldVehicle, newVehicle); }

	public static event System.Action<string> PlayerOpenMenu;
	public static void TriggerPlayerOpenMenu( string menuName ) { if( PlayerOpenMenu != null ) PlayerOpenMenu(menuName); }

	public static event System.Action<Phase.UIPhaseType> PlayerDeadInPhase;
	public static void TriggerPlayerDeadInPhase(Phase.UIPhaseType type) { if( PlayerDeadInPhase != null ) PlayerDeadInPhase(type); }

	public static event System.Action PlayerRunGame;
	public static void TriggerPlayerRunGame() { if( PlayerRunGame != null ) PlayerRunGame(); }

	public static event System.Action<int, int> PlayerTakeThoughtCluster;
	public static void TriggerPlayerTakeThoughtCluster( int take, int overal ) { if( PlayerTakeThoughtCluster != null ) PlayerTakeThoughtCluster(take, overal); }

	public static event System.Action<string> PlayerUseConsumableItem;
	public static void TriggerPlayerUseConsumableItem(string itemName) { if (PlayerUseConsumableItem != null) PlayerUseConsumableItem(itemName); }

	public static event System.Action PlayerTakeRank;
	public static void TriggerPlayerTakeRank() { if (PlayerTakeRank != null) PlayerTakeRank(); }


	public static event System.Action PlayerReturnControl;
	public static void TriggerPlayerReturnControl() { if( PlayerReturnControl != null ) PlayerReturnControl(); }

	public static event System.Action PlayerGoingToStratosphere;
	public static void TriggerPlayerGoingToStratosphere() { if( PlayerGoingToStratosphere != null ) PlayerGoingToStratosphere(); }

	public static event System.Action<int> PlayerBuyUpgrade;
	public static void TriggerPlayerBuyUpgrade(int cost) { if(PlayerBuyUpgrade != null) PlayerBuyUpgrade(cost); }

	public static event System.Action PlayerJumpAtPogo;
	public static void TriggerPlayerJumpAtPogo() { if( PlayerJumpAtPogo != null ) PlayerJumpAtPogo(); }

	public static event System.Action PlayerThunderAbsorption;
	public static void TriggerPlayerThunderAbsorption() { if( PlayerThunderAbsorption != null ) PlayerThunderAbsorption(); }

	public static event System.Action PlayerIsFrosenAndTakeFrosenFruit;

	public static event System.Action<int> PlayerGetOverallScores;
	public static void TriggerPlayerGetOverallScores(int value) { if (PlayerGetOverallScores != null) PlayerGetOverallScores(value); }

	public static event System.Action<RealMoneyShopItem> PlayerBuyInIdeaShop;
	public static void TriggerPlayerBuyInIdeaShop(RealMoneyShopItem item) { if (PlayerBuyInIdeaShop != null) PlayerBuyInIdeaShop(item); }

	public static event System.Action<string> PlayerReceivedAchievement;
	public static void TriggerPlayerReceivedAchievement(string item) { if (PlayerReceivedAchievement != null) PlayerReceivedAchievement(item); }

	public static event System.Action<string, int> PlayerBuyBoost;
	public static void TriggerPlayerBuyBoost(string item, int count) { if (PlayerBuyBoost != null) PlayerBuyBoost(item, count); }


	public static event System.Action<bool> PlayerRestartStory;
	public static void TriggerPlayerRestartStory(bool beforeCompleteGame) { if (PlayerRestartStory != null) PlayerRestartStory(beforeCompleteGame); }

	public static event System.Action PlayerQuitFromIdiaShopWithoutBuy;
	public static void TriggerPlayerQuitFromIdiaShopWithoutBuy() { if (PlayerQuitFromIdiaShopWithoutBuy != null) PlayerQuitFromIdiaShopWithoutBuy(); }

	public static event System.Action PlayerPostToFacebook;
	public static void TriggerPlayerPostToFacebook() { if (PlayerPostToFacebook != null) PlayerPostToFacebook(); }

	public static event System.Action PlayerPostToTwitter;
	public static void TriggerPlayerPostToTwitter() { if (PlayerPostToTwitter != null) PlayerPostToTwitter(); }

	/// <summary>
	/// GameStart is fired at the end of SetGame, after the phases, player and HUD exist, so
	/// handlers can use Game.player and Game.hud.
	/// </summary>
	public static event GameEvent GameStart;
	public static event GameEvent GameOver;
	public delegate void GameEvent();
	public static void TriggerGameStart()
	{
		if (GameStart != null) GameStart();
	}
	public static void TriggerGameOver() { if( GameOver != null ) GameOver(); }

	public static event System.Action PlayerRepairVehicle;
	public static void TriggerPlayerRepairVehicle() { if( PlayerRepairVehicle != null ) PlayerRepairVehicle(); }

	public static event System.Action PlayerDestroyTornadoOut;
	public static void TriggerPlayerDestroyTornadoOut() { if (PlayerDestroyTornadoOut != null)PlayerDestroyTornadoOut(); }

	public static event System.Action PlayerAccelerateTornadoIn;
    public static void TriggerPlayerAccelerateTornadoIn() { if (PlayerAccelerateTornadoIn != null)PlayerAccelerateTornadoIn(); }


	public static event System.Action<bool> PlayerConstructFlyMachine;
	public static void TriggerPlayerChangeFlyMachine(bool isGoodMachine)
    {
        if (PlayerConstructFlyMachine != null) PlayerConstructFlyMachine(isGoodMachine); 
    }

	public static event System.Action<	bool, int > PlayerTakeIdeaClaster;
	/// <summary>
	/// The source value tells listeners whether thought changed from a collected object or one of
	/// the shops; see ChangeThoughtSource.
	/// </summary>
	public static event System.Action<ChangeThoughtSource, int> PlayerChangeThought;
	public static void TriggerPlayerChangeThought( ChangeThoughtSource changeThoughtSource, int value ) { if( PlayerChangeThought != null ) PlayerChangeThought(changeThoughtSource, value); }

	public static event System.Action PlayerFly;
	public static void TriggerPlayerFly() {  if( PlayerFly != null ) PlayerFly(); }

	public static event System.Action PlayerRide;
	public static void TriggerPlayerRide() { if( PlayerRide != null ) PlayerRide(); }

    public static event System.Action<BaseObstacle> PlayerFlyObstacleCollision;
    public static void TriggerPlayerFlyObstacleCollision(BaseObstacle flyObstacle){ if(PlayerFlyObstacleCollision != null) PlayerFlyObstacleCollision(flyObstacle); }

    public static event System.Action<BaseObstacle> PlayerGroundObstacleCollision;
    public static void TriggerPlayerGroundObstacleCollision(BaseObstacle baseObstacle){ if(PlayerGroundObstacleCollision != null) PlayerGroundObstacleCollision(baseObstacle); }

	public static event System.Action<float> PlayerChangeEnergy;
	public static void TriggerPlayerChangeEnergy( float energyPercent ) { if( PlayerChangeEnergy != null ) PlayerChangeEnergy(energyPercent); }
	
	public static event System.Action<int> PlayerChangeMissionCurrentCount;
	public static void TriggerPlayerChangeMissionCurrentCount( int index ) { if (PlayerChangeMissionCurrentCount != null) PlayerChangeMissionCurrentCount(index); }
	
	public static event System.Action<int> PlayerChangeMissionStartCount;
	public static void TriggerPlayerChangeMissionStartCount( int index ) { if( PlayerChangeMissionStartCount != null ) PlayerChangeMissionStartCount(index); }

	public static event System.Action PlayerTakeRocket;
	public static void TriggerPlayerTakeRocket() { if( PlayerTakeRocket != null ) PlayerTakeRocket(); }


	public static event System.Action PlayerLoseRocket;
	public static void TriggerPlayerLoseRocket() { if( PlayerLoseRocket != null ) PlayerLoseRocket(); }

	public static void TriggerPlayerTakeIdeaClaster( bool isTakeAll, int count ) { if( PlayerTakeIdeaClaster != null ) PlayerTakeIdeaClaster(isTakeAll, count); }

	public static event System.Action<float> PlayerChangeTravelDistance;
	public static void TriggerPlayerChangeTravelDistance( float deltaDistance ) { if( PlayerChangeTravelDistance != null ) PlayerChangeTravelDistance(deltaDistance); }

    public static event System.Action PlayerAssemblyRocket;
	public static void TriggerPlayerAssemblyRocket() { if( PlayerAssemblyRocket != null ) PlayerAssemblyRocket(); }

	public static event System.Action<TakeObject> PlayerTakeObject;
	public static void TriggerPlayerTakeObject( TakeObject takeObject ) { if( PlayerTakeObject != null ) PlayerTakeObject(takeObject); }

	public static event System.Action PlayerTakeGear;
	public static void TriggerPlayerTakeGear()	{ if( PlayerTakeGear != null ) PlayerTakeGear(); }

	public static event System.Action<Phase.UIPhaseType> PlayerCompletePhase;
	public static event System.Action<int, FoodSettings.FoodTypes> PlayerTakeFood;
	public static event System.Action PlayerCompleteGame;
	public static event System.Action PlayerCompleteGoodQTE;
	public static event System.Action PlayerCompleteBadQTE;
	public static event System.Action PlayerRideOnTractorOrVacIn;
	public static event System.Action PlayerRideOnTractorOrVacOut;
	public static event System.Action PlayerUnusualTornadoEffectOut;
	public static event System.Action PlayerUseVerticalAccelerator;
	public static event System.Action PlayerMakeUniqueScreenShot;
	public static event System.Action<MissionGroup.Mission> PlayerCompleteMission;
	public static event System.Action<float> PlayerChangeHeight;
	public static event System.Action PlayerTakePepper;
	public static void TriggerPlayerCompletePhase(Phase.UIPhaseType phaseType) { if( PlayerCompletePhase != null ) PlayerCompletePhase(phaseType); }
		public static void TriggerPlayerCompleteGame() { if( PlayerCompleteGame != null ) PlayerCompleteGame(); }
		public static void TriggerPlayerTakeFood(int value, FoodSettings.FoodTypes foodType) { if( PlayerTakeFood != null ) PlayerTakeFood(value, foodType); }
		public static void TriggerPlayerCompleteGoodQTE() { if( PlayerCompleteGoodQTE != null ) PlayerCompleteGoodQTE(); }
		public static void TriggerPlayerCompleteBadQTE() { if( PlayerCompleteBadQTE != null ) PlayerCompleteBadQTE(); }
		public static void TriggerPlayerRideOnTractorOrVacIn() { if( PlayerRideOnTractorOrVacIn != null ) PlayerRideOnTractorOrVacIn(); }
		public static void TriggerPlayerRideOnTractorOrVacOut() { if( PlayerRideOnTractorOrVacOut != null ) PlayerRideOnTractorOrVacOut(); }
		public static void TriggerPlayerUnusualTornadoEffectOut() { if( PlayerUnusualTornadoEffectOut != null ) PlayerUnusualTornadoEffectOut(); }
		public static void TriggerPlayerUseVerticalAccelerator() { if( PlayerUseVerticalAccelerator != null ) PlayerUseVerticalAccelerator(); }
		public static void TriggerPlayerMakeUniqueScreenShot() { if( PlayerMakeUniqueScreenShot != null ) PlayerMakeUniqueScreenShot(); }
		public static void TriggerPlayerCompleteMission(MissionGroup.Mission mission) { if( PlayerCompleteMission != null ) PlayerCompleteMission(mission); }
		public static void TriggerPlayerChangeHeight(float percent) { if( PlayerChangeHeight != null ) PlayerChangeHeight(percent); }
		public static void TriggerPlayerChangeScore(int value) { if( PlayerChangeScore != null ) PlayerChangeScore(value); }
		public static void TriggerMedicineShopShow() { if( MedicineShopShow != null ) MedicineShopShow(); }
		public static void TriggerResultScreenShow() { if( ResultScreenShow != null ) ResultScreenShow(); }
		public static void TriggerPlayerSwingStick() { if( PlayerSwingStick != null ) PlayerSwingStick(); }
		public static void TriggerPlayerDestroyFlyObstacle() { if( PlayerDestroyFlyObstacle != null ) PlayerDestroyFlyObstacle(); }
		public static void TriggerPlayerDestroyGroundObstacle() { if( PlayerDestroyGroundObstacle != null ) PlayerDestroyGroundObstacle(); }
		public static void TriggerPlayerDestroyTornado() { if( PlayerDestroyTornado != null ) PlayerDestroyTornado(); }
		public static void TriggerPlayerStartQTE() { if( PlayerStartQTE != null ) PlayerStartQTE(); }
		public static void TriggerPlayerTakePepper() { if(PlayerTakePepper != null) PlayerTakePepper(); }
        public static event System.Action<int> PlayerChangeScore;
        public static event System.Action PlayerSwingStick;
        public static event System.Action PlayerDestroyFlyObstacle;
        public static event System.Action PlayerDestroyGroundObstacle;
        public static event System.Action PlayerDestroyTornado;
        public static event System.Action PlayerGeyserKillerCollision;
		public static event System.Action PlayerVolkanoKillerCollision;
        public static event System.Action PlayerStartQTE;

	public static event System.Action ResultScreenShow;

	public static event System.Action MedicineShopShow;

	public static event System.Action RateWindowOnClickRate;
	public static void TiggerRateWindowOnClickRate() { if( RateWindowOnClickRate != null ) RateWindowOnClickRate(); }

	public static event System.Action RateWindowOnClickCancel;
	public static void TiggerRateWindowOnClickCancel() { if( RateWindowOnClickCancel != null ) RateWindowOnClickCancel(); }

	public static event System.Action RateWindowOnClickRemindMeLater;
	public static void TriggerRateWindowOnClickRemindMeLater() { if( RateWindowOnClickRemindMeLater != null ) RateWindowOnClickRemindMeLater(); }

	public static event System.Action<string, TutorialData.TutorialItem.TutorialTypes> TipScreenShow;
	public static void TriggerTipScreenShow(string obj, TutorialData.TutorialItem.TutorialTypes type) {  if( TipScreenShow != null )  TipScreenShow(obj, type); }

	public static event System.Action TipScreenHide;
	public static void TriggerTipScreenHide() {  if( TipScreenHide != null )  TipScreenHide(); }

	public static event System.Action PlayerNearDeath;
	public static void TriggerPlayerGeyserKillerCollision() { if( PlayerGeyserKillerCollision != null ) PlayerGeyserKillerCollision(); }
    public static void TriggerPlayerVolkanoKillerCollision() {  if( PlayerVolkanoKillerCollision != null ) PlayerVolkanoKillerCollision(); }

    public static void TriggerPlayerNearDeath() { if (PlayerNearDeath != null) PlayerNearDeath(); }
	public static event System.Action<FoodSettings.FoodTypes, int> PlayerGetFruitBonus;
	public static void TriggerPlayerGetFruitBonus(FoodSettings.FoodTypes foodType, int count) { if( PlayerGetFruitBonus != null ) PlayerGetFruitBonus(foodType, count); }
	private static BonusActionManager _bonusActionManager;
    public static event System.Action<BonusAction> PlayerSequenceItemCollected;
	public static void OnPlayerSequenceItemCollected(BonusAction bonusAction) { if( PlayerSequenceItemCollected != null ) PlayerSequenceItemCollected(bonusAction); }

	public CameraData cameraData;

	public bool isSetHUD = false;

	/// <summary>
	/// Read-only view of the session's phase order; null until SetGame runs.
	/// </summary>
	public Phase[] runtimePhases
	{
		get { return _runtimePhases; }
	}

	/// <summary>
	/// Linear mapping from altitude to camera size, e.g. a maximum altitude of 26.5 gives 20 +
	/// (26.5 - 1.5) / 2.5 = 30.
	/// </summary>
	private static float _calculateCameraOrthographicSize( float playerAltitude )
	{
		return 20.0f + (playerAltitude - 1.5f) / 2.5f;
	}

	public bool isWeatherEnabled
	{
		get { return true; }
	}

	private float zVelocity;

	/// <summary>
	/// Player input and visuals run per rendered frame; the level and camera advance in
	/// FixedUpdate.
	/// </summary>
	private void Update()
	{
		_needCameraUpdate = true;
		player.PlayerUpdate();
	}

	/// <summary>
	/// The player's physics step runs first so the camera and phases react to its new position in
	/// the same step.
	/// </summary>
	private void FixedUpdate() 
	{
		player.PlayerFixedUpdate();
		_levelUpdate();
	}

	/// <summary>
	/// Order matters: the camera is placed from the player's current position, then phases update,
	/// and only after that is a new phase appended if the last one reports it is ending and another
	/// phase remains.
	/// </summary>
	private void _levelUpdate()
	{
		if (player.linkedCamera)
		{
			_updateGameCamera();
		}

		for (int i = 0; i < PhasesGenerated.Count; ++i)
		{
			PhasesGenerated[i].UpdatePhase();
		}

		if (_lastGeneratedPhase.IsEnding && _nextPhase)
		{
			_addPhase(_nextPhase);
		}

		backgroundManager.UpdateBackground();

		if(!GameManager.tutorialManager.IsEnded)
		{
			GameManager.tutorialManager.TutorialUpdate();
		}
	}

	private Vector3 _playLayerFrustrumSize;
	private Ground _cameraGround1;
	/// <summary>
	/// When the player passes _cameraPoint1, looks up the ground just beyond the end of the current
	/// camera ground (or of the player's own ground if the player is already past it); the 0.5
	/// offset lands the lookup inside the next ground. That ground's middle becomes the new point1
	/// and the old point1, moved to the player's x, becomes point0.
	/// </summary>
	private void _updateGameCamera()
	{
		Vector3 playerPosition = player.transform.position;
		if (playerPosition.x > _cameraPoint1.x)
		{
			Vector3 newCameraPoint1 = new Vector3();
			Vector3 newCameraPoint1TotalNormal = new Vector3();
			PhaseGenerated phaseGenerated;
			StageGenerated stageGenerated;

			float xOffset;
			if(playerPosition.x > _cameraGround1.EndPoint.x)
			{
				xOffset = player.ground.EndPoint.x + 0.5f;
			}
			else
			{
				xOffset = _cameraGround1.EndPoint.x + 0.5f;
			}

			Ground newCameraGround1 = GetGroundPositionAndNormalAt( xOffset, ref newCameraPoint1, ref newCameraPoint1TotalNormal, 
			                                                       out phaseGenerated, out stageGenerated, true );
			if( newCameraGround1 )
			{
				// Getting the same ground back means the lookup did not advance; the points are
				// left unchanged and an error is logged.
				if (!ReferenceEquals(newCameraGround1, _cameraGround1))
				{
					_cameraGround1 = newCameraGround1;
					_cameraPoint0 = _cameraPoint1;
					_cameraPoint0.x = playerPosition.x;
					_cameraPoint1 = newCameraGround1.MiddlePoint;
				}
				else
				{
					Debug.LogError("Неправильный расчёт конечной земли");
				}
			}
		}
		
		// Refreshed every step, since the reference height depends on the player's x along the
		// point0-point1 segment.
		_referenceHeight = GetPlayHeight(playerPosition.x);
		
		_calculateTargetCameraPosition(ref _newCameraPositionForUpdate);
	}

	/// <summary>
	/// Computes and applies the camera target. Speed sets the zoom: velocityOffset = min(1, speed /
	/// 100), so speed 50 gives 0.5. With distances 20..40 and zoom 0.5 the base size is 30; if the
	/// player's horizontal viewport position lerps to 0.25, the size becomes 30 / (1 - 0.25) = 40
	/// and the camera x sits at player.x + 40 * (0.5 - 0.25) = player.x + 10, keeping the player a
	/// quarter of the way across.
	/// </summary>
	private void _calculateTargetCameraPosition( ref Vector3 result )
	{
		Vector3 playerPosition = player.transform.position;
		Vector3 cameraPosition = _newCameraPositionForUpdate;

		// Capped at 1, so any speed of 100 or more gives the widest zoom and fastest layout.
		float velocityOffset = Mathf.Min( 1f, player.horizontalVelocity / 100f );

		// На сколько мы приближаемся
		float newScale = velocityOffset != _currentScale ? _currentScale.LerpTill( 0.1f, velocityOffset ) : _currentScale;

		// Faster movement moves the player's anchor from playerPositionXSlow toward
		// playerPositionXFast in viewport units.
		float playerPositionX = Mathf.Lerp( cameraData.playerPositionXSlow, cameraData.playerPositionXFast, velocityOffset );

		// Положение игрока в высоте холста
		float viewPortPlayerPosYNormalized = Mathf.Clamp( ( playerPosition.y - _referenceHeight ) / cameraData.playerReferenceHeight, 0f, 1f );
		// Height above the reference height is normalised by playerReferenceHeight and clamped to
		// 0..1, then mapped to a vertical viewport position between the bottom and top limits.
		float viewPortPlayerPosY = Mathf.Lerp( cameraData.playerPositionYBottom, cameraData.playerPositionYUp, viewPortPlayerPosYNormalized );

		// Получаем camera.orthographicSize из вычисленной высоты отображения
		float newOrthographicSize = Mathf.Lerp( cameraData.minimumForwardDistance, cameraData.maximumForwardDistance, newScale ) * ( 1f / ( 1f - playerPositionX ) );

		// x is the width derived from the zoom; y is scaled by the screen's height/width ratio,
		// e.g. 40 * 1080 / 1920 = 22.5 on a 1920x1080 screen.
		_playLayerFrustrumSize.x = newOrthographicSize;
		_playLayerFrustrumSize.y = newOrthographicSize * ( ( float ) Screen.height / ( float ) Screen.width );

		// Converts the frustum width into the depth the perspective camera needs to show that
		// width.
		float newZDistance = Util.CalculateZDistance( newOrthographicSize );

		{
			// Stores the raw speed factor; the next call's zoom is derived starting from this
			// value.
			_currentScale = velocityOffset;

			float cameraPlayerHeight;

			float heightA = playerPosition.y;

			if (viewPortPlayerPosY < 0 || viewPortPlayerPosY > 1)
			{
				Debug.LogError("viewPortPlayerPosY" + viewPortPlayerPosY);
			}

			// Взять Z расстояние камеры
			
			Vector3 cameraPlayerHeightPoint = mainCamera.ViewportToWorldPoint(new Vector3(playerPositionX, viewPortPlayerPosY, player.ViewportPosition.z));
			
			// Offset between the camera and the world point at the desired viewport position;
			// added to the player's height it gives the camera y that puts the player at that
			// viewport height, measured with the camera as it currently is.
			float cameraPlayerHeightDif = cameraPosition.y - cameraPlayerHeightPoint.y;
			cameraPlayerHeight = heightA + cameraPlayerHeightDif;
			
			Vector3 position = new Vector3( playerPosition.x + newOrthographicSize * ( 0.5f - playerPositionX ), cameraPlayerHeight, -newZDistance );

			// Ведет себя не корректно когда меняем темп махинами
			// В случае когда танк выше потолка, мы так же тормозит
			if( position.x < _cameraLastX )
				position.x = _cameraLastX;

			_cameraLastX = position.x;

			Vector3 delta = position - cameraPosition;
			
			float startTime = Time.time;
			// With cameraDampTime 0.2 the x and y of the step toward the target are scaled by 2
			// and added again, so the damped target lies three times the raw step ahead of the
			// current position; z is unchanged.
			position += new Vector3(delta.x * cameraDampTime * 10 , delta.y * cameraDampTime * 10, 0);
			// Tiny moves (squared distance up to 0.001) snap straight to the target instead of
			// smoothing.
			if ((position - cameraPosition).sqrMagnitude > 0.001f)
			{
				result = Vector3.SmoothDamp(cameraPosition, position, ref velocity, cameraDampTime, Mathf.Infinity, startTime - _lastTime);
				// Depth has its own SmoothDamp with a fixed 3-second smoothing time, so zoom
				// changes lag behind position changes.
				float newZDistanceSmooth = Mathf.SmoothDamp( cameraPosition.z, position.z, ref zVelocity, 3.0f );
                // Once the player has won, is dying or has died, depth is frozen at the camera's
                // current z.
                if (player.win || player.dying || player.died)
				{
					result.z = mainCamera.transform.position.z;
				}
				else
				{
					result.z = newZDistanceSmooth;
				}
			}
			else
			{
				result = position;
			}
			_lastTime = startTime;
			_needCameraUpdate = false;
		}


		// The camera transform is written here as well as returned through result, so callers need
		// not apply it.
		cameraTransform.position = result;
	}

	/// <summary>
	/// Appends one phase: starts its music, places it at the previous phase's end mark (or at the
	/// origin for the first phase, which also starts the background from its first stage), gives it
	/// the difficulty at the same index if one is configured, generates its stages and advances
	/// _nextPhase.
	/// </summary>
	private void _addPhase( Phase phase )
	{
		if (phase.music && GameManager.musicManager != null)
			GameManager.musicManager.PlayNoise(phase.music);

		Vector3 previousPhaseEndPoint;

		if( _lastGeneratedPhase )
		{
			previousPhaseEndPoint = _lastGeneratedPhase.MainEndPointMark;
		}
		else
		{
			previousPhaseEndPoint = new Vector3( );
			backgroundManager.StartFromStage( phase.stages[ 0 ] );
		}

		// Named with the running index; ClearEditor later finds these children by the
		// PhaseGenerated prefix.
		var phaseGameObject = new GameObject( "PhaseGenerated_" + _phaseIndex );
		phaseGameObject.transform.parent = transform;

		_lastGeneratedPhase = phaseGameObject.AddComponent< PhaseGenerated >( );
		_lastGeneratedPhase.phase = phase;
		_lastGeneratedPhase.transform.position = previousPhaseEndPoint;

		PhasesGenerated.Add( _lastGeneratedPhase );

		if (difficulties.Length > _phaseIndex)
		{
			_lastGeneratedPhase.Difficulty = difficulties[_phaseIndex];
			if (_lastGeneratedPhase.Difficulty)
			{
				_lastGeneratedPhase.Difficulty.Activate();
			}
		}

		_lastGeneratedPhase.GenerateStages( );

		++_phaseIndex;
		// After the last slot, _nextPhase becomes null, which stops _levelUpdate from appending
		// and makes GenerationEnded true.
		if( _phaseIndex < _runtimePhases.Length )
		{
			_nextPhase = _runtimePhases[ _phaseIndex ];
		}
		else
		{
			_nextPhase = null;
		}
	}

	/// <summary>
	/// Camera size the current vehicle would need at its maximum altitude, through the same linear
	/// mapping.
	/// </summary>
	public static float MaxCameraSize
	{
		get
		{
			return _calculateCameraOrthographicSize(player.vehicle.param.maxAltitude);
		}
	}

	/// <summary>
	/// Depth at the closest zoom, computed once in SetGame from the slow-speed layout.
	/// </summary>
	public float CameraMinZDistance
	{
		get { return _cameraMinZDistance; }
	}

	/// <summary>
	/// Depth at the widest zoom, computed once in SetGame from the fast-speed layout.
	/// </summary>
	public float CameraMaxZDistance
	{
		get { return _cameraMaxZDistance; }
	}

	public Vector3 PlayLayerFrustrumSize
	{
		get { return _playLayerFrustrumSize; }
		set { _playLayerFrustrumSize = value; }
	}

	public List<PhaseGenerated> PhasesGenerated
	{
		get { return _phasesGenerated; }
	}

	public float ReferenceHeight
	{
		get { return _referenceHeight; }
	}

	public static MissionManager missionManager { get { return GameManager.missionManager; } }
	public static GadgetryStorage gadgetryStorage { get { return GameManager.gadgetryStorage; } }
	public static ScoresManager scoresManager { get { return GameManager.scoresManager; } }
	public static UserData userData { get { return GameManager.userData; } }
	public static Statistics statistics { get { return GameManager.statistics; } }

	public static Game instance { get { return _instance; } }

	public float Length { get { return _length; } }

	/// <summary>
	/// Destroys every child under the entity cache; safe to call before the cache exists since it
	/// checks the transform first.
	/// </summary>
	internal static void ClearEntityCache()
	{
		if (_entityCacheTransform)
		{
			_entityCacheTransform.DestroyAllChildren();
		}
	}

	/// <summary>
	/// Effects are not pooled here: they are moved under the effects cache and deactivated, and the
	/// caller keeps track of them.
	/// </summary>
	internal static void ReturnEffectToCache(IGameObjectContainer objectContainer)
	{
		var go = objectContainer.GameObject;
		objectContainer.GameObject.transform.parent = _effectsCacheTransform;
		go.SetActiveRecursively(false);
	}

	internal static void ReturnGroundToCache( GameObject go )
	{
		go.transform.parent = _groundCacheTransform;
		groundPool.Return(go);
	}

	/// <summary>
	/// Deactivated before reparenting and pooling; GetRenderableObjectFromCache reactivates it, so
	/// anything taken from the pool must be reparented by the caller.
	/// </summary>
	internal static void ReturnRenderableObjectToCache(GameObject go)
	{
		go.SetActiveRecursively(false);
		go.transform.parent = _groundCacheTransform;
		renderableObjectPool.Return(go);
	}

	internal static Mesh GetMesh()
	{
		return meshPool.Get();
	}

	internal static void ReturnMeshToCache(Mesh mesh)
	{
		mesh.Clear();
		meshPool.Return(mesh);
	}

	internal static GameObject GetRenderableObjectFromCache()
	{
		GameObject go = renderableObjectPool.Get();
		go.SetActiveRecursively(true);
		
		return go;
	}

	/// <summary>
	/// On a restart any Player already in the scene is ignored and a new one is made. The Player
	/// resource is used if present; otherwise a bare object gets a Player and a Rigidbody with
	/// near-zero mass, no gravity or drag, z locked and rotation frozen. The player is then tagged,
	/// moved to layer 11, initialised and started.
	/// </summary>
	void _setPlayer()
	{
		GameObject playerGameObject = GameManager.isRestartGame ? null : GameObject.Find( "Player" );

		if( playerGameObject == null )
		{
			Object playerResource = Resources.Load( "Player" );

			if( playerResource != null )
			{
				playerGameObject = (GameObject) Instantiate(playerResource);
			}
			else
			{
				playerGameObject = new GameObject();
				player = playerGameObject.AddComponent<Player>();
				player.SetVehiParam();
				playerGameObject.transform.position = player.param.startPos;
				playerGameObject.AddComponent<Rigidbody>();
				playerGameObject.rigidbody.mass = 0.00000001f;
				playerGameObject.rigidbody.useGravity = false;
				playerGameObject.rigidbody.drag = 0;
				playerGameObject.rigidbody.angularDrag = 0;
				playerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				playerGameObject.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			}
			playerGameObject.name = "Player";
		}

		player = playerGameObject.GetComponent<Player>();
		player.tag = "Player";
		player.gameObject.layer = 11;
		player.Init();

		player.StartPlayer();

		// Puts the camera 5 units right of and 60 units behind the player before the first target
		// calculation, so that calculation starts from a nearby position.
		mainCamera.transform.position = player.transform.position + new Vector3(5f, 0f, -60f);

		// Seeded from the camera's position so the first calculation measures its step from where
		// the camera stands, and the result is applied straight away.
		_newCameraPositionForUpdate = cameraTransform.position;
		_calculateTargetCameraPosition(ref _newCameraPositionForUpdate);
		cameraTransform.position = _newCameraPositionForUpdate;
	}

	/// <summary>
	/// Uses a scene object named HUD, else the HUD resource, else an empty object with a HUD
	/// component, then calls SetHud on it.
	/// </summary>
	void _setHUD()
	{
		GameObject hudObject = GameObject.Find("HUD");

		if (!hudObject)
		{
			var hudResource = Resources.Load("HUD");

			if (hudResource)
			{
				hudObject = (GameObject)Instantiate(hudResource);
			}
			else
			{
				hudObject = new GameObject();
				hudObject.transform.position = new Vector3(0f, 0f, 0f);
				hudObject.AddComponent<HUD>();
			}
			hudObject.name = "HUD";
		}

		hud = hudObject.GetComponent<HUD>();
		hud.SetHud();
	}

	/// <summary>
	/// Perspective camera with a 45 degree field of view; objects are sorted as if orthographic,
	/// and only depth is cleared. The clip planes set here are replaced later by
	/// RefreshCameraClippingPlanes.
	/// </summary>
	void _setCamera()
	{
		Application.targetFrameRate = 60;

		mainCamera = Camera.mainCamera;
		mainCamera.orthographic = false;
		mainCamera.fieldOfView = 45.0f;
		cameraTransform = mainCamera.transform;

		mainCamera.transparencySortMode = TransparencySortMode.Orthographic;
		mainCamera.nearClipPlane = 0.3f;
		mainCamera.farClipPlane = 2000.0f;
	    mainCamera.clearFlags = CameraClearFlags.Depth;
	}

	/// <summary>
	/// The static manager outlives a session; if it already exists it is reactivated, since
	/// DisableConstantGameObjects switches it off. Otherwise it is found under the main camera or
	/// instantiated from the prefab, parented to the camera and given the prefab's local position.
	/// </summary>
	void _setBackground()
	{
		if ( !backgroundManager )
		{
			backgroundManager =
				Camera.mainCamera.transform.GetComponentInChildren<BackgroundManager>();

			if ( !backgroundManager )
			{
				var backgroundManagerPrefab =
					(GameObject)Resources.Load( "Prefabs/BackgroundManager" );

				if ( backgroundManagerPrefab )
				{
					var backgroundInstance = (GameObject)Instantiate( backgroundManagerPrefab );
					backgroundInstance.name = "BackgroundManager";
					backgroundInstance.transform.parent = Camera.mainCamera.transform;
					backgroundInstance.transform.localPosition =
						backgroundManagerPrefab.transform.localPosition;
					backgroundManager = backgroundInstance.GetComponent<BackgroundManager>();
				}
			}
		}
		else
		{
			backgroundManager.gameObject.SetActiveRecursively( true );
		}

		backgroundManager.StartBackgroundManager();
	}
	
	/// <summary>
	/// Cached statically once found. Initialize is only called on a freshly instantiated prefab,
	/// not on an object already in the scene, and the result stays null when neither exists.
	/// </summary>
	BonusActionManager _getBonusManager()
	{
		if( _bonusActionManager == null )
		{
			GameObject bonusManager = GameObject.Find( "BonusManager" );

			if( bonusManager == null )
			{
				Object prefab = Resources.Load( "Prefabs/GameLogic/BonusManager" );
				if( prefab != null )
				{
					bonusManager = (GameObject) Instantiate( prefab );
					bonusManager.name = "BonusManager";
					_bonusActionManager = bonusManager.GetComponent<BonusActionManager>();
					_bonusActionManager.Initialize();
				}
			}
			else
			{
				_bonusActionManager = bonusManager.GetComponent<BonusActionManager>();
			}
		}

		return _bonusActionManager;
	}

	/// <summary>
	/// Keeps an existing transform and only detaches it to the scene root; otherwise finds an
	/// object with that name or creates one, and detaches it as well.
	/// </summary>
	private static void _getOrCreateObject(ref Transform transform, string name)
	{
		if (transform)
		{
			transform.parent = null;
			return;
		}

		var gameObject = GameObject.Find(name);
		transform = (gameObject ? gameObject : new GameObject(name)).transform;
		transform.parent = null;
	}

	/// <summary>
	/// Cache objects are found or created on every session, while the ground and renderable pools
	/// are built only the first time, so pooled objects carry over between sessions.
	/// </summary>
	internal static void CreateCacheObjects()
	{
		_getOrCreateObject(ref _effectsCacheTransform, "EffectsCache");
		_getOrCreateObject(ref _groundCacheTransform, "GroundCache");
		_getOrCreateObject(ref _entityCacheTransform, "EntityCache");

		if (groundPool == null)
		{
			// Each pooled ground is a new GameObject with a Ground component.
			groundPool = new ResourcePool<GameObject>(() =>
			                                          {
				var go = new GameObject();
				go.AddComponent<Ground>();
				return go;
			}, 32);
		}

		if (renderableObjectPool == null)
		{
			// Each pooled renderable has a MeshFilter and a MeshRenderer that neither casts nor
			// receives shadows.
			renderableObjectPool = new ResourcePool<GameObject>(() =>
			                                                    {
				var go = new GameObject();
				go.AddComponent<MeshFilter>();
				var meshRenderer = go.AddComponent<MeshRenderer>();
				meshRenderer.castShadows = false;
				meshRenderer.receiveShadows = false;
				return go;
			}, 32);
		}

		SequenceSpawnElement.ResetStatic();
	}

	internal static void RandomizeVersion()
	{
		RuntimeVersion++;
	}

	/// <summary>
	/// Builds a session; does nothing when no phases are configured. Order matters: the camera and
	/// background come before the first phase because _addPhase starts the background from it, the
	/// phase comes before the player so there is ground at the player's x for the camera ground
	/// lookup, and GameStart fires once the player and optional HUD exist.
	/// </summary>
	public void SetGame()
	{
		if (phases.Length == 0)
			return;

		SequentialFrameLoader.ForceStop = true;

		Random.seed = RandomSeed;

		RandomizeVersion();

		if (cameraData == null)
			cameraData = Resources.Load("Nodes/Camera/default") as CameraData ?? ScriptableObject.CreateInstance<CameraData>();

		// Same formula as the per-step zoom, taken at the slow extreme for the nearest depth and
		// the fast extreme for the farthest.
		_cameraMinZDistance = Util.CalculateZDistance(cameraData.minimumForwardDistance * (1f / (1f - cameraData.playerPositionXSlow)));
		_cameraMaxZDistance = Util.CalculateZDistance(cameraData.maximumForwardDistance * (1f / (1f - cameraData.playerPositionXFast)));

		_instance = this;
		CreateCacheObjects();

		_customData = new Dictionary<object, object>();

		_needCameraUpdate = true;

		// Uses the first configured difficulty, falling back to the normal resource, then to a
		// blank instance.
		if (difficulties.Length > 0)
		{
			difficulty = difficulties[0];	
		}
		
		if (difficulty == null)
			difficulty = Resources.Load("Nodes/Difficulties/normal") as Difficulty ?? ScriptableObject.CreateInstance<Difficulty>();

		// One extra slot holds endPhase, so the end phase is always generated last, after all the
		// other phases.
		_runtimePhases = new Phase[phases.Length + 1];

		if (!NotRandom)
		{
			GameManager.RandomizePhases(phases, _runtimePhases);
		}
		else
		{
			phases.CopyTo(_runtimePhases, 0);
		}

		_runtimePhases[phases.Length] = endPhase;

		State = GameState.Playing;

		// Makes point0 start just left of the origin before the first camera ground is looked up.
		_cameraPoint0.x = -1.0f;

		_setCamera();
		_setBackground();

		_addPhase(_runtimePhases[_phaseIndex]);

		_setPlayer();

		Vector3 p0 = new Vector3();
		Vector3 normal = new Vector3();
		PhaseGenerated phaseGenerated;
		StageGenerated stageGenerated;
		_cameraGround1 = GetGroundPositionAndNormalAt( player.transform.position.x, ref p0, ref normal, 
		                                              out phaseGenerated, out stageGenerated);
		
		Player.PrecachePlayerCrushEffects();

		if (isSetHUD)
		{
			_setHUD();
		}
		
		TriggerGameStart();

		RefreshCameraClippingPlanes();

		BonusActionManager bonusManager = _getBonusManager();
		bonusManager.Activate();
	    // Forces a garbage collection after setup, before the first background update.
	    System.GC.Collect();
		
		backgroundManager.UpdateBackground();
	}

	/// <summary>
	/// Marked Conditional, so calls to it are removed from builds that do not define UNITY_EDITOR;
	/// it deactivates all phases, resets the phase index and custom data, and destroys the
	/// PhaseGenerated children.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void ClearEditor()
	{
		// NOTE: Когда заходим в редактор удалить все фазы, что были сгенерированны ранее
		var cacheObject = GameObject.Find( "CacheObject" );
		if( cacheObject )
		{
			cacheObject.DestroyGameObject();
		}

		Deactivate();

		_lastGeneratedPhase = null;
		_phaseIndex = 0;
		if (_customData != null)
		{
			_customData.Clear();
		}
		else
		{
			_customData = new Dictionary<object, object>();	
		}
		this.DestroyAllChildren(o => o.name.StartsWith("PhaseGenerated"));
	}

	/// <summary>
	/// Editor-only like ClearEditor; makes sure the cache objects exist, empties them, and clears
	/// the prefab pool and both static object pools.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void ForceClearEditor()
	{
		_getOrCreateObject(ref _effectsCacheTransform, "EffectsCache");
		_getOrCreateObject(ref _groundCacheTransform, "GroundCache");
		_getOrCreateObject(ref _entityCacheTransform, "EntityCache");
		if (_effectsCacheTransform)
			_effectsCacheTransform.gameObject.DestroyAllChildren();
		if (_groundCacheTransform)
			_groundCacheTransform.gameObject.DestroyAllChildren();
		if (_entityCacheTransform)
			_entityCacheTransform.gameObject.DestroyAllChildren();

		StaticPrefabPoolResource.Clear();

		if (groundPool != null)
			groundPool.Clear();
		if (renderableObjectPool != null)
			renderableObjectPool.Clear();
	}

	/// <summary>
	/// Registers the instance early; SetGame registers it again and moves the state to Playing.
	/// </summary>
	private void Awake()
	{
		State = GameState.None;
		_instance = this;
	}

	private void Start()
	{
		State = GameState.None;
	}

	/// <summary>
	/// Starts a background sky transition toward the next stage of the current phase, or, when that
	/// phase has no further stage, toward the first stage of the upcoming phase; stages without a
	/// sky texture cause no transition.
	/// </summary>
	internal void StageStartEnding()
	{
		if (_lastGeneratedPhase.NextStage)
		{
			if (_lastGeneratedPhase.NextStage.skyTexture)
			{
				backgroundManager.StartTransitionTo(_lastGeneratedPhase.NextStage);
			}
		}
		else if (_nextPhase)
		{
			if (_nextPhase.stages.Length > 0)
			{
				Stage stage = _nextPhase.stages[0];
				if (stage.skyTexture)
				{
					backgroundManager.StartTransitionTo(stage);
				}
			}
		}
	}

	/// <summary>
	/// Linear interpolation along point0-point1, capped at point1 but not below point0. With point0
	/// (0, 10) and point1 (100, 30), x 50 gives 20 and x 150 gives 30.
	/// </summary>
	public float GetPlayHeight( float posX )
	{
		Vector3 direction = _cameraPoint1 - _cameraPoint0;
		float yCoef = ( posX - _cameraPoint0.x ) / direction.x;

		return _cameraPoint0.y + direction.y * System.Math.Min( 1f, yCoef );
	}
	/// <summary>
	/// Finds the stage under pos.x, takes a pooled instance of the prefab, places it at pos offset
	/// by the prefab's own position and registers it with that stage's play layer together with the
	/// prefab's Entity.
	/// </summary>
	public Entity AddPrefabToPlayLayer(GameObject prefab, Vector3 pos)
	{
		Vector3 p0 = new Vector3();
		Vector3 normal = new Vector3();
		PhaseGenerated phaseGenerated;
		StageGenerated stageGenerated;
		instance.GetGroundPositionAndNormalAt(pos.x, ref p0, ref normal, out phaseGenerated, out stageGenerated );

		var entityPool = StaticPrefabPoolResource.GetEntityPool<Entity>(prefab);
		var entityGameObject = entityPool.Get();

		entityGameObject.transform.parent = stageGenerated.PlayLayer.transform;
		entityGameObject.transform.position = pos + prefab.transform.position;

		var entity = entityGameObject.GetComponent<Entity>();
		stageGenerated.PlayLayer.AddEntity(entity, prefab.GetComponent<Entity>());
		return entity;
	}

	/// <summary>
	/// Predicted end x of the last generated phase plus the PlayLength of each phase not yet
	/// generated. With five runtime phases and two generated, indices 2, 3 and 4 are added; empty
	/// slots are skipped.
	/// </summary>
	public void RefreshCalculatedLength()
	{
		float calculatedLength = _lastGeneratedPhase.CalculatePredictedEndX();
		for (int i = _phasesGenerated.Count; i < _runtimePhases.Length; i++)
		{
			Phase runtimePhase = _runtimePhases[i];
			if (runtimePhase != null)
			{
				calculatedLength += runtimePhase.PlayLength;
			}
		}
		_length = calculatedLength;
	}
	
	/// <summary>
	/// Sets near 1 and far 1500, and puts the background 10 units inside the far plane at z 1490.
	/// </summary>
	public void RefreshCameraClippingPlanes()
	{
		Camera.mainCamera.farClipPlane = 1500f;
		Camera.mainCamera.nearClipPlane = 1f;
		if( backgroundManager != null )
			backgroundManager.transform.localPosition = new Vector3( 0f, 0f, 1490f );
	}

	/// <summary>
	/// True once every runtime phase has been added, and also before SetGame has picked a first
	/// phase.
	/// </summary>
	public bool GenerationEnded
	{
		get { return _nextPhase == null; }
	}
	/// <summary>
	/// Deactivates and forgets every generated phase; _lastGeneratedPhase is left set.
	/// </summary>
	internal void Deactivate()
	{
		foreach (var phaseGenerated in _phasesGenerated)
		{
			phaseGenerated.Deactivate();
		}
		_phasesGenerated.Clear();
	}

	/// <summary>
	/// Returns null for a missing key; the store only exists after SetGame or ClearEditor and is
	/// dropped in OnDestroy.
	/// </summary>
	public object GetCustomData(object key)
	{
		object result = null;
		_customData.TryGetValue(key, out result);
		return result;
	}
	/// <summary>
	/// Each key holds a dictionary keyed by layer z. The first call for a key stores an empty
	/// dictionary and returns default(T); later calls return the layer's value or default(T). A key
	/// that holds any other type makes the cast throw InvalidCastException.
	/// </summary>
	public T GetOrCreateCustomLayerData<T>(object key, int layerZ, out Dictionary<int, T> dictionary)
	{
		dictionary = ((Dictionary<int, T>) GetCustomData(key));
		if (dictionary == null)
		{
			dictionary = new Dictionary<int, T>();
			SetCustomData(key, dictionary);
		}
		else
		{
			T t;
			dictionary.TryGetValue(layerZ, out t);
			return t;
		}
		return default(T);
	}

	public void SetCustomData(object key, object data)
	{
		_customData[key] = data;
	}

	/// <summary>
	/// Returns the first entity of type T, scanning phases, their stages and each play layer in
	/// order, or null if none exists.
	/// </summary>
	public T FindEntity<T>() where T : Entity
	{
		foreach (var phaseGenerated in _phasesGenerated)
		{
			foreach (var stage in phaseGenerated.StagesGenerated)
			{
				foreach (var entity in stage.PlayLayer.Entities)
				{
					var result = entity as T;
					if (result)
					{
						return result;
					}
				}
			}
		}
		return null;
	}
	public T FindEntity<T>( System.Func<Entity, bool> predicate ) where T : Entity
	{
		foreach (var phaseGenerated in _phasesGenerated)
		{
			foreach (var stage in phaseGenerated.StagesGenerated)
			{
				foreach (var entity in stage.PlayLayer.Entities)
				{
					var result = entity as T;
					if (result && predicate(result))
					{
						return result;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Bisection for the x where the ground under the track changes from groundLeft, within
	/// presicion. With groundLeft starting at 0, groundRight ending at 40 and precision 1, the
	/// first probe is 20; if that is still groundLeft the range becomes 20..40 and the next probe
	/// is 30, until the range is at most 1. It returns the start of groundLeft when the span is
	/// 0.001 or less.
	/// </summary>
	public float FindInterSectionPoint( Ground groundLeft, Ground groundRight, float presicion = 1 )
	{
		// init
		float maxValue = groundRight.EndPoint.x;
		float minValue = groundLeft.StartPoint.x;
		float distance = maxValue - minValue;

		if (distance <= 0.001)
			return minValue;

		// searching
		Vector3 p0 = new Vector3();
		Vector3 normal = new Vector3();
		PhaseGenerated phaseGenerated;
		StageGenerated stageGenerated;
		float res = minValue + distance*0.5f;

		while (distance > presicion)
		{
			Ground curGround = GetGroundPositionAndNormalAt(res, ref p0, ref normal, out phaseGenerated, out stageGenerated);

			if (groundLeft == curGround)
			{
				minValue = res;
			}
			else
			{
				maxValue = res;
			}

			distance = maxValue - minValue;
			res = minValue + distance*0.5f;
		}

		return res;
	}

	/// <summary>
	/// Switches off the player's constant effects and the background; _setBackground turns the
	/// background back on for the next session.
	/// </summary>
	internal static void DisableConstantGameObjects()
	{
		Player.DisableConstantEffects();
		if (backgroundManager)
		{
			backgroundManager.gameObject.SetActiveRecursively(false);
		}
	}

	private Dictionary<object, object> _customData;
	
	private void OnDestroy()
	{
		if ( _customData != null )
		{
			_customData.Clear( );
		}
		_customData = null;
	}

	/// <summary>
	/// Tells PlayerChangeThought listeners where a thought change came from.
	/// </summary>
	public enum ChangeThoughtSource
	{
		ThoughtObject = 0,
		Shop = 1,
		RealMoneyShop = 2,
	}

	/// <summary>
	/// None until SetGame runs, then Playing; QTEMode is not assigned anywhere in this class.
	/// </summary>
	public enum GameState
	{
		None = 0,
		Playing = 1,
		QTEMode = 2,
	}
}
