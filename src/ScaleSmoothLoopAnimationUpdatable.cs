/*
 * Pulses the uniform scale between scaleMin and scaleMax with smoothstep easing. Each half cycle
 * lasts time seconds, and the cycle starts at a random point on each enable.
 */
using System;
using UnityEngine;

    [AddComponentMenu("AroundTheWorld/Animations/Updatable/ScaleSmoothLoopAnimation")]
    public sealed class ScaleSmoothLoopAnimationUpdatable : BehaviorAnimationUpdatable
    {
        public float time;
        public float scaleMin;
        public float scaleMax;

        private float _elapsed;

        private float scaleA;
        private float scaleB;

        protected override void OnEnable()
        {
            base.OnEnable();
            scaleA = scaleMin;
            scaleB = scaleMax;
            _elapsed = UnityEngine.Random.Range(0f, time);
        }

        public void Update()
        {
            var temp = Mathf.SmoothStep(scaleA, scaleB, _elapsed/time);
            transform.localScale = new Vector3(temp, temp, temp);

            _elapsed += Time.deltaTime;

            // Subtracting keeps the leftover time, and swapping the ends reverses direction: time
            // 1 and elapsed 1.02 restart at 0.02, heading back. time must be above zero because
            // elapsed is divided by it.
            if (_elapsed >= time)
            {
                _elapsed -= time;
                Stone.Util.Swap(ref scaleA, ref scaleB);
            }
        }
    }
