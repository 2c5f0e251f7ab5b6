/*
 * Runs enemy stages in order. Each stage gets this object at Start and reports back through
 * ActionCompleted, which starts the next stage. After the last stage, it can start the ultra and
 * move the camera.
 */
using UnityEngine;

public class MultiStageEnemy : MonoBehaviour, IActionComplete {
	[SerializeField] MSEStage[] enemyStages;
	[SerializeField] UltraController optUltraController;

	[SerializeField] CameraMoveController optCamMoveCon;

	int completedStages = 0;

	[SerializeField] bool playOnAwake = false;

	bool isFinished;

	void Start(){
		for(int i = 0; i < enemyStages.Length; i++)
			enemyStages[i].Init(this);

		completedStages = 0;

		if(playOnAwake)
			enemyStages[0].RunStage();

		isFinished = false;
	}

	public void RunMSE() {
		isFinished = false;
		completedStages = 0;
		enemyStages[0].RunStage();
	}

	void Update () {
	}

	public void ActionCompleted(MSEAction msea){
		if(isFinished)
			return;

		completedStages++;

		// With 3 stages, the first two completions start stages 1 and 2; the third sets
		// isFinished, so later completions are ignored.
		if(completedStages >= enemyStages.Length){
			if(optUltraController != null){
				StaticData.canTakeDamage = false;
				optUltraController.RunUltra();
			}
			if(optCamMoveCon)
				optCamMoveCon.MSENextMove();

			isFinished = true;
		}else {
			enemyStages[completedStages].RunStage();
		}
	}
}
