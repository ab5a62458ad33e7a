/*
 * Fills one leaderboard row from a RankEntity: a rank badge or number, the avatar, the name, and
 * the value panel chosen by rankType. GoldAnalysis shortens large gold amounts with a unit suffix,
 * and DecimalToString picks the number of decimal places from the size of the result.
 */
using DG.Tweening;
using DalnoRa.Core;
using DalnoRa.Packages.ThirdParty.TweenPro;
using RenteNor.Data;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    [SerializeField]
    private HeadIconItem headIconItem;
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text id;
    [SerializeField]
    private Image idImg;

    [SerializeField]
    private GameObject goldRankPage;
    [SerializeField]
    private Text goldText;
    [SerializeField]
    private GameObject starRankPage;
    [SerializeField]
    private Text starText;
    [SerializeField]
    private GameObject levelRankPage;
    [SerializeField]
    private Text levelText;

    private static string[] units = { "", "k", "m", "b", "t", "aa", "ab", "ac", "ad", "ae", "af" };
    private static string unit;
    private static StringBuilder goldShowTextSb = new StringBuilder();
    private static StringBuilder goldTextSb = new StringBuilder();

    public void RefreshInfo(int rankId ,RankEntity rankEntity)
    {
        // rankId is zero-based: ranks 0 to 2 show a sprite badge, and the rest show rankId + 1 as
        // text.
        if(rankId < 3)
        {
            this.idImg.sprite = SceneDataManager.Instance.GetRankNumImg(rankId);
            this.idImg.enabled = true;
            this.id.gameObject.SetActive(false);
        }
        else
        {
            this.idImg.enabled = false;
            this.id.gameObject.SetActive(true);
        }
        this.headIconItem.SetUrl(rankEntity.icon);
        this.id.text = (rankId + 1) + "";
        this.name.text = rankEntity.nickname;
        this.goldRankPage.SetActive(false);
        this.starRankPage.SetActive(false);
        this.levelRankPage.SetActive(false);
        // 1 is gold, 2 is stars and 3 is level; any other type leaves all three panels hidden.
        if (rankEntity.rankType == 1)
        {
            this.goldRankPage.SetActive(true);
            this.goldText.text = GoldAnalysis((decimal)rankEntity.param);
        }
        else if (rankEntity.rankType == 2)
        {
            this.starRankPage.SetActive(true);
            this.starText.text = rankEntity.param + "";
        }
        else if (rankEntity.rankType == 3)
        {
            this.levelRankPage.SetActive(true);
            this.levelText.text = rankEntity.param + "";
        }
    }

    #region 金币排行榜专用代码
    /// <summary>格式化金额显示</summary>
    public static string GoldAnalysis(decimal num)
    {
        int units_index = 0;
        int exp_m = 0;
        // Digit count of the rounded-up amount picks the suffix. For 1234567, 7 digits give
        // units_index 1, so the value becomes 1234.567 with unit k and prints as 1234.6k.
        char[] ret_str = decimal.Ceiling(num).ToString().ToCharArray();
        units_index = ret_str.Length / 3;
        exp_m = ret_str.Length % 3;
        units_index--;
        if (exp_m > 0 && exp_m != 2)
        {
            exp_m--;
        }
        else if (exp_m == 2)
        {
            exp_m = 0;
        }
        // Below six digits the amount is only rounded up with no suffix; 4321.5 becomes 4322 and
        // prints as 4322.0.
        if (ret_str.Length >= 6)
        {
            num = num / (decimal)Math.Pow(10, (units_index) * 3);
            num = num * (decimal)Math.Pow(10, exp_m);
            unit = units[units_index];
        }
        else
        {
            num = decimal.Ceiling(num);
            unit = units[0];
        }
        string str = DecimalToString(num);
        // goldTextSb and unit are static and reused between calls.
        goldTextSb.Remove(0, goldTextSb.Length);
        goldTextSb.Append(str);
        goldTextSb.Append(unit);
        return goldTextSb.ToString();
    }

    public static string DecimalToString(decimal d)
    {
        // Five or more integer digits after rounding up give no decimals, four give one, and fewer
        // give two; 123.456 prints as 123.46.
        if (decimal.Ceiling(d).ToString().Length >= 5)
        {
            return d.ToString("#0");
        }
        if (decimal.Ceiling(d).ToString().Length < 5)
        {
            if (decimal.Ceiling(d).ToString().Length >= 4)
            {
                return d.ToString("#0.0");
            }
        }
        return d.ToString("#0.00");
    }
    #endregion
}
