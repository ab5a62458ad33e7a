/*
 * Fills one earnings-record row with its creation time, formatted as yyyy-MM-dd HH:mm:ss, and its
 * amount prefixed with the yuan sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShouYiItem : MonoBehaviour
{
    [SerializeField]private Text time;
    [SerializeField]private Text money;
    public void RefreshInfo(RecordEntity recordEntity)
    {
        time.text = CashRecordItem.ConvertTimeMillis(recordEntity.createTime).ToString("yyyy-MM-dd HH:mm:ss");
        money.text = "￥" + recordEntity.param;
    }

}
