/*
 * Builds and streams one layer's strip of ground pieces from a LayerObject's ordered sections,
 * holding the placed Ground instances in a queue from leftmost (oldest) to rightmost (newest).
 * Activate resets all state, places the first ground and picks the section that will follow it.
 * After that, UpdateLayer runs each frame: it appends a ground when the last one nears the right
 * screen edge and returns the leftmost to the pool once it is off screen. GroundState flags track
 * progress: ShouldEnd forces the end section, Ending stops further generation, and GroundOffScreen
 * and ContentsOutOffScreen record when grounds and entities are gone. A non-play layer switches to
 * ShouldEnd once its next section would run past the play layer's PredictedEndX, which the play
 * layer recomputes each time it places a ground.
 */
using UnityEngine;
using Stone;

public sealed class LayerGenerated : GroundNode {
    const string GroundPrefix = "Ground_";
    /// <summary>
    /// Added to Screen.width in UpdateLayer for non-play layers only, so those layers generate
    /// their next ground earlier than the play layer.
    /// </summary>
    const float rightScreenEdgePregenerateOffset = 500;

    public GroundState GroundState;
    /// <summary>
    /// The head is the only ground UpdateLayer checks for removal; the tail is always _lastGround.
    /// </summary>
    readonly System.Collections.Generic.Queue<Ground> _grounds = new System.Collections.Generic.Queue<Ground>();
    readonly System.Collections.Generic.List<Entity> _entities = new System.Collections.Generic.List<Entity>();

    public LayerObject layer;

    /// <summary>
    /// Index into layer.sectionDatas of the section most recently picked by _getNextSection. It
    /// starts at -1 and may pass the array end once the end section is chosen. Because the
    /// lookahead is picked early, it runs one section ahead of the ground just placed.
    /// </summary>
    int _currentGroundIndex;

    /// <summary>
    /// Left edge of the widest view, measured at the camera's maximum Z distance rather than its
    /// current one.
    /// </summary>
    float _screenMaxLeftEdgeWorldPosX;
    float _screenLeftEdgeWorldPosX;
    float _screenRightEdgeWorldPosX;

    bool _shouldEnd;

    Ground _lastGround;

    internal Vector3 StartMarkPoint;
    internal Vector3 StartPoint;
    /// <summary>
    /// Set only by CalculateLastPoint, which only the play layer calls; non-play layers read the
    /// play layer's value.
    /// </summary>
    float _predictedEndX;

    DynamicSpawner[] _dynamicSpawners;

    Vector3 _lastPointOfFirstSector;

    StageGenerated _stageGenerated;

    #region settings

    /// <summary>
    /// When on, GetRepeatTimes caps every section's repeat count, e.g. a section set to 12 repeats
    /// plays 5 times.
    /// </summary>
    public static bool MaxRepeatsOn = false;
    public static int MaxRepeats = 5;

    #endregion settings

    public float ScreenMaxLeftEdgePosX {
        get {
            return _screenMaxLeftEdgeWorldPosX;
        }
    }

    public float ScreenLeftEdgeWorldPosX {
        get {
            return _screenLeftEdgeWorldPosX;
        }
    }

    public float ScreenRightEdgeWorldPosX {
        get {
            return _screenRightEdgeWorldPosX;
        }
    }

    public System.Collections.Generic.Queue<Ground> Grounds {
        get { return _grounds; }
    }

    public System.Collections.Generic.List<Entity> Entities {
        get { return _entities; }
    }

    /// <summary>
    /// How many times the lookahead section entry has been picked so far; it is reset to 1 on each
    /// new entry.
    /// </summary>
    int _currentSectionRepeatCount;

    LayerObject.SectionData _lastSectionData;
    /// <summary>
    /// Lookahead entry and section, chosen one step early so the ground being placed can tell
    /// whether it is the last one (GroundPosition.End).
    /// </summary>
    LayerObject.SectionData _nextSectionData;
    Section _nextSection;

