// Фабрика по созданию любых своих условий, при поедании объектов определнных гобов выдают буст.

/// <summary>
/// Последовательность по сбору указанных объектов в указанном порядке
/// </summary>
public abstract class TakeObjectSequence<T> : TakeObjectSequence where T : TakeObject {
    /// <summary>
    /// Skip leaves the running sequence untouched, Failure aborts it, Success advances it.
    /// </summary>
    protected enum checkResult { Skip, Failure, Success }

    protected abstract checkResult _checkTake(T takeObject); // Анализ обекта. узнать чем гоб от других гобов отличен
    protected abstract bool _checkEnd(); //проверить по какому условию будет считаться последовательность съеденных элентов законченной. 

    /// <summary>
    /// State is reset before base initialization, so a failed initialization still leaves a clean
    /// sequence, but the event is subscribed only on success.
    /// </summary>
    public override bool Initialize(){
        _currentIndex = 0;
        isCollectingNow = false;
        if(base.Initialize()) {
            // Each successful Initialize call adds another subscription; calling it twice makes
            // every pickup count twice.
            Game.PlayerTakeObject += _onPlayerTookObject;
            return true;
        }
        return false;
    }

    private void _onPlayerTookObject(TakeObject takeObject) {
        T result = takeObject as T;
        // Objects of other TakeObject types are ignored and never break a running sequence.
        if(result == null) return;

        if(!isCollectingNow) {
            _tryStartCollect(result);
        } else {
            switch(_checkTake(result)) { //обработка того что пришло
                case checkResult.Success:
                    _onItemTake(result);
                    break;
                case checkResult.Failure:
                    _endFailure();
                    // The item that broke the sequence is retried as a possible first item of a
                    // new one, so it is not lost.
                    _tryStartCollect(result);
                    break;
            }
        }
    }

    private void _tryStartCollect(T takeObject) {
        // The index must be zero before _checkTake so the object is compared with the first
        // expected element.
        _currentIndex = 0;
        if(_checkTake(takeObject) == checkResult.Success) {
            isCollectingNow = true;
            _onItemTake(takeObject);
        }
    }

    protected virtual void _onItemTake(T foodObject) {
        // The index is raised before the effects run and before _checkEnd, so both see the count
        // of items already taken.
        _currentIndex++;
        // Запуск эффектов.
        foreach (BonusEffect bonus in BonusItemTakeEffects) {
            bonus.Do(this);
        }
        if(_checkEnd())
            _endSuccess();
    }

    protected virtual void _endSuccess() {
        isCollectingNow = false;
    }

    protected virtual void _endFailure() {
        isCollectingNow = false;
    }
}
