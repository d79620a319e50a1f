/*
 * Reads a stage layout from a CSV text asset in Resources into a grid of ints that other scripts
 * query by row and column. Load must run before any getter. The first line is stored as the
 * stage's move count, and every following line becomes a row. Rows are stored bottom-up, so row 0
 * holds the file's last line.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// CSVファイルによるマップ情報を読み込むスクリプト
/// </summary>
public class LoadCSV : MonoBehaviour
{
    #region 定数
    //ステージファイルのパス
    private const string FILE_NAME = "Stages/StageData";
    #endregion

    private int mHeight; //高さ
    private int mWidth; //幅
    // マップ情報
    private List<int[]> mStageData = new List<int[]>();

    private int mTesuu; //ステージごとの手数

    public void Load(int stageNum)
    {
        mTesuu = 99;
        mStageData.Clear();

        // csvファイル
        TextAsset csvFile = Resources.Load(FILE_NAME + stageNum) as TextAsset;
        // List
        List<string[]> csvData = new List<string[]>();
        // ReadLine
        StringReader reader = new StringReader(csvFile.text);

        // The first line must be a bare integer; otherwise int.Parse throws before any grid row is
        // read.
        mTesuu = int.Parse(reader.ReadLine());

        // 行数分ReadLine
        while (reader.Peek() > -1)
        {
            // 一行ずつ
            string line = reader.ReadLine();
            // コンマで区切る
            csvData.Add(line.Split(','));
        }

        // Stageの高さは行数
        mHeight = csvData.Count;
        // Stageの幅はコンマの数
        mWidth = csvData[0].Length;

        // 一番長い要素を幅にする
        for (int i = 0; i < mHeight; i++)
        {
            if (mWidth < csvData[i].Length)
            {
                mWidth = csvData[i].Length;
            }
        }

        // Walking the lines from last to first flips the file so that y grows upward. Every row
        // must have mWidth numeric fields, since each row is read up to the widest width.
        for (int y = mHeight - 1; y >= 0; y--)
        {
            int[] intArray = new int[mWidth];
            for (int x = 0; x < mWidth; x++)
            {
                intArray[x] = int.Parse(csvData[y][x]);
            }
            mStageData.Add(intArray);
        }
    }

    /**
     * マップ情報の取得
     * 範囲外のアクセス時は-1を返す
     */
    public int GetStageData(int y, int x)
    {
        if (y < 0 || y >= mHeight || x < 0 || x >= mWidth)
        {
            return -1;
        }
        return mStageData[y][x];
    }

    /**
     * マップの行数取得
     */
    public int GetHeight()
    {
        return mHeight;
    }

    /**
     * マップの列数取得
     */
    public int GetWidht()
    {
        return mWidth;
    }

    /**
     * マップの手数取得
     */
    public int GetTesuu()
    {
        return mTesuu;
    }
}
