using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Stone;

public class Phase : Activatable {
    public enum UIPhaseType {
        Desert,
        Mounatins,
        Ice,
        Tropic,
        Sea
    }

    [Stone.Info("Слои", "Слои стадии")]
    public Stage[] stages;

    #if UNITY_EDITOR
    [HideInInspector]
    [Obsolete("no use anymore")]
    public Stage.Type oldType;

    // PREFABS
    [HideInInspector]
    public Hole[] OLD_holes;

    [HideInInspector]
    public Vector3[] OLD_specialPos;

    [HideInInspector]
    public Stage[] OLD_stages;
    #endif

    public int MinIndex;
    public int MaxIndex;

    [NonSerialized]
    private Stage _firstStage;

    private Vector3 _startPoint;

    #if UNITY_EDITOR
    [Stone.Editor.ReadOnly]
    #endif
    private float _playLength;

    [Stone.Info("Музыка", "Музыка этого этапа")]
    public AudioClip music;

    [Stone.Info("ЮИ Тип этапа", "Тип необходимый для прогресса уровня")]
    public UIPhaseType uiPhaseType;
   
    public Vector3 StartPoint {
        get { return _startPoint; }
    }

    public float PlayLength {
        get {
            return _playLength;
        }
        set {
            _playLength = value;
        }
    }

    public override bool Initialize() {
        if (base.Initialize()) {
            foreach (Stage stage in stages) {
                stage.Initialize();
            }

            _firstStage = stages.FirstOrDefault();
            _startPoint = _firstStage ? _firstStage.StartPointMark : new Vector3();
            _playLength = _calculatePlayLength();

            return true;
        }

        return false;
    }

    private float _calculatePlayLength() {
        float r = 0f;
       
        for (int i = 0; i < stages.Length; i++) {
            r += stages[i].PlayLength;
        }

        return r;
    }
}
