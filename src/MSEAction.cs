/*
 * Bundles scene changes that Play fires together: toggling GameObjects and behaviours, running
 * tweens and animation clips, and starting audio. After pauseTime seconds, Update reports
 * ActionCompleted to every registered IActionComplete and disables the component. The component
 * therefore only updates between a Play and that report. A non-loopable action makes its changes
 * only on its first Play; later calls report completion straight away.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TweenAction{
    public UITweener tween;
    public bool useManualEnd;
    public bool playForward = true;
    public bool useCurPosAsStart = true;
    public Vector3 manualEnd = Vector3.zero;
    public bool resetToBeginning = true;
}

[System.Serializable]
public class AnimationAction{
    public Animation animation;
    public AnimationClip animClip;
    public float animationSpeed = 1;
}

[System.Serializable]
public class GOEnableAction{
    public GameObject go;
    public bool enableAction;
}

[System.Serializable]
public class MonoEnableAction
{
    public MonoBehaviour mb;
    public bool enableVal;
}

public class MSEAction : MonoBehaviour {
    
    [SerializeField] private MonoEnableAction[] monoEnableActions;
    
    [SerializeField] private AnimationAction[] animationActions;
    
    [SerializeField] private TweenAction[] tweenActions;
    
    [SerializeField] private GOEnableAction[] enableActions;
    
    [SerializeField] private AudioSource[] optAudioSources;
    
    [SerializeField] private float pauseTime;
    
    List<IActionComplete> completeReceivers = new List<IActionComplete>();

    [HideInInspector]
    public bool alreadyPlayed = false;
    
    [SerializeField] public bool isLoopable = true;
    
    void Update()
    {
        if (pauseTimeOver < Time.time)
        {   
            for (int i = 0; i < completeReceivers.Count;i++)
            {
                if (completeReceivers[i] != null)
                {
                    completeReceivers[i].ActionCompleted(this);
                }
            }
            enabled = false;
        }
    }
    
    /// <summary>
    /// Disabling here keeps Update from reporting a completion before the first Play.
    /// </summary>
    public void Init(IActionComplete iacr)
    {
        completeReceivers.Add(iacr);
        enabled = false;
    }
    
    public void Play()
    {   
        // The completion report is made inside this call, so a receiver reacting to it runs before
        // Play returns.
        if (!isLoopable && alreadyPlayed)
        {
            for (int i = 0; i < completeReceivers.Count;i++)
            {
                if (completeReceivers[i] != null)
                {
                    completeReceivers[i].ActionCompleted(this);
                }
            }
            return;
        }
        alreadyPlayed = true;
        enabled = true;
        if (enableActions != null)
        {
            for (int i = 0; i < enableActions.Length; i++)
            {
            
                enableActions[i].go.SetActive(enableActions[i].enableAction);
            }
        }
        if (monoEnableActions != null && monoEnableActions.Length > 0)
        {
            for (int i = 0; i < monoEnableActions.Length; i++)
            {
                monoEnableActions[i].mb.enabled = monoEnableActions[i].enableVal;
            }
        }
        if (tweenActions != null)
        {
            for (int i = 0; i < tweenActions.Length; i++)
            {
                if (tweenActions[i].playForward)
                {
                    // Tweens whose type name contains Position are cast to TweenPosition, so their
                    // start can come from the current local position and their end can be
                    // overridden.
                    if (tweenActions[i].tween.GetType().ToString().Contains("Position"))
                    {
                        TweenPosition tp = (TweenPosition)tweenActions[i].tween;
                        if(tp != null  && tweenActions[i].useCurPosAsStart)
                        {
                            tp.from = tp.transform.localPosition;
                        }

                        if (tweenActions[i].useManualEnd)
                        {
                            tp.to = tweenActions[i].manualEnd;
                        }
                    }

                    if (tweenActions[i].resetToBeginning)
                    {
                        tweenActions[i].tween.ResetToBeginning();
                    }

                    tweenActions[i].tween.PlayForward();
                }
                else
                {
                    tweenActions[i].tween.PlayReverse();
                }
            }
        }
        if (animationActions != null)
        {
            for (int i = 0; i < animationActions.Length; i++)
            {
            
                // A speed above zero registers the clip under its own name and plays it at that
                // speed; zero or below stops every clip on that Animation.
                if (animationActions[i].animationSpeed > 0)
                {
                    animationActions[i].animation.AddClip(animationActions[i].animClip, animationActions[i].animClip.name);
                    animationActions[i].animation[animationActions[i].animClip.name].speed = animationActions[i].animationSpeed;
                    animationActions[i].animation.Play(animationActions[i].animClip.name);
                }
                else{
                    animationActions[i].animation.Stop();   
                }
            }
        }
        if (optAudioSources != null && optAudioSources.Length > 0)
        {
            for (int i = 0; i < optAudioSources.Length; i++)
            {
                optAudioSources[i].Play();
            }
        }
        
        // With pauseTime 0, Update sees the deadline pass on the next frame, not the same one,
        // because its check is strictly less-than.
        pauseTimeOver = Time.time + pauseTime;
    }
    
    float pauseTimeOver = float.PositiveInfinity;
}