    public bool IsOutOfScreen {
        get {
            return _grounds.Count == 0;
        }
    }

    public Ground LastGround {
        get { return _lastGround; }
    }

    public bool IsAfterEndMark(float posX) {
        // Requires _lastGround to be set, i.e. Activate has run.
        return ((GroundState & GroundState.Ending) != 0) && posX > _lastGround.EndMarkPoint.x;
    }

    public bool ShouldEnd { get { return _shouldEnd; } set { _shouldEnd = value; } }

    int _generatedGroundCount;

    internal Vector3 LastPointOfFirstSector { get { return _lastPointOfFirstSector; } set { _lastPointOfFirstSector = value; } }

    public float PredictedEndX {
        get {
            return _predictedEndX;
        }
    }

    /// <summary>
    /// Tracks whether this layer's grounds currently carry Rigidbodies, so UpdateLayer only adds or
    /// removes them when the player's rigidGround setting changes.
    /// </summary>
    bool _rigidGround;

    /// <summary>
    /// _stageGenerated must be found before _refreshScreenEdgeMarks, which reads its stage. The
    /// first section is startSection if set, otherwise the first pick from _getNextSection. The
    /// lookahead is computed from a copy of that entry before the ground is placed, so the
    /// placement knows whether this first ground is also the last.
    /// </summary>
    public void Activate(LayerObject layer) {
        if (Game.player) {
            _rigidGround = Game.player.rigidGround;
        }

        this.layer = layer;

        GroundState = GroundState.None;

        _stageGenerated = Util.GetParentComponent<StageGenerated>(this);

        _generatedGroundCount = 0;

        // -1 so the first _getNextSection call advances it to 0.
        _currentGroundIndex = -1;
        _currentSectionRepeatCount = 0;
        _lastGround = null;

        _lastSectionData = null;
        _nextSection = null;
        _nextSectionData = null;

        Section section;
        string name;

        if (layer.startSection != null) {
            section = layer.startSection;
            name = GroundPrefix + _currentGroundIndex + "| Start";
        } else {
            section = _getNextSection(layer, ref _lastSectionData, ref _currentSectionRepeatCount);
            name = string.Concat(GroundPrefix, _currentGroundIndex, "|", _generatedGroundCount);
        }

        _refreshScreenEdgeMarks();

        _nextSectionData = _lastSectionData;
        _nextSection = _getNextSection(layer, ref _nextSectionData, ref _currentSectionRepeatCount);

        // Index and repeat of -1 make CalculateLastPoint count every entry from sectionDatas[0]
        // on, even when this first ground came from that entry.
        _generateNextGround(section, -1, -1);

        // With no lookahead, the first ground is also the last, and the layer goes straight to
        // Ending.
        if (!_nextSection){
            _lastSectionGenerated();
        }

        // Spawner prefabs are instantiated fresh on every activation; IsDisabled is copied before
        // Activate so the instance starts in the prefab's state.
        _dynamicSpawners = new DynamicSpawner[layer.dynamicSpawners.Length];

        for (int i = 0; i < layer.dynamicSpawners.Length; i++) {
            DynamicSpawner spawner = layer.dynamicSpawners[i];

            DynamicSpawner instance = Util.Instantiate(spawner);

            instance.IsDisabled = spawner.IsDisabled;
            instance.Activate();

            _dynamicSpawners[i] = instance;
        }
    }

    /// <summary>
    /// Sets Ending; for the play layer it also reports to the parent StageGenerated that its
    /// generation is finished.
    /// </summary>
    void _lastSectionGenerated(){
        GroundState |= GroundState.Ending;

        if (layer.IsPlayLayer){
            _stageGenerated.OnPlayLayerEndedGeneration();
        }
    }

    public void AddEntity(Entity entity, Entity entityPrefab) {
        _entities.Add(entity);
        entity.gameObject.SetActiveRecursively(true);
        entity.Activate();
        entity.SetBoundsPrefab(entityPrefab);

        // The layer holds an entity again; UpdateLayer sets this flag back once the list empties.
        GroundState &= ~GroundState.ContentsOutOffScreen;
    }

