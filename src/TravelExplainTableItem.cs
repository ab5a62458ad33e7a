/*
 * Fills one stage-table row from a FriendMultipleObject: a stage label from its id, its money
 * goal, and its multiplier after a times sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class TravelExplainTableItem : MonoBehaviour {
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text goal;
    [SerializeField]
    private Text beiLv;

    public void SetTableValue(FriendMultipleObject data) {
        title.text = "第" + data.id.GetCNByNum () + "阶段";
        goal.text = data.showMoney;
        beiLv.text = "×" + data.showMulti;
    }
}
