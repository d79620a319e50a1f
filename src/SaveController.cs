/*
 * Stores each stage's clear flag in a binary file under Application.persistentDataPath, laid out
 * as an Int32 stage count followed by one Boolean per stage. ReadData returns null when the file
 * is missing or unreadable, or when its count differs from GlobalScript.mStageCount, and the load
 * methods then fall back to all-false flags. WriteData sets one stage to true and rewrites the
 * whole file, and DeleteData rewrites it with every flag false. mSavePath is set in Awake, so
 * these static methods depend on a SaveController having awakened.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class SaveData
{
    /// <summary>
    /// The array length is fixed from mStageCount when the object is created, so a stageNum outside
    /// 0 to mStageCount - 1 throws IndexOutOfRangeException.
    /// </summary>
    private bool[] mIsClear = new bool[GlobalScript.mStageCount];


    public bool GetIsClear(int stageNum)
    {
        return mIsClear[stageNum];
    }

    public void SetIsClear(int stageNum, bool value)
    {
        mIsClear[stageNum] = value;
    }

    public void InitializeSaveData()
    {
        for (int i = 0; i < GlobalScript.mStageCount; i++)
            {
                SetIsClear(i, false);
            }
    }

}


public class SaveController : MonoBehaviour
{
    #region private
    private static string mSavePath;
    #endregion

    private void Awake()
    {
        mSavePath = Application.persistentDataPath + "/deki.bytes";
    }

    /// <summary>
    /// ステージごとのクリア判定を出すbool型の配列
    /// </summary>
    
    public static bool[] LoadIsClear()
    {
        SaveData loadData = new SaveData();
        loadData.InitializeSaveData();
        // The copy goes into a fresh all-false SaveData, so a null read leaves every stage
        // uncleared.
        SaveData data = ReadData();
        if (data != null)
        {
            for(int i = 0;i < GlobalScript.mStageCount;i++){
                loadData.SetIsClear(i, data.GetIsClear(i));
            }
        }

        bool[] isClears = new bool[GlobalScript.mStageCount];

        for(int i = 0; i < GlobalScript.mStageCount; i++){
            isClears[i] = loadData.GetIsClear(i);
        }

        return isClears;
    }

    //指定したステージのクリア判定を返す
    public static bool LoadIsClears(int stageNum)
    {
        // Builds the full flag array the same way LoadIsClear() does and returns a single entry,
        // which gives the same result as LoadIsClear(int).
        SaveData loadData = new SaveData();
        loadData.InitializeSaveData();
        SaveData data = ReadData();
        if (data != null)
        {
            for(int i = 0;i < GlobalScript.mStageCount;i++){
                loadData.SetIsClear(i, data.GetIsClear(i));
            }
        }

        bool[] isClears = new bool[GlobalScript.mStageCount];

        for(int i = 0; i < GlobalScript.mStageCount; i++){
            isClears[i] = loadData.GetIsClear(i);
        }

        return isClears[stageNum];
        

    }

    //指定したステージのクリア判定を返す（stageNumの整数値をつける）
    public static bool LoadIsClear(int stageNum)
    {
        SaveData loadData = new SaveData();
        loadData.InitializeSaveData();
        SaveData data = ReadData();
        if (data != null)
        {
            for (int i = 0; i < GlobalScript.mStageCount; i++)
            {
                loadData.SetIsClear(i, data.GetIsClear(i));
            }
        }
        return loadData.GetIsClear(stageNum);
    }

    //データを書き込み//セーブをする際にデータがどこのステージのものかを明らかにすため
    public static void WriteData(int stageNum)
    {
        SaveData loadData = new SaveData();
        loadData.InitializeSaveData();
        SaveData data = ReadData();
        if (data != null)
        {
            for(int i = 0;i < GlobalScript.mStageCount;i++){
                loadData.SetIsClear(i, data.GetIsClear(i));
            }
        }
           
        // Only this stage changes; the other stages keep the values read from the file, or false
        // if the read returned null.
        loadData.SetIsClear(stageNum, true);

        // FileMode.Create truncates any existing file; BinaryWriter writes the Int32 as 4 bytes
        // and each bool as 1 byte, so 60 stages give a 64-byte file.
        using (FileStream fileStream = new FileStream(mSavePath, FileMode.Create, FileAccess.Write))
        using (BinaryWriter writer = new BinaryWriter(fileStream))
        {
            writer.Write(GlobalScript.mStageCount);
            for (int i = 0; i < GlobalScript.mStageCount; i++)
            {
                writer.Write(loadData.GetIsClear(i));
            }
        }
    }

    //データを取ってくる
    private static SaveData ReadData()
    {
        SaveData loadData = null;
        // The bare catch turns any failure to open or read, such as a missing file or one cut
        // short, into null.
        try
        {
            using (FileStream fileStream = new FileStream(mSavePath, FileMode.Open, FileAccess.Read))
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                // A stored count that differs from the current stage count is treated as if there
                // were no save data at all.
                if (reader.ReadInt32() != GlobalScript.mStageCount)
                {
                    return null;
                }
                loadData = new SaveData();
                for (int i = 0; i < GlobalScript.mStageCount; i++)
                {
                    loadData.SetIsClear(i, reader.ReadBoolean());
                }
            }
        }
        catch
        {
            return null;
        }

        return loadData;
    }

    //データを消去する
    public static void DeleteData()
    {
        SaveData initData = new SaveData();

        initData.InitializeSaveData();

        using (FileStream fileStream = new FileStream(mSavePath, FileMode.Create, FileAccess.Write))
        using (BinaryWriter writer = new BinaryWriter(fileStream))
        {
            writer.Write(GlobalScript.mStageCount);
            for (int i = 0; i < GlobalScript.mStageCount; i++)
            {
                writer.Write(initData.GetIsClear(i));
            }
        }
    }
}