    public Entity FindLastEntity(System.Func<Entity, bool> predicate) {
        return _entities.LastOrDefault(predicate);
    }

    void _deleteAllGrounds() {
        if (_grounds.Count == 0)
            return;

        foreach (Ground ground in _grounds) {
            ground.Deactivate();

            GameObject obj = ground.gameObject;
            obj.SetActiveRecursively(false);

            Game.ReturnGroundToCache(obj);
        }

        _grounds.Clear();
    }

    void _deactivateAllObjects() {
        foreach (Entity entity in _entities) {
            entity.Deactivate();
            entity.ReturnEntityToCache();
        }

        _entities.Clear();
    }

    /// <summary>
    /// Picks the section after the one in sectionData, updating sectionData and sectionRepeatCount
    /// by ref. The same entry repeats while its count is below GetRepeatTimes, or without limit
    /// when repeatTimes is 0, unless ShouldEnd is set. Otherwise it moves to the next entry. Past
    /// the array, or under ShouldEnd, it returns endSection once (clearing sectionData) and null
    /// after that. Example with entries A×2 and B×1: A(1), A(2), B(1), endSection, null. Empty
    /// sectionDatas always gives null.
    /// </summary>
    Section _getNextSection(LayerObject layer, ref LayerObject.SectionData sectionData, ref int sectionRepeatCount) {
        if (layer.sectionDatas.Length == 0)
            return null;

        bool repeat = sectionData != null &&
                (sectionRepeatCount < LayerObject.GetRepeatTimes(sectionData) || sectionData.repeatTimes == 0) &&
                ((GroundState & GroundState.ShouldEnd) == 0);

        if (repeat) {
            ++sectionRepeatCount;
            return sectionData.section;
        }

        ++_currentGroundIndex;
        if (_currentGroundIndex >= layer.sectionDatas.Length || ((GroundState & GroundState.ShouldEnd) != 0)) {

            if (sectionData == null)
                return null;

            sectionData = null;

            return layer.endSection;
        }

        sectionData = layer.sectionDatas[_currentGroundIndex];
        sectionRepeatCount = 1;

        return sectionData.section;
    }

    /// <summary>
    /// Places the lookahead section, then picks the one after it. Returns false when nothing was
    /// placed or ShouldEnd is set, which ends GenerateGroundsIfNeededTo's loop. The index and
    /// repeat count are saved before _getNextSection advances them, so the placed ground is tagged
    /// with its own section's values.
    /// </summary>
    bool _generateNextGround() {
        if ((GroundState & GroundState.Ending) != 0)
            return false;

        LayerObject.SectionData lastSectionData = _nextSectionData;

        int currentGroundIndex = _currentGroundIndex;
        int currentSectionRepeatCount = _currentSectionRepeatCount;

        Section nextSection = _nextSection;

        // Example: last end 100, next length 40, endDistance 10, play layer end 120; 100+40-10 =
        // 130 > 120, so this layer ends.
        if (!layer.IsPlayLayer && _nextSectionData != null){
            LayerGenerated playLayer = _stageGenerated.PlayLayer;

            if (_lastGround.EndPoint.x + _nextSection.Length - layer.endDistance > playLayer.PredictedEndX)
                GroundState |= GroundState.ShouldEnd;
        }

        // The end section replaces the lookahead if there is one. _nextSection is cleared so the
        // placement below marks the ground GroundPosition.End. With neither an end section nor
        // lookahead data, nothing is placed and false is returned.
        if ((GroundState & GroundState.ShouldEnd) != 0) {
            if (layer.endSection != null) {
                nextSection = layer.endSection;
            } else {
                nextSection = _nextSectionData != null ? _nextSectionData.section : null;

            }

            _nextSection = null;

            GroundState |= GroundState.Ending;
        } else {
            // A null entry means the lookahead is already the end section (or there are no
            // entries), so nothing follows it.
            if (lastSectionData != null) {
                _nextSection = _getNextSection(layer, ref _nextSectionData, ref _currentSectionRepeatCount);
            }else{
                _nextSection = null;
            }

            if (_nextSection == null) {
                GroundState |= GroundState.Ending;
            }
        }

        if (nextSection != null) {
            
            // Runs after _nextSection is updated, because the overload reads it to choose the
            // ground's position role.
            _generateNextGround(nextSection, currentGroundIndex, currentSectionRepeatCount);

            if (_nextSection == null) {
                _lastSectionGenerated();
            }

            return (GroundState & GroundState.ShouldEnd) == 0;
        }

        return false;
    }

