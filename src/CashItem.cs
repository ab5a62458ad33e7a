/*
 * One selectable cash amount in a wallet popup: switching its toggle on reports the item's id to
 * NewGetCashPopup and tints the amount text, and SetItemStyle picks which badge icon is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashItem : MonoBehaviour {
    public Toggle toggle;
    public int id;
    public Text cashNum;
    public NewGetCashPopup myWalletPage;
    public Image xinRenIcon;
    public Image meizhouIcon;

    private void Awake()
    {
        toggle.onValueChanged.AddListener((bool state)=>{
            if(state)
            {
                myWalletPage.OnChoseCashItem(id);
                cashNum.color = Color.white;
            }
            else
            {
                cashNum.color = Color.gray;
            }
        });
    }

    public enum CashType
    {
        normal,
        xinRen,
        meiZhou
    }

    public void SetItemStyle(CashType _cashType)
    {
        // Both icons are hidden first, so restyling a reused item clears the old badge; in this
        // switch only xinRen turns one back on.
        xinRenIcon.enabled = false;
        meizhouIcon.enabled = false;
        switch (_cashType)
        {
            case CashType.normal:
                break;
            case CashType.xinRen:
                xinRenIcon.enabled = true;
                break;
            case CashType.meiZhou:
                break;
        }
    }
}
