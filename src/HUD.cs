/*
 * Builds on-screen debug text when the component wakes and keeps one panel of it refreshed. SetHud
 * finds or creates an FPS child, either from a resource prefab or built in code, then finds or
 * creates a player-info child, and always creates a separate game-info object. The GameInfo
 * component on that object rewrites its GUIText every frame from Game's static state: sky texture
 * and transition progress, gravity, pool and cache sizes, and the player's phase, stage and ground
 * material layers. Start runs after Awake and only looks up the globe child.
 */
using UnityEngine;
using System.Text;

public class HUD : MonoBehaviour 
{
	/// <summary>
	/// These can be set in the inspector. The setup methods create a child only when the field is
	/// empty and no direct child has the expected name.
	/// </summary>
	public Transform version;
	public Transform fps;
	public Transform globe;
	public Transform info;
	public Transform gameInfo;
		
	private void SetHudFps()
	{
		const string NAME = "HUD FPS";

		// Transform.Find with a plain name searches direct children only.
		if (!fps)
	    fps = this.transform.Find(NAME);
		
		if (!fps)
		{
			// Resources.Load returns null when no asset of this name is in a Resources folder, and
			// the else branch then builds the text object in code.
			Object hudFPS = Resources.Load(NAME);
			if (hudFPS)
			{
				fps = ((GameObject)Object.Instantiate(hudFPS)).transform;
				// Instantiate adds a "(Clone)" suffix to the name. Renaming lets a later Find by
				// NAME match it.
				fps.name = NAME;
				fps.parent = this.transform;
			}
			else
			{
				GameObject obj= new GameObject(NAME);
				fps = obj.transform;
				fps.parent = this.transform;
				// GUIText reads its transform position as viewport coordinates from 0 to 1, so
				// this places the text near the top-left corner.
				fps.localPosition = new Vector3(0.0209198f, 0.9740191f, 0);
				obj.AddComponent<GUIText>();
				fps.guiText.text = "60 fps";
				fps.guiText.fontSize = 18;
				obj.AddComponent<HudFPS>();
			}
		}
	}
	
	private void SetPlayerInfo()
	{
		const string NAME = "PlayerInfo";
		
		if (!info)
	    info = this.transform.Find(NAME);
		
		if (!info)
		{
			GameObject obj = new GameObject(NAME);
			info = obj.transform;
			info.parent = this.transform;
			info.localPosition = new Vector3(0.0209198f, 0.85f, 0);
			obj.AddComponent<GUIText>();
			info.guiText.text = NAME;
			// The GUIText material colour sets the text colour.
			info.guiText.material.color = Color.black;
			obj.AddComponent<PlayerInfo>();
		}
	}
	
	/// <summary>
	/// Unlike the two helpers, this does no lookup, so each call adds another gameInfo object.
	/// </summary>
	public void SetHud()
	{
		SetHudFps();
		SetPlayerInfo();
		
		GameObject obj = new GameObject("gameInfo");
		obj.AddComponent<GUIText>();

		obj.AddComponent<GameInfo>();

		gameInfo = obj.transform;
		// The object has no parent, so this local position is also its world position, placing the
		// panel to the right of the others.
		gameInfo.localPosition = new Vector3(0.7209198f, 0.8740191f, 0);
	}

	void Awake()
	{
		SetHud();
	}
	
	void Start () 
	{
		// Find returns null when no direct child is named "HudGlobe".
		globe = this.transform.Find("HudGlobe");
	}

	void Update () 
	{	
	}
}

public class GameInfo : MonoBehaviour
{
    /// <summary>
    /// One builder is reused every frame, and setting Length to 0 clears it without allocating.
    /// </summary>
    private readonly StringBuilder _stringBuilder = new StringBuilder();

    void Update()
    {
        _stringBuilder.Length = 0;

        _stringBuilder.Append("Sky: ");

        var backgroundManager = Game.backgroundManager;
        var renderer = backgroundManager.skyObject.renderer;
        var material = renderer.material;

        _stringBuilder.Append(material.mainTexture.name);
        if (!backgroundManager.InTransition)
        {
            _stringBuilder.AppendLine();
        }
        else
        {
            // During a sky transition the line also shows elapsed/total time, the shader's "_Coef"
            // blend value and the second texture's name.
            var texture = material.GetTexture("_MainTex2");
            _stringBuilder.Append(" - ").
                Append(backgroundManager.ElapsedTransitionTime).Append("/").
                Append(backgroundManager.transitionTime)
                .Append(" | ").Append(material.GetFloat("_Coef"))
                .Append(" - ").Append(texture.name).
                AppendLine();
        }

        if (backgroundManager.IsInSpace)
        {
            float delta = Game.player.refAltitude - Game.player.refMaxAltitude;
            // The ratio stops at 1 above spaceAltitude. For example, with spaceAltitude 100, a
            // delta of 40 gives 0.4 and a delta of 250 gives 1.
            _stringBuilder.Append("            space:").Append(Mathf.Min(delta, backgroundManager.spaceAltitude)/backgroundManager.spaceAltitude).Append(" | ").Append(material.GetFloat("_SpaceCoef")).
                AppendLine();
        }

        _stringBuilder.Append("Physical: ").Append(Physics.gravity).AppendLine();

        _stringBuilder.Append("Pool grounds/renderables: ").Append(Game.groundPool.Count).Append("/").Append(Game.renderableObjectPool.Count).Append(" cache: ").Append(Game._groundCacheTransform.childCount).AppendLine();
        _stringBuilder.Append("Mesh grounds: ").Append(Game.meshPool.Count).AppendLine();
        _stringBuilder.Append("EntityPool cache: ").Append(Game._entityCacheTransform.childCount).AppendLine();
        _stringBuilder.Append("SequenceSpawnElement cluster empty/prefab: ").Append(SequenceSpawnElement.emptyClusterPool.Count).Append("/").Append(SequenceSpawnElement.clusterPools.Count).AppendLine();
        _stringBuilder.Append("HillGenerator count: ").Append(HillGenerator.instanceCount).Append(" cache: ").Append(ScriptableObjectResource<HillGenerator>.Pool.Count).AppendLine();
        _stringBuilder.Append("BlockGenerator count: ").Append(BlockGenerator.instanceCount).Append(" cache: ").Append(ScriptableObjectResource<BlockGenerator>.Pool.Count).AppendLine();


        // A Unity object tests false when it is null or destroyed.
        if (Game.player)
        {
            _stringBuilder.Append("Level:").AppendLine();
            _stringBuilder.Append("Phase: ").Append(Game.player.phase.name).Append(" ");
            _stringBuilder.Append("Stage: ").Append(Game.player.stage.name);

            _stringBuilder.Append("GroundMaterialLayers: ").AppendLine();

            // Iterating a Transform visits its direct children, giving one indented line per
            // ground layer material.
            foreach (Transform child in Game.player.ground.transform)
            {
                _stringBuilder.Append("        ").AppendLine(child.gameObject.renderer.sharedMaterial.name);
            }
        }

        _stringBuilder.Append("HillGenerator count: ").Append(HillGenerator.instanceCount).Append(" cache: ").Append(ScriptableObjectResource<HillGenerator>.Pool.Count).AppendLine();
        _stringBuilder.Append("BlockGenerator count: ").Append(BlockGenerator.instanceCount).Append(" cache: ").Append(ScriptableObjectResource<BlockGenerator>.Pool.Count).AppendLine();

        guiText.text = _stringBuilder.ToString();
    }
}