    /// <summary>
    /// Takes a ground object from the pool, parents it to this layer and activates it. Its role is
    /// End when no lookahead follows (even for the first ground), Start when it is the first, and
    /// Middle otherwise. Static spawners populate each new ground. The play layer recomputes its
    /// predicted end after every ground.
    /// </summary>
    void _generateNextGround(Section nextSection, int currentGroundIndex, int currentSectionRepeatCount) {
        GameObject groundGameObject = Game.groundPool.Get();
        Ground ground = groundGameObject.GetComponent<Ground>();

        ground.transform.parent = transform;
        groundGameObject.SetActiveRecursively(true);

        GroundPosition groundPosition = GroundPosition.Middle;

        if (_nextSection == null) {
            groundPosition = GroundPosition.End;
        } else if (!_lastGround) {
            groundPosition = GroundPosition.Start;
        }

        ground.GroundPosition = groundPosition;

        ground.RepeatIndex = currentSectionRepeatCount;
        ground.Index = currentGroundIndex;

        ground.Activate(nextSection);

        Grounds.Enqueue(ground);

        // Receives the previous ground (null for the first), so this must run before _lastGround
        // is replaced below.
        ground.Generate(_lastGround, layer, groundPosition);

        foreach (StaticSpawner spawner in layer.spawners) {
            if (spawner == null)
                continue;

            spawner.Spawn(ground, ground.transform.position.x, 0);
        }

        ++_generatedGroundCount;

        _lastGround = ground;

        // The first ground fixes the layer's start points and the end of its first section.
        if (groundPosition == GroundPosition.Start){
            StartPoint = _lastGround.StartPoint;
            StartMarkPoint = _lastGround.StartMarkPoint;

            LastPointOfFirstSector = _lastGround.EndPoint;
        }

        if (layer.IsPlayLayer){
            CalculateLastPoint();

            if (_currentGroundIndex > 0){
                Game.instance.RefreshCalculatedLength();
            }

            // A Rigidbody is added only when the player uses rigid ground and the ground has none
            // yet.
            if (Game.player && Game.player.rigidGround){
                if (!ground.gameObject.rigidbody){
                    _addRigid(ground);
                }
            }
        }
    }

    /// <summary>
    /// The Rigidbody cannot move or rotate: all position axes and rotation are frozen, with no
    /// gravity or drag. The inertia tensor is set explicitly rather than derived from colliders.
    /// The reference is kept on the ground so it can be destroyed later.
    /// </summary>
    void _addRigid(Ground ground) {
        Rigidbody rigidbody = ground.gameObject.AddComponent<Rigidbody>();

        rigidbody.inertiaTensor = new Vector3(100, 100, 100);
        rigidbody.inertiaTensorRotation = Quaternion.identity;

        rigidbody.useGravity = false;

        rigidbody.drag = 0;
        rigidbody.angularDrag = 0;

        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX |
                                RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;

        ground._rigidBody = rigidbody;
    }

