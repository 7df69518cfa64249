/*
 * Combines child conditions: Check runs them in array order and stops early, And at the first
 * false and any other operator at the first true, then flips the result when inverse is set.
 */
using UnityEngine;

/// <summary>
/// Логический оператор над набором условий
/// </summary>
public class CollectionCondition : Condition {

	public LogicOperator logicOperator;
	public Condition[] conditions;
	
	public override bool Check() {
		bool result;
		if(logicOperator == LogicOperator.And) { // Логическое условие И
			result = true;
			for (int counter = 0; counter < conditions.Length; counter++) { // проверка условий до первого невыполненного
				if(!conditions[counter].Check()) {
					result = false;
					break;
				}
			}
		} else {
			// With an empty array this path yields false, while And yields true.
			result = false;
			for (int counter = 0; counter < conditions.Length; counter++) {
				if(conditions[counter].Check()) {
					result = true;
					break;
				}
			}
		}
		return inverse ? !result : result;
	}

	public override string ToString() {
		return this.GetType().Name + (inverse ? " non " : " ") + conditions;
	}
}
