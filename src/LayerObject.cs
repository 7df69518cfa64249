/*
 * Serialized description of one layer: an optional start section, ordered section entries with
 * repeat counts, an optional end section, static and dynamic spawners, depth position, start and
 * end distances and parallax. Initialize prepares every section and spawner and caches the layer's
 * total play length. FrameLoad spreads loading across frames. LayerGenerated reads these fields to
 * build grounds, and the layer at z 0 acts as the play layer.
 */
using UnityEngine;
using System.Collections;
using Stone;

public class LayerObject : Activatable{
    /// <summary>
    /// A repeatTimes of 0 makes LayerGenerated repeat the section without limit, yet it adds
    /// nothing to the play length.
    /// </summary>
    [System.Serializable]
    public sealed class SectionData{
        [Info("Секция", "Секция слоя")]
        public Section section;
        [Info("Количество повторений", "Количество повторений")]
        public int repeatTimes;
    }

    [Info("Ширина слоя")]
    public float zWidth;

    [Info("Позиция слоя")]
    public Vector3 position;

    [Info("Стартовая секция", "Стартовая секция слоя")]
    public Section startSection;

    [Info("Конечная секция", "Конечная секция слоя")]
    public LayerObject.SectionData[] sectionDatas;

    [Info("Конечная секция", "Конечная секция слоя")]
    public Section endSection;

    [Info("Спаунеры", "Спаунеры слоя")]
    public StaticSpawner[] spawners;

    [Info("Динамические спаунеры", "Динамические спаунеры слоя")]
    public DynamicSpawner[] dynamicSpawners;

    [Info("Начальная дистанция")]
    public float startDistance;

    [Info("Конечная дистанция")]
    public float endDistance;

    [Info("Паралакс", "Паралакс смещение слоя")]
    public Vector2 paralaxShift = new Vector2(1, 0);

    float _playlength;

    /// <summary>
    /// Exact comparison, so only a layer placed at z exactly 0 is the play layer.
    /// </summary>
    public bool IsPlayLayer{
        get{
            return position.z == 0;
        }
    }

    public float PlayLength{
        get{
            return _playlength;
        }
        set{
            _playlength = value;
        }
    }

    /// <summary>
    /// Runs only when the base Initialize succeeds; sections are initialized before the play length
    /// is summed from them.
    /// </summary>
    public override bool Initialize() {
        if (base.Initialize()){
            if (startSection)
                startSection.Initialize();

            for (int i = 0; i < sectionDatas.Length; ++i){
                SectionData sectionData = sectionDatas[i];

                if (sectionData.section)
                    sectionData.section.Initialize();
            }

            if (endSection)
                endSection.Initialize();

            _playlength = CalculatePlayLength();

            foreach (StaticSpawner spawner in spawners){
                if (spawner)
                    spawner.Initialize();
            }

            foreach(DynamicSpawner spawner in dynamicSpawners){
                if (spawner)
                    spawner.Initialize();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the start section, or else the first entry's section. The far-left point is the
    /// generator's StartMin with StartMax's z. A play layer whose section is a CustomSection gets
    /// its stageStartPoint as the mark and its negation as the start, and the far-left point shifts
    /// by the same amount. A play layer without one gets zero points. Other layers are offset by
    /// their position, and startPointMark is left untouched.
    /// </summary>
    public  void CalcucateStartPointMark(ref Vector3 startPoint, ref Vector3 startPointMark, ref Vector3 startPointFarLeft){
        Section sec = startSection;

        if(sec == null){
            SectionData dt = sectionDatas.FirstOrDefault();

            if(dt != null){
                sec = dt.section;
            }
        }

        var csec = sec as CustomSection;

        if (sec && sec.GroundGenerator) {
            sec.GroundGenerator.Initialize();

            startPointFarLeft = sec.GroundGenerator.StartMin;
            startPointFarLeft.z = sec.GroundGenerator.StartMax.z;
        }
        
        if (IsPlayLayer) {
            if (csec != null) {
                startPointMark = csec.stageStartPoint;
                startPoint = -startPointMark;

                startPointFarLeft = startPointFarLeft - startPointMark;
            }else{
                startPointMark = new Vector3();
                startPoint = new Vector3();
            }
        } else {
            startPointFarLeft = startPointFarLeft + position;
            startPoint = position;
        }
    }

    /// <summary>
    /// Example: entries A (length 40, 3 repeats) and B (length 20, 2 repeats) give 120 + 40 = 160,
    /// plus the start and end play lengths.
    /// </summary>
    public float CalculatePlayLength() {
        float playLength = startSection ? Section.CalculateStartPlayLength(startSection) : 0;

        foreach (SectionData sectionData in sectionDatas) {
            playLength += GetRepeatTimes(sectionData) * sectionData.section.Length;
        }

        if (endSection)
            playLength += Section.CalculateEndPlayLength(endSection);

        return playLength;
    }

    /// <summary>
    /// With MaxRepeatsOn, e.g. MaxRepeats 5 and repeatTimes 8 gives 5; repeatTimes 0 stays 0.
    /// </summary>
    internal static int GetRepeatTimes(SectionData sectionData){
        return LayerGenerated.MaxRepeatsOn ? System.Math.Min(LayerGenerated.MaxRepeats, sectionData.repeatTimes) : sectionData.repeatTimes;
    }

    /// <summary>
    /// Loads the start section, each entry's section, the end section and then the dynamic spawners
    /// in that order, yielding every step. It stops as soon as SequentialFrameLoader.ForceStop is
    /// set.
    /// </summary>
    public IEnumerator FrameLoad(){
        if (startSection){
            IEnumerator enumerator = startSection.FrameLoad();

            while (enumerator.MoveNext() && !SequentialFrameLoader.ForceStop){
                yield return enumerator.Current;
            }
        }

        for (int i = 0; i < sectionDatas.Length && !SequentialFrameLoader.ForceStop; ++i) {
            IEnumerator enumerator = sectionDatas[i].section.FrameLoad();

            while (enumerator.MoveNext() && !SequentialFrameLoader.ForceStop){
                yield return enumerator.Current;
            }
        }

        if (endSection) {
            IEnumerator enumerator = endSection.FrameLoad();

            while (enumerator.MoveNext() && !SequentialFrameLoader.ForceStop){
                yield return enumerator.Current;
            }
        }

        foreach (DynamicSpawner dynamicSpawner in dynamicSpawners) {
            if (SequentialFrameLoader.ForceStop)
                break;

            if (dynamicSpawner != null) {
                IEnumerator enumerator = dynamicSpawner.FrameLoad();

                while (enumerator.MoveNext() && !SequentialFrameLoader.ForceStop) {
                    yield return enumerator.Current;
                }
            }
        }
    }
}
