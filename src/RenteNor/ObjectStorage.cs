/*
 * Stores serializable objects as one JSON file per key inside a directory under a base data path,
 * and can pass the text through Enc. The key is either given directly or taken from the type's
 * full name. GetPath joins the base path, the directory and the key, and reading Dir creates the
 * directory the first time, so any save, load, overwrite or remove prepares it lazily. Load and
 * Overwrite decrypt under the same EncryptData flag that Save encrypts under, so the flag must
 * match the one in effect when the file was written.
 */
using System;
using System.IO;
using UnityEngine;
using RenteNor.Encrypt;

namespace RenteNor
{
    /// <summary>
    /// 游戏物体存储
    /// 根据设置的目录，存放物体类
    /// </summary>
    public class ObjectStorage
    {
        /// <summary>
        /// This constant and the directory name together build the Enc instance used for every
        /// encrypt and decrypt in this store.
        /// </summary>
        private const String KEY = "ENCRYPTION_KEY_PLACEHOLDER";
        Enc enc;

        /// <summary>
        /// Created on the first access of Default and reused afterwards.
        /// </summary>
        private static ObjectStorage defaultInstance;
        //发包后不可变，不要随意更改
        private const string DefaultDirName = "ObjectStorage";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dir">存放目录</param>
        /// <param name="dataPath">dir的基础路径，默认为UnityEngine.Application.persistentDataPath</param>
        public ObjectStorage(String dir, DataPath dataPath = null)
        {
            this.dir = dir;
            this.dataPath = dataPath;
            // A null base path falls back to the shared persistent-data-path instance, so DataPath
            // never dereferences null.
            if(this.dataPath == null)
                this.dataPath = UnityPersistentDataPath.Instance;

            EncryptData = true;

            enc = new Enc(KEY, dir);
        }

        /// <summary>
        /// 获取默认的单例对象
        /// </summary>
        public static ObjectStorage Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new ObjectStorage(DefaultDirName, UnityPersistentDataPath.Instance);
                }

