/*
 * Maps sign-in reward entries to icons and display text, and applies booster rewards to the saved
 * game data. The kind field selects the case: 1 red packet, 2 gold, 3 booster, where arg picks the
 * booster.
 */
using DalnoRa.Game.Common;
using RenteNor.Tracking;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardManager : MonoBehaviour
{
    public static RewardManager Instance;

    [SerializeField] private Sprite redPacketSprite;
    [SerializeField] private Sprite goldSprite;
    [SerializeField] private Sprite[] daoJuSpirte;

    private void Awake()
    {
        // Unlike RedEnvelopeManager, the first instance is kept and any later copy destroys
        // itself. The survivor persists across scene loads.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
            
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public Sprite GetRewardSprite(SignRewardData signRewardData)
    {
        if (signRewardData.kind == 1)
        {
            return redPacketSprite;
        }
        if (signRewardData.kind == 2)
        {
            return goldSprite;
        }
        if (signRewardData.kind == 3)
        {
            // arg is 1-based here, so arg 1 gives the first sprite. Values outside the array
            // length throw.
            return daoJuSpirte[signRewardData.arg-1];
        }

        return null;
    }

    public void AddReward(List<SignRewardData> rewardData)
    {
        // In this loop only kind 3 entries change saved data. Kinds 1 and 2 pass through with no
        // effect.
        for (int i = 0; i < rewardData.Count; i++)
        {
            //红包
            if (rewardData[i].kind == 1)
            {
            }
            //金币
            else if (rewardData[i].kind == 2)
            {
            }
            //道具
            else if (rewardData[i].kind == 3)
            {
                AddDaoJu(rewardData[i].arg, (int)rewardData[i].num);
            }
        }
    }

    public void AddDaoJu(int id, int num)
    {
        // Read, add, write back. A negative num lowers the count.
        int tempNum = SceneDataManager.Instance.GetGameData().GetBoosterNumById(id);
        tempNum += num;
        SceneDataManager.Instance.GetGameData().SetBoosterNumById(id, tempNum);
    }

    public static string GetRewardDesc(SignRewardData signRewardData)
    {
        string tempStr = "";

        // Red packets show an amount with the currency unit, for example 0.3 becomes "0.3元". Every
        // other kind shows a count, for example 5 becomes "×5".
        if (signRewardData.kind == 1)
        {
            tempStr = signRewardData.num + "元";
        }
        else
        {
            tempStr = "×" + signRewardData.num;
        }
        return tempStr;
    }

}
