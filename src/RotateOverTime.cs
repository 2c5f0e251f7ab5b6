/*
 * Rotates and moves either one transform or a group of transforms at a fixed step rate. Each step
 * applies all the time elapsed since the previous step, so the motion does not depend on frame
 * rate.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour{

    #region InspectorVariables
        
        [SerializeField]
        private Transform myT = null;
        [SerializeField]
        private Transform[] optGroup;
        
        private  float nextUpdate = 0.0f;
        
        [SerializeField]
        private Space space = Space.Self;
        [SerializeField]
        Vector3 rotationVector = Vector3.zero;
        [SerializeField]
        Vector3 translationForward = Vector3.zero;
        
        [SerializeField]
        private float rotSpeed = 1.0f;
        [SerializeField]
        private float transSpeed = 1.0f;
        
        
        private AvgFilterF tfilter = new AvgFilterF(60);

        private float updateRate = 0.02f;
        private float sinceUpdate = 0.0f;
    #endregion

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        if(myT == null)
        {

        }
    }

    void Update()
    {
        
        // Frame time builds up here until a step spends it. For example, three 0.01 s frames give
        // 0.03 s, which with rotSpeed 90 turns 2.7 degrees.
        sinceUpdate += Time.deltaTime;
        if(nextUpdate < Time.time)
        {
            
            // A single myT takes precedence; optGroup is used only when myT is unassigned.
            if(myT != null)
            {
                float movementTime = sinceUpdate;
                myT.Rotate(rotationVector, movementTime * rotSpeed, space);
                // translationForward is added in world space whatever space is set to, since space
                // applies only to the rotation.
                myT.position += (translationForward * movementTime * transSpeed);
                
                nextUpdate = Time.time + updateRate;
            }
            else if(optGroup != null)
            {
                float movementTime = sinceUpdate;
                
                float rotMultiple = movementTime * rotSpeed;
                for(int i = 0; i < optGroup.Length; i++)
                {
                    optGroup[i].Rotate(rotationVector, rotMultiple, space);
                    optGroup[i].position += (translationForward * movementTime * transSpeed);
                }
                
                nextUpdate = Time.time + updateRate;
            }
            // This reset also happens when neither target is set; in that case nextUpdate is not
            // advanced and the check runs every frame.
            sinceUpdate = 0.0f;
        }
    }
}
