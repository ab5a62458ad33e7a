/*
 * Serializable save state for the puzzle game: current level, whether the level's ad box has been
 * opened, sound switches, and lives with their next refill time. It also holds four booster counts
 * addressed by index. The constructor gives new-player defaults, taking the life cap from the game
 * config when PuzzleMatchManager has one.
 */
using DalnoRa.Game.Common;
using System;
using UnityEngine;

[Serializable]
public class GameData
{
    public bool isLocalData;

    /// <summary>
    /// 当前关卡
    /// </summary>
    public int numLevel;
    /// <summary>
    /// 是否已经开启当前关的宝箱
    /// </summary>
    public bool isOpenADBox;

    /// <summary>
    /// 音乐开关
    /// </summary>
    public bool isOpenMusic;
    /// <summary>
    /// 音效开关
    /// </summary>
    public bool isOpenVoice;
    /// <summary>
    /// 当前生命值
    /// </summary>
    public int numlives;
    /// <summary>
    /// 回复生命时间
    /// </summary>
    public string nextlifetime;

    public int numboosters1;
    public int numboosters2;
    public int numboosters3;
    public int numboosters4;

    public GameData()
    {
        numLevel = 1;
        isOpenADBox = false;
        isOpenMusic = true;
        isOpenVoice = true;
        // Stored as the text of DateTime.ToBinary, so readers parse it as a long and convert back
        // with DateTime.FromBinary.
        nextlifetime = DateTime.Now.ToBinary().ToString();
        if (PuzzleMatchManager.Instance != null && PuzzleMatchManager.Instance.gameConfig != null)
        {
            numlives = PuzzleMatchManager.Instance.gameConfig.maxLives;
        }
        else
        {
            // Fallback when no config is available yet, for example before PuzzleMatchManager
            // exists.
            numlives = 10;
        }
    }

    /// <summary>
    /// Ids 0 to 3 map to numboosters1 to numboosters4; any other id reads as 0, and
    /// SetBoosterNumById ignores it.
    /// </summary>
    public int GetBoosterNumById(int id)
    {
        if (id == 0)
        {
            return numboosters1;
        }
        else if (id == 1)
        {
            return numboosters2;
        }
        else if (id == 2)
        {
            return numboosters3;
        }
        else if (id == 3)
        {
            return numboosters4;
        }
        return 0;
    }

    public void SetBoosterNumById(int id, int num)
    {
        if (id == 0)
        {
            numboosters1 = num;
        }
        else if (id == 1)
        {
            numboosters2 = num;
        }
        else if (id == 2)
        {
            numboosters3 = num;
        }
        else if (id == 3)
        {
            numboosters4 = num;
        }
    }

    /// <summary>
    /// 去下一关
    /// </summary>
    public void GoNextLevel()
    {
        numLevel++;
        // Each new level starts with its ad box unopened.
        isOpenADBox = false;
    }
}