    /// <summary>
    /// The left and right edges come from viewport x 0 and 1 at the layer's depth. The widest left
    /// edge uses the frustum width at the camera's maximum distance plus this layer's depth behind
    /// the player layer. Example: max distance 20, layer z 5, player z 0 gives 25; the edge is
    /// cameraX minus half the width there.
    /// </summary>
    void _refreshScreenEdgeMarks() {
        _screenLeftEdgeWorldPosX = Util.ViewportPointToWorld(0, 0, transform.position.z);
        _screenRightEdgeWorldPosX = Util.ViewportPointToWorld(1, 0, transform.position.z);

        float distance = Game.instance.CameraMaxZDistance + transform.position.z - _stageGenerated.stage.PlayerLayer.position.z;

        float cameraHalfWidth = Util.CalculateFrustrumWidth(distance) / 2;
        float cameraX = Camera.mainCamera.transform.position.x;

        _screenMaxLeftEdgeWorldPosX = cameraX - cameraHalfWidth;
    }

    /// <summary>
    /// Per-frame step; it does nothing to grounds once all have been removed.
    /// </summary>
    public void UpdateLayer() {
        _refreshScreenEdgeMarks();


        if ((GroundState & GroundState.GroundOffScreen) == 0) {

            Vector3 worldPos = LastGround.ScreenMax;

            if (worldPos.x < Screen.width + (layer.IsPlayLayer ? 0 : rightScreenEdgePregenerateOffset)) {
                if ((GroundState & GroundState.Ending) == 0) {
                    // _shouldEnd (the public ShouldEnd property, separate from the
                    // GroundState.ShouldEnd flag) only pauses generation here.
                    if (!_shouldEnd) {
                        _generateNextGround();
                    }
                } else {
                    GroundState |= GroundState.DisappearingFromScreen;
                }
            }

            // Only the head is checked, so at most one ground leaves per frame.
            Ground ground = _grounds.Peek();

            if (ground.IsOutOfScreen) {
                _removeGround(ground);
            }

            // Dynamic spawners run only while grounds remain.
            if (!IsOutOfScreen){
                foreach (DynamicSpawner spawner in DynamicSpawners) {
                    spawner.UpdateSpawner(this);
                }
            }
        }

        //update contents

        for (int i = _entities.Count - 1; i >= 0; --i){
            // Iterates backwards, so a removal at i leaves the earlier, not yet visited indices in
            // place.
            Entity entity = _entities[i];

            if (!entity.UpdateEntity())
                _entities.SwapRemove(i);
        }

        if (_entities.Count == 0){
            GroundState |= GroundState.ContentsOutOffScreen;
        }

        // Play layer only: keeps the grounds' Rigidbodies in step with the player's rigidGround
        // toggle, adding them when it turns on.
        if (Game.player && layer.IsPlayLayer && Game.player.rigidGround && !_rigidGround) {
            _rigidGround = true;

            foreach (var ground in _grounds){
                if (!ground._rigidBody){
                    _addRigid(ground);
                }
            }
        }

        // Removes them again when the toggle turns off.
        if (Game.player && layer.IsPlayLayer && !Game.player.rigidGround && _rigidGround) {
            _rigidGround = false;

            foreach (var ground in _grounds){
                if (ground._rigidBody){
                    Destroy(ground._rigidBody);
                }
            }
        }
    }

    /// <summary>
    /// Expects the queue head, since Dequeue removes the head rather than the argument.
    /// </summary>
    void _removeGround(Ground ground) {
        ground.Deactivate();

        GameObject obj = ground.gameObject;
        obj.SetActiveRecursively(false);

        Game.ReturnGroundToCache(obj);

        _grounds.Dequeue();

        if (_grounds.Count == 0) {
            GroundState |= GroundState.GroundOffScreen;
        }

        if (layer.IsPlayLayer && ground._rigidBody){
            Destroy(ground._rigidBody);
        }
    }

    /// <summary>
    /// Places grounds until the last one ends at or past xPos or generation stops; the returned
    /// last ground may still end before xPos.
    /// </summary>
    public Ground GenerateGroundsIfNeededTo(float xPos) {
        Vector3 endPoint;

        do {
            endPoint = LastGround.EndPoint;
        } while (endPoint.x < xPos && _generateNextGround());

        return _lastGround;
    }

