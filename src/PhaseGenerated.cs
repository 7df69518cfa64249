using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Stone;

[ExecuteInEditMode]
[AddComponentMenu("AroundTheWorld/Ground/PhaseGenerated")]
public class PhaseGenerated : MonoBehaviour {
    internal Difficulty Difficulty;

    public Phase phase;

    private const string StageTag = "Stage";
 
    private Vector3 _finalEndPoint;
    private bool _isEnding;

    private Stage _nextStage;

    private readonly List<StageGenerated> _stagesGenerated = new List<StageGenerated>();
    private Vector3 _startPointMark;
    private int _stageIndex;

    #pragma warning disable 0414
    private StageGenerated _lastStage;
    #pragma warning restore 0414

    public Vector3 MainEndPointMark { get { return LastStage.EndPointMark; } }
    public Vector3 EndPoint { get { return _lastStage ?_lastStage.EndPoint : _finalEndPoint; } }

    public bool ContainsPoint(float posX) {
        return posX >= transform.position.x && posX < LastStage.EndPoint.x;
    }

    public List<StageGenerated> StagesGenerated {
        get {
            return _stagesGenerated;
        }
    }

    public bool IsEnding {
        get { return _isEnding; }
    }

    public StageGenerated LastStage {
        get { return _lastStage; }
    }

    public Stage NextStage {
        get { return _nextStage; }
    }

    //      STAGE
    private bool _stageEnding;
    private bool _stageStartEnding;

    public bool StageEnding {
        get { return _stageEnding; }
        set { _stageEnding = value; }
    }

    public Vector3 StartPointMark {
        get { return _startPointMark; }
        set { _startPointMark = value; }
    }

    public int StageIndex {
        get { return _stageIndex; }
        set { _stageIndex = value; }
    }

#if UNITY_EDITOR
    private void Awake() {
        if (!Game.isPlaying) {
            Awake_Editor();
        }
    }

    static public void AwakeAll() {
        var all = (PhaseGenerated[])Resources.FindObjectsOfTypeAll(typeof(PhaseGenerated));
        foreach (var t in all) {
            t.Awake();
        }
    }

    private void Awake_Editor() {
        Deactivate();
    }
#endif

    private void _deleteAllStages() {
        foreach (var stageGenerated in _stagesGenerated) {
            stageGenerated.Deactivate();
            if (!stageGenerated.IsDestroyed()) {
                stageGenerated.gameObject.DestroyGameObject();
            }
        }

        _stagesGenerated.Clear();

        this.DestroyAllChildren(c => c.gameObject.tag == StageTag);
    }

    private void _resetTemps() {
        UnityEngine.Random.seed = Game.RandomSeed;
        HillGenerator.sign = -1;
    }

    public void GenerateStages() {
        if (phase != null && phase.stages != null && phase.stages.Length > 0) {
            _addStage(phase.stages[0]);
        }
    }
   
    internal void Deactivate() {
        _deleteAllStages();
    }

    private StageGenerated _addStage(Stage stage) {
        Vector3 start = _lastStage ? _lastStage.CalculateEndMark() : transform.position;
        if (!_lastStage) {
            _startPointMark = transform.position;
        }

        var go = new GameObject("StageGenerated_" + _stageIndex) {tag = StageTag};

        _lastStage = go.AddComponent<StageGenerated>();
        _lastStage.Index = StageIndex;

        _lastStage.transform.parent = transform;
        _lastStage.transform.position = start - stage.StartPointMark;
        _lastStage.stage = stage;
        _stagesGenerated.Add(_lastStage);

        _lastStage.GenerateLayers(_lastStage != null);

        _stageIndex++;
        if (_stageIndex < phase.stages.Length) {
            _nextStage = phase.stages[_stageIndex];
        }
        else {
            _nextStage = null;
        }

        _stageEnding = false;
        _stageStartEnding = false;

        return _lastStage;
    }

    private void _removeStage(StageGenerated stageGenerated, int idx) {
        stageGenerated.gameObject.DestroyGameObject();

        if (idx >= 0) {
            _stagesGenerated.RemoveAt(idx);
        }
        else {
            _stagesGenerated.Remove(stageGenerated);
        }

        if (_stagesGenerated.Count == 0) {
            _finalEndPoint = _lastStage.EndPoint; // save end point for later calc
            _lastStage = null;

            phase = null;
        }
    }

       
    public void UpdatePhase() {
        for (int i = 0; i < _stagesGenerated.Count; i++) {
            StageGenerated stage = _stagesGenerated[i];
            stage.UpdateStage();

            if ((stage.groundState & GroundState.OutOffScreen) == GroundState.OutOffScreen) {
                _removeStage(stage, i);
                i--;
            }
        }

        if (!_isEnding && (LastStage.groundState & GroundState.Ending) != 0) {
            if (!_stageStartEnding) {
                _stageStartEnding = true;
                Game.instance.StageStartEnding();
            }

            if (_nextStage != null) {
                if (_nextStage.WantsOnScreen(LastStage.EndPointMark)) {
                    _addStage(_nextStage);
                }
            }
            else {
                _isEnding = true;
            }
        }
    }

    public Ground GetGroundPositionAndNormalAt(float posX, ref Vector3 position, ref Vector3 normal, out StageGenerated stageGenerated, bool forceGeneration = false) {
        bool isSecondCheck = false;
        float maxY = float.MinValue;
        Ground returnGround = null;
        stageGenerated = null;

        for (int i = _stagesGenerated.Count - 1; i >= 0; i--) {
            StageGenerated stage = _stagesGenerated[i];
            if (posX >= stage.StartPoint.x) {
                Vector3 pos = new Vector3(), norm = new Vector3();
                Ground ground = stage.GetGroundPositionAndNormalAt(posX, ref pos, ref norm, forceGeneration);
                if (ground && pos.y > maxY) {
                    returnGround = ground;
                    stageGenerated = stage;
                    maxY = pos.y;
                    position = pos;
                    normal = norm;
                }

                if (isSecondCheck) {
                    break;
                }

                isSecondCheck = true;
            }
        }

        if (!returnGround) {
            if (forceGeneration && _lastStage != null) {
                if (posX >= _lastStage.EndPoint.x) {
                    while (_nextStage != null) {
                        _addStage(_nextStage);

                        Vector3 pos = new Vector3(), norm = new Vector3();
                        Ground ground = _lastStage.GetGroundPositionAndNormalAt(posX, ref pos, ref norm, forceGeneration);
                        if (ground) {
                            returnGround = ground;
                            stageGenerated = _lastStage;
                            position = pos;
                            normal = norm;

                            return returnGround;
                        }
                    }
                }
            }
            position = new Vector3();
            normal = Vector3.up;

            return null;
        }

        return returnGround;
    }

    public float CalculatePredictedEndX() {
        float length = _lastStage.CalculatePredictedEndX();

        for (int i = _lastStage.Index + 1; i < phase.stages.Length; i++) {
            Stage stage = phase.stages[i];
            length += stage.PlayLength;
        }

        return length;
    }

    public Vector3 CalculateNextStageStart() {
        return _lastStage.CalculateEndMark();
    }
}
