/*
 * ScriptableObject asset holding an array of guide entries, each one text string.
 */
using UnityEngine;

public class GuideData : ScriptableObject
{
    [System.Serializable]
    public sealed class GuideItem
    {
        public string text;
    }

    public GuideItem[] guides;
}
