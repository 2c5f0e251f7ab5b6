using UnityEngine;

public class ShadowZone : MonoBehaviour
{
    //these are the types of drawing
    public enum DRAWTYPE
    {
        WIREFRAME,
        FILLED
    }

    //this class is so when we calclulate where we are it will return the index of this shadow zone and
    //the scale for that given shadow in terms of the sortedby distance list
    public class ShadowCalcReturn
    {
        public int sortedIndex = 0;
        public float calculatedAlpha = 0.7f;
        public float calculatedScale = 1.0f;
    }


    public float radius = 0;
    [HideInInspector]
    public float oneOverRadisu = 0;


    public DRAWTYPE drawType = DRAWTYPE.WIREFRAME;

    public AnimationCurve transitionCurve = null;

    [HideInInspector]
    public Transform myT;
    [HideInInspector]
    public int sortedIndex = 0;//representing the last index we are at if at all

    //way to set the desired color of a shadow zone

    public Color drawColor = new Color(1.0f, 0.5f, 0.0f);

    public float desiredAlpha = 0.7f;

    public float desiredScaleMult = 1.0f;

    public void Init()
    {
        myT = transform;
        oneOverRadisu = 1.0f / radius;
    }
}
