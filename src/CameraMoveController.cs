using UnityEngine;

// Plays the level's camera moves in turn: the first when enabled, the next on MSENextMove.
public class CameraMoveController : MonoBehaviour
{
	[SerializeField] TweenPosition[] cameraMoves = new TweenPosition[0];

	int curMove = -1;
	bool halted = false;

	void OnEnable()
	{
		if(curMove < 0)
		{
			PlayMove(0);
		}
		else if(halted)
		{
			// go on with the move that disabling halted
			cameraMoves[curMove].enabled = true;
		}
		halted = false;
	}

	void OnDisable()
	{
		if(curMove >= 0 && cameraMoves[curMove].enabled)
		{
			cameraMoves[curMove].enabled = false;
			halted = true;
		}
	}

	public void MSENextMove()
	{
		if(enabled)
		{
			PlayMove(curMove + 1);
		}
	}

	void PlayMove(int i)
	{
		if(i >= cameraMoves.Length)
		{
			return;
		}
		if(curMove >= 0)
		{
			cameraMoves[curMove].enabled = false;
		}
		curMove = i;
		cameraMoves[i].ResetToBeginning();
		cameraMoves[i].PlayForward();
	}
}