    public Ground GetGroundPositionAt(float posX, ref Vector3 position, bool forceGeneration = false) {
        Vector3 normal = new Vector3();

        return GetGroundPositionAndNormalAt(posX, ref position, ref normal, forceGeneration);
    }

    /// <summary>
    /// If no ground contains posX, a ground is generated only when forceGeneration is set and the
    /// layer is not Ending. The ground answers in its local space, so posX is shifted into it and
    /// the result shifted back, e.g. ground at x 200 and posX 230 queries local 30.
    /// </summary>
    public Ground GetGroundPositionAndNormalAt(float posX, ref Vector3 position, ref Vector3 normal, bool forceGeneration = false) {
        Ground ground = GetGroundAt(posX);

        if (ground == null) {
            if (!forceGeneration || ((GroundState & GroundState.Ending) != 0))
                return null;

            ground = GenerateGroundsIfNeededTo(posX);
        }

        Transform groundTransform = ground.transform;
        Vector3 groundPosition = groundTransform.position;

        ground.GetGroundLocalPositionAndNormalAt(posX - groundPosition.x, ref position, ref normal);

        position = position + groundPosition;

        return ground;
    }

    /// <summary>
    /// Scans oldest to newest and returns the first ground whose ContainsPoint accepts posX.
    /// </summary>
    public Ground GetGroundAt(float posX) {
        foreach (Ground ground in _grounds) {
            if (ground.ContainsPoint(posX)) {
                return ground;
            }
        }

        return null;
    }

    /// <summary>
    /// Re-runs Activate with the same layer; it does nothing before the first Activate.
    /// </summary>
    public void Reset() {
        if (layer == null)
            return;

        Activate(layer);
    }

    public void Deactivate() {
        _deleteAllGrounds();
        _deactivateAllObjects();
    }

    internal override void OnDestroy() {
        base.OnDestroy();
        layer = null;
        if (_dynamicSpawners != null)
            Util.ClearAndDestroy(DynamicSpawners);
    }

    public DynamicSpawner[] DynamicSpawners {
        get {
            return _dynamicSpawners;
        }
    }

    /// <summary>
    /// Before Ending, the end is predicted from the last ground's end plus the rest of its
    /// section's repeats, every later entry at full repeats, and the end section's play length.
    /// Example: end x 400, section at index 1 has 3 repeats of length 50 with repeat 1 placed, and
    /// the next entry has 2 repeats of length 30; 400 + 2*50 + 2*30 = 560 plus the end section.
    /// Once Ending, the last ground's EndMarkPoint is used.
    /// </summary>
    public float CalculateLastPoint(){
        float finalPoint;

        if ((GroundState & GroundState.Ending) == 0) {
            finalPoint = _lastGround.EndPoint.x;

            int index = _lastGround.Index;
            int repeatIndex = _lastGround.RepeatIndex;

            // add repeats of last ground

            if (index >= 0){
                LayerObject.SectionData sectionData = layer.sectionDatas[index];

                int repeatTimes = LayerObject.GetRepeatTimes(sectionData);

                if (repeatIndex < repeatTimes) {
                    finalPoint += (repeatTimes - repeatIndex) * sectionData.section.Length;
                }
            }

            for (int i = index + 1; i < layer.sectionDatas.Length; ++i){
                LayerObject.SectionData sectionData = layer.sectionDatas[i];

                int repeatTimes = LayerObject.GetRepeatTimes(sectionData);

                finalPoint += repeatTimes * sectionData.section.Length;
            }

            if (layer.endSection){
                finalPoint += Section.CalculateEndPlayLength(layer.endSection);
            }
        } else {
            finalPoint = _lastGround.EndMarkPoint.x;
        }

        _predictedEndX = finalPoint;

        return finalPoint;
    }
}