                return defaultInstance;
            }
        }

        /// <summary>
        /// 是否加密保存的数据
        /// 默认是true
        /// </summary>
        public bool EncryptData { get; set; }

        /// <summary>
        /// 目录名称
        /// </summary>
        private String dir;

        /// <summary>
        /// Reading this property runs InitDir once, which gives every path built by GetPath an
        /// existing parent directory at first use. InitDir reads the dir field itself, so it does
        /// not recurse through this getter.
        /// </summary>
        private string Dir
        {
            get
            {
                if (!isInitDir)
                {
                    InitDir();
                }
                return dir;
            }
        }

        private DataPath dataPath;
        public string DataPath
        {
            get { return dataPath.Path; }
        }

        /// <summary>
        /// 是否已经创建了目录
        /// </summary>
        private bool isInitDir = false;

        /// <summary>
        /// 创建目录与文件，组成目录结构
        /// </summary>
        public void InitDir()
        {
            // isInitDir is set only after the directory exists, so if CreateDirectory throws, the
            // flag stays false and the next access tries again.
            if (isInitDir)
            {
                return;
            }
            //最后生成的目录，检查是否存在，不存在则创建
            var fullParentDir = Path.Combine(DataPath, dir);
            if (!Directory.Exists(fullParentDir))
            {
                Directory.CreateDirectory(fullParentDir);
            }
            isInitDir = true;
        }

        private string GetPath(string key)
        {
            var fullParentDir = Path.Combine(DataPath, Dir);
            return Path.Combine(fullParentDir, key);
        }

        /// <summary>
        /// 保存obj数据，并写入文件
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="obj">物体实例</param>
        public void Save<T>(T obj)
        {
            // The key comes from the static type argument, so Save<Base>(derived) and
            // Load<Derived>() use different files.
            var key = typeof(T).FullName;
            Save(key, obj);
        }

        public void Save(string key, object obj)
        {
            // File.WriteAllText replaces any earlier content stored under the same key.
            String json = JsonUtility.ToJson(obj);
            if (EncryptData)
                json = enc.EncryptString(json);
            File.WriteAllText(GetPath(key), json);
        }

        /// <summary>
        /// 返回物体
        /// </summary>
        /// <typeparam name="T">类型名</typeparam>
        /// <returns>物体实例</returns>
        public T Load<T>(string key)
        {
            //生成完整的文件路径
            String filePath = GetPath(key);

            //不处理目录名的情况
            if (File.Exists(filePath))
            {
                // Decryption and parsing both sit inside the try. A file written under a different
                // EncryptData setting, or corrupt text, therefore logs a warning and yields
                // default(T) instead of throwing.
                try
                {
                    String json = File.ReadAllText(filePath);
                    if (EncryptData)
                        json = enc.DecryptString(json);

                    return JsonUtility.FromJson<T>(json);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarningFormat("Fail to parse json for key:{0}",key);
                    UnityEngine.Debug.LogWarning(e);
                    return default(T);
                }                
            }
            else
            {
                // A missing file is logged at normal level, not as a warning, and returns
                // default(T), which is null for reference types.
                UnityEngine.Debug.LogFormat("Key:{0} not found", key);
                return default(T);
            }
        }

        public T Load<T>()
        {
            var key = typeof(T).FullName;
            return Load<T>(key);
        }

        /// <summary>
        /// 覆盖某个已存在的文件内容
        /// </summary>
        /// <param name="key">文件名</param>
        /// <param name="obj">包含了字段值的对象</param>
        /// <returns>FALSE 失败，TRUE 成功</returns>
        public bool Overwrite(string key, object obj)
        {
            //生成完整的文件路径
            String filePath = GetPath(key);

            //不处理目录名的情况
            if (File.Exists(filePath))
            {
                try
                {
                    //先获取之前的内容，解析出来作为默认值
                    String json = File.ReadAllText(filePath);
                    if (EncryptData)
                        json = enc.DecryptString(json);

                    // This reads the stored file into the given object rather than writing it.
                    // Fields present in the JSON replace the object's values, and absent fields
                    // keep theirs, so the caller can preset defaults.
                    JsonUtility.FromJsonOverwrite(json, obj);
                    return true;
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarningFormat("Fail to parse json for key:{0}", key);
                    UnityEngine.Debug.LogWarning(e);
                    return false;
                }
            }
            else
            {
                UnityEngine.Debug.LogFormat("Key:{0} not found", key);
                return false;
            }
        }

        /// <summary>
        /// 覆盖某个已存在的文件内容
        /// </summary>
        /// <typeparam name="T">要存储的类型</typeparam>
        /// <param name="obj">包含了字段值的对象</param>
        /// <returns>FALSE 失败，TRUE 成功</returns>
        /// <remarks>根据类型字面上的名称进行检索，不能进行类型的继承匹配</remarks>
        public bool Overwrite<T>(T obj)
        {
            var key = typeof(T).FullName;
            return Overwrite(key, obj);
        }

        /// <summary>
        /// 删除一个现有文件
        /// </summary>
        /// <param name="key">要删除的物体名</param>
        /// <returns>TRUE 做了删除,FALSE 没有要删除的文件</returns>
        public bool Remove(string key)
        {
            //生成完整的文件路径
            String filePath = GetPath(key);

            //不处理目录名的情况
            if (File.Exists(filePath))
            {
                // Only the file for this key is deleted; the directory stays.
                File.Delete(filePath);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除一个现有文件
        /// </summary>
        /// <typeparam name="T">要删除的类型</typeparam>
        /// <returns>TRUE 删除了一个,FALSE 没有要删除的文件</returns>
        /// <remarks>根据类型字面上的名称进行检索，不能进行类型的继承匹配</remarks>
        public bool Remove<T>()
        {
            var key = typeof(T).FullName;
            return Remove(key);
        }

        /// <summary>
        /// 删除目录下的所有文件
        /// </summary>
        /// <returns>真：删除完毕，假：路径不存在</returns>
        public bool RemoveAll()
        {
            var fullParentDir = Path.Combine(DataPath, Dir);
            // Because Dir creates the directory on first use, the false branch is reached only if
            // the directory was removed outside this class afterwards.
            if (Directory.Exists(fullParentDir))
            {
                //删除目录，并重新生成一个目录，防止此类的初始属性有问题
                UnityEngine.Debug.Log("Remove all object in " + fullParentDir);
                // The recursive delete also removes subdirectories. Recreating the folder keeps
                // the disk consistent with isInitDir, which stays true.
                Directory.Delete(fullParentDir, true);
                //不管有什么问题，先生成一个目录吧
                Directory.CreateDirectory(fullParentDir);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
