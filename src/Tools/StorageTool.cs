/*
 * Saves and loads an object with BinaryFormatter in a ".data" file named after model.ToString(),
 * under GameDefine.DataPath on a Windows player and GameDefine.PersonalPath elsewhere.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Tools;
using UnityEngine;

namespace Tools
{
    public class StorageTool
    {
        static string cfg_BasePath
        {
            get
            {
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    return GameDefine.DataPath;
                }
                else
                {
                    return GameDefine.PersonalPath;
                }
            }

        }

        /// <summary>
        /// 读一个模型
        /// </summary>
        public static void LoadClassFromLocal<T>(ref T model)
        {
            // The file name comes from the passed instance, so model must be non-null and give the
            // same ToString as when it was saved; a missing file leaves model unchanged.
            string savePath = cfg_BasePath + "/" + model.ToString() + ".data";
            if (File.Exists(savePath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using (FileStream fsread = File.Open(savePath, FileMode.Open))
                {
                    model = (T)formatter.Deserialize(fsread);
                }
            }
        }

        public static void SaveClassToLocal<T>(T model)
        {
            string savePath = cfg_BasePath + "/" + model.ToString() + ".data";
            // Any old file is deleted and the whole object is written anew.
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }

            using (FileStream fswrite = File.Create(savePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fswrite, model);
            }
        }
    }
}
