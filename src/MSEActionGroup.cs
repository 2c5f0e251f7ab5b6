/*
 * Plays a list of MSEActions one after another in a loop. Progress starts the current action, and
 * each completion callback starts the next, skipping a non-loopable action that has already
 * played.
 */
using UnityEngine;
using IEnum;

public interface IActionComplete{
    void ActionCompleted(MSEAction msea);
}

public class MSEActionGroup : MonoBehaviour, IActionComplete {

    [SerializeField] private MSEAction[] actions;

    int currentAction;

    // Use this for initialization
    void Start()
    {
    }

    public void Init()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Init(this);
        }
        currentAction = 0;
    }

    public void Progress()
    {
        actions[currentAction].Play();
        currentAction = (currentAction + 1) % actions.Length;
    }

    public void ActionCompleted(MSEAction msea)
    {
        // currentAction already points past the finished action. With A non-loopable in A,B,C, the
        // order runs A,B,C,B,C.
        if (!actions[currentAction].isLoopable && actions[currentAction].alreadyPlayed)
        {
            SkipAction();
        }
        Progress();
    }

    public void SkipAction()
    {
        currentAction = (currentAction + 1) % actions.Length;
    }
    
    public void DisableAllActions()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].enabled = false;
        }
    }
}
