using UnityEngine;

public class UpgradeController : MonoBehaviour {
    public UISprite[] checkBoxFills;
    public UILabel upgradeCost;
    public int upgradeID;

    public UpgradeData[] upgradeData;

    [System.Serializable]
    public class UpgradeData {
        public int cost;
        public float upgradeValue = 1.0f;
    }

    private int curOwned = -1;
    private int curCostNeeded = -1;
    private float curUpgradeValue = -1;
    public ShipSelectManager ssm;

    /// <summary>
    /// allow the upgrade selecter to initiate the class and set level.
    /// </summary>
    /// <param name="pos">Index of the highest owned level, -1 when none is owned.</param>
    /// <returns> The value associated with the owned level, or -1 when there is none.</returns>
    public float Init(int pos) {
        float retVal = -1;
        Clean();
        for (int i = 0; i < pos+1; i++) {
            checkBoxFills[i].gameObject.SetActive(true);
        }

        if ((pos+1) < 4) {
            curCostNeeded = upgradeData[(pos+1)].cost;
            curUpgradeValue = upgradeData[(pos+1)].upgradeValue;
            if (pos >= 0)
            {
                retVal = upgradeData[pos].upgradeValue;
            }
            curOwned = pos;
            upgradeCost.text = curCostNeeded.ToString();
        }
        else if (pos == 3) { //its maxed
            upgradeCost.text = "N/A";
            curCostNeeded = -1;
            retVal = upgradeData[3].upgradeValue;
        }
        else {
            upgradeCost.text = "N/A";
            curCostNeeded = -1;
        }
        return retVal;
    }

    protected void Clean() {
        for (int i = 0; i < checkBoxFills.Length; i++) {
            checkBoxFills[i].gameObject.SetActive(false);
        }
    }

    void OnClick() {
        if (curCostNeeded > -1) {
            int curUpgradeLevel = curOwned + 1 + 1; //plus 1 for index starting at zero and plus another for buy being one ahead
            if (curUpgradeLevel >= 5) { //just in case something happens for some reason. trying to buy beyond max.
                curUpgradeLevel = 4;
            }
            ssm.UpgradeClicked(upgradeID,curUpgradeLevel,curUpgradeValue,curCostNeeded);
        }
    }
}
