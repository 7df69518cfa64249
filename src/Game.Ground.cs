using UnityEngine;

public partial class Game
{
	/// <summary>
	/// Asks the last phase that starts at or before posX and the one before it (phases overlap
	/// where one hands over to the next) and keeps the higher ground. With no ground there and
	/// addPhases set, the next phases are added while posX lies past the last one and it is ending, as
	/// PhaseGenerated adds stages.
	/// </summary>
	public Ground GetGroundPositionAndNormalAt(float posX, ref Vector3 position, ref Vector3 normal,
			out PhaseGenerated phaseGenerated, out StageGenerated stageGenerated, bool forceGeneration = false, bool addPhases = false) {
		Ground result = null;
		float maxY = float.MinValue;
		int checkedPhases = 0;
		phaseGenerated = null;
		stageGenerated = null;

		for (int i = _phasesGenerated.Count - 1; i >= 0 && checkedPhases < 2; i--) {
			var phase = _phasesGenerated[i];
			if (posX < phase.transform.position.x) {
				continue;
			}
			checkedPhases++;
			Vector3 pos = new Vector3(), norm = new Vector3();
			StageGenerated stage;
			Ground ground = phase.GetGroundPositionAndNormalAt(posX, ref pos, ref norm, out stage, forceGeneration);
			if (ground && pos.y > maxY) {
				result = ground;
				maxY = pos.y;
				phaseGenerated = phase;
				stageGenerated = stage;
				position = pos;
				normal = norm;
			}
		}

		while (!result && addPhases && _lastGeneratedPhase && _lastGeneratedPhase.IsEnding && _nextPhase && posX >= _lastGeneratedPhase.EndPoint.x) {
			_addPhase(_nextPhase);
			Vector3 pos = new Vector3(), norm = new Vector3();
			StageGenerated stage;
			result = _lastGeneratedPhase.GetGroundPositionAndNormalAt(posX, ref pos, ref norm, out stage, forceGeneration);
			if (result) {
				phaseGenerated = _lastGeneratedPhase;
				stageGenerated = stage;
				position = pos;
				normal = norm;
			}
		}

		if (!result) {
			position = new Vector3();
			normal = Vector3.up;
		}
		return result;
	}
}
