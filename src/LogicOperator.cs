/// <summary>
/// Choice between combining conditions with And or with OR.
/// </summary>
public enum LogicOperator
{
	And,
	OR
}
