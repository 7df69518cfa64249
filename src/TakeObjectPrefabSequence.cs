using UnityEngine;

public class TakeObjectPrefabSequence : TakeObjectSequence<TakeObject> {
    
    public GameObject[] prefabs;     // Prefab objetc что собрать

    protected override checkResult _checkTake(TakeObject takeObject){
        // Compares against the prefab at the current index, so the order of the prefabs array is
        // the order the player must collect them in.
        return takeObject.Prefab == prefabs[CurrentIndex] ? checkResult.Success : checkResult.Failure;
    }

    protected override bool _checkEnd(){
        // CurrentIndex is read after the increment in _onItemTake, so with three prefabs the
        // sequence ends when the third item raises the index to 3.
        return CurrentIndex >= prefabs.Length;
    }
}
