/*
 * Shows the red-packet record list. Show requests the records from the server and, on success,
 * reverses them and opens a scrolling list with one prefab row per record. Each row is filled
 * through UpdateRecordInfo by its index.
 */
using DalnoRa.Core;
using DalnoRa.Game.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Network;
using Network.Proto;
using Tools.UI;

public class GetCashRecordPopup : Popup
{
    [SerializeField] private UIScrollControl uisc;
    [SerializeField] private TopBack _topBack;
    
    private List<RecordEntity> relist=new List<RecordEntity>();

    protected override void Start() {
        base.Start();
        _topBack.SetTitle("红包记录");
        _topBack.SetClickEvent(Close);
        
    }

    private void Init()
    {
        
        new CGOpenToDayRecord(2).SendMessage().AddMessageEvent(delegate(GCBase data) {
            var gc = data as GCOpenToDayRecord;
            if (gc.result) {
                relist = gc.record;
              
                // Reversed in place, so index 0 becomes the last record of the reply.
                relist.Reverse();
                var _prefab = Resources.Load<GameObject>("Item/GetCashRecordItem");
                // Row height is taken from the prefab's RectTransform, and the scroll control lays
                // out that many rows.
                uisc.OpenControl(_prefab, gc.record.Count, _prefab.gameObject.GetComponent<RectTransform>().rect.height,UpdateRecordInfo);
            }
        });
    }
 
    public void Show() {
        Init();
    }

   void UpdateRecordInfo(int index,GameObject obj)
   {
       obj.GetComponent<CashRecordItem>().Init(relist[index]);
   }
}
