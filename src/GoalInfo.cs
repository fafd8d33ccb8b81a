using UnityEngine;

/// <summary>
/// One hole's marker on the stage-mode goal bar.
/// </summary>
public class GoalInfo : MonoBehaviour {

	public Animator _stageGoalAnimator;
}
