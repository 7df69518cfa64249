using UnityEngine;

public abstract class Condition : ScriptableObject {
    /// <summary>
    /// Each subclass must apply inverse itself in Check.
    /// </summary>
    public bool inverse; // Если true  - инвертирваоть результат
	public abstract bool Check();
}
