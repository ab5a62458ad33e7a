/*
 * Loads five template tables from Resources and passes lookups to the shared TemplateService,
 * which keeps the parsed rows. Each table's asset name comes from its row type, and the bytes are
 * handed to TemplateService.Parse. Parse ignores a type it already holds, so calling Init again
 * leaves loaded tables as they are. GetAllData and GetData return null, after TemplateService logs
 * an error, when a table was never loaded.
 */
using System;
using System.Collections.Generic;
using RenteNor.Resource.AssetLoad;
using RenteNor.Singleton;
using Template.TemplateData;
using UnityEngine;

namespace Config
{
    public class TemplateManager : SingletonMonoBehaviour<TemplateManager>
    {
        public void Init()
        {
            LoadAllData();
        }
        public void LoadAllData()
        {
            LoadData<ChargeLevelObject>();
            LoadData<FriendMultipleObject>();
            LoadData<SignRewardObject>();
            LoadData<BoxRewardObject>();
            LoadData<OnlineRewardObject>();
        }


        public Dictionary<int, T> GetAllData<T>() where T : TemplateObject, new()
        {
            return TemplateService.Instance.GetAll<T>();
        }

        public T GetData<T>(int id) where T : TemplateObject, new()
        { 
            return TemplateService.Instance.Get<T>(id);
        }

        // 加载模板
        private void LoadData<T>() where T : TemplateObject, new()
        {
            // The type name is split on '.' and the last part is kept, with every "Object"
            // removed. For example, ChargeLevelObject becomes "ChargeLevel", so the asset path is
            // Excels/ChargeLevel.
            String[] nameArr = string.Concat(typeof(T)).Replace("Object", "").Trim().Split('.');

            // Resources.Load returns null for a missing asset, so a table with no matching asset
            // throws here before Parse runs.
            byte[] data = Resources.Load<TextAsset>("Excels/"+nameArr[nameArr.Length - 1]).bytes;
            TemplateService.Instance.Parse<T>(data);
        }
        
       
        // 加载模板Json表格
        private T LoadTemplate<T>(string file) 
        {
            return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Data/Templates/" + file).text);
        }

        private Dictionary<Type, Dictionary<int, TemplateObject>> _tables = new Dictionary<Type, Dictionary<int, TemplateObject>>();
    }
}
