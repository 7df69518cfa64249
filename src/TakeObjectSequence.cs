/*
 * Base for bonus actions that track sequence progress by index.
 */
using UnityEngine;

public abstract class TakeObjectSequence : BonusAction {

    protected int _currentIndex;
    public int CurrentIndex { get { return _currentIndex; } set { _currentIndex = value; } }

}
