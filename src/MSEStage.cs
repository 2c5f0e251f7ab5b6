/*
 * Runs one stage of a sequence. Init wires the optional transition actions, enemy death receivers
 * and action group, and records who to notify. RunStage plays the transition-in action if set,
 * else progresses the group at once; that action's completion then progresses the group. When
 * enough enemies die, stage-over toggles apply, actions are disabled, and the transition-out
 * plays, whose completion notifies each receiver with null.
 */
using System.Collections.Generic;
using UnityEngine;

public class MSEStage : MonoBehaviour, IEnemyDestroyed, IActionComplete  {
	[SerializeField] MSEAction optTransitionToAction;
	[SerializeField] MSEAction optTransitionOutAction;
	[SerializeField] EnemyBase[] destroyRequirements;
	[SerializeField] MSEActionGroup actionsGroup;
	[SerializeField] StageOverActions[] stageOverActions;

	int destroyedCount = 0;

	List<IActionComplete> completedReceivers = new List<IActionComplete>();

	public void Init(IActionComplete iac){
		if(optTransitionOutAction != null)
			optTransitionOutAction.Init(this);

		if(optTransitionToAction != null)
			optTransitionToAction.Init(this);

		if(destroyRequirements != null)
			for(int i = 0; i < destroyRequirements.Length; i++)
				destroyRequirements[i].RegisterDeathReceiver(this);

		if(actionsGroup != null)
			actionsGroup.Init();

		destroyedCount = 0;

		// Each Init call appends another receiver without checking, so calling it twice notifies
		// the same receiver twice.
		completedReceivers.Add(iac);
	}

	public void RunStage(){

		if(optTransitionToAction != null){
			optTransitionToAction.Play();
		} else {
			if(actionsGroup != null)
				actionsGroup.Progress();
		}
	}


	void Update(){
	}


	public void ActionCompleted(MSEAction msea){
		if(msea == optTransitionToAction && actionsGroup != null){
			actionsGroup.Progress();
		} else if(msea == optTransitionOutAction){
			for(int i = 0; i < completedReceivers.Count; i++)
				completedReceivers[i].ActionCompleted(null);
		}
	}

	public void EnemyDestroyed(EnemyBase eb){
		destroyedCount++;
		// Counts calls, not distinct enemies: with three requirements the third death ends the
		// stage, and later calls repeat this block.
		if(destroyedCount >= destroyRequirements.Length){

			if(stageOverActions != null && stageOverActions.Length > 0){
				for(int i = 0; i < stageOverActions.Length; i++){
					if(stageOverActions[i].goEnable != null)
						stageOverActions[i].goEnable.SetActive(stageOverActions[i].value);
					if(stageOverActions[i].scriptEnable != null)
						stageOverActions[i].scriptEnable.enabled = stageOverActions[i].value;
				}
			}

			enabled = false;

			if(actionsGroup != null)
				actionsGroup.DisableAllActions();

			// Without a transition-out action, receivers are notified immediately instead of
			// waiting for ActionCompleted.
			if(optTransitionOutAction != null){
				optTransitionOutAction.Play();
			} else {
				for(int i = 0; i < completedReceivers.Count; i++)
					completedReceivers[i].ActionCompleted(null);
			}
		}
	}

	[System.Serializable]
	public class StageOverActions{
		public MonoBehaviour scriptEnable;
		public GameObject goEnable;
		public bool value;
	}
}
