/*
 * Condition whose Check returns the result field, without applying inverse.
 */
using UnityEngine;

public class TestCondition : Condition {
	public bool result;

	public override bool Check() {
		return result;
	}
}
