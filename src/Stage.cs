/*
 * Builds a block grid from CSV stage data each time the object is enabled, keeping each cell's
 * type and spawned object in mStageData indexed [y][x]. Awake must run first: it loads the block
 * prefabs, break effects, LoadCSV, the root MainController and a pool of tile highlight objects.
 * OnEnable then rebuilds the grid and the reachability table. Breaking a Normal or Soft cell is
 * reported to MainController. ActiveTileUpdate marks reachable cells and moves pooled tiles onto
 * them, and CheckActiveTile reads those marks later.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage : MonoBehaviour
{
	// どのブロックなのかを判断する
	public enum BlockType
	{
		/// <summary>
		/// Member order fixes each type's integer, from None 0 to Soft 5. CSV cell values,
		/// StageData.mBlockType and the index into mBlockObject all use these numbers, so Bomb
		/// cells spawn mBlockObject[3].
		/// </summary>
		None,
		Normal,
		Wall,
        Bomb,
        Hard,
        Soft,
	}

    /// <summary>
    /// One grid cell: its type kept as an int so it compares directly with CSV values, the block
    /// object spawned for it, and its own row and column.
    /// </summary>
    class StageData
    {
        public int mBlockType;
        public GameObject mBlockObj;
        public int mY;
        public int mX;
        
        public StageData(int blockType,GameObject blockObj, int y, int x)
        {
            mBlockType = blockType;
            mBlockObj = blockObj;
            mY = y;
            mX = x;
        }
    }

    // ブロックの数
    private const int MAX_PANEL_COUNT = 16;
    // 爆弾でこわす範囲
    private const int BOMB_BREAK_AREA = 2;
    // 一度に作るタイル数
    private const int TILE_COUNT = 14;
    /// <summary>
    /// Parking spot for tile effects not in use; reset moves every effect to (-16, -16) to hide it
    /// off screen.
    /// </summary>
    private const float TILE_DEFAULT_POS = -16.0f;
    // 画像パス
    private const string BLOCK_BREAK_PATH = "Particles/BlockBreak";
    private const string BOMB_BREAK_PATH = "Particles/BombBreak";
    private const string CHOCO_BREAK_PATH = "Particles/ChocoBreak";
    private const string BLOCK_IMAGE_PATH = "Blocks/Block";
    private const string TILE_PATH = "Particles/Tile";
    // オブジェクト名
    private const string TILE_OBJECT_NAME = "Tiles";

    // エフェクト
    private GameObject mBlockBreak;
    private GameObject mBombBreak;
    private GameObject mChocoBreak;
    // CSV読み込み
    private LoadCSV mLoadCSV;
    //Mainコントローラー
    private MainController mMainController;

    // 移動できる範囲を明るくするエフェクト
    private List<GameObject> mActiveTileEffects = new List<GameObject>();
    // 移動可能判定
    private List<bool[]> mActiveTile = new List<bool[]>();
    // 画像を透視で読み込む
    private List<GameObject> mBlockObject = new List<GameObject>();
    // ブロックステータス
    private List<StageData[]> mStageData = new List<StageData[]>();

    // ステージの幅
    private int mStageWidth;
    // ステージの高さ
    private int mStageHeight;

    private void Awake()
	{
        // ブロックのプレハブ読み込み
		for (var i = 0; i < MAX_PANEL_COUNT; ++i)
		{
			var obj = (GameObject)Resources.Load(BLOCK_IMAGE_PATH + i);
			// Loading stops at the first missing Blocks/Block number, so any prefab numbered after
			// a gap is never loaded and its index is past the end of mBlockObject.
			if (obj == null) break;
			mBlockObject.Add(obj);
		}
        // エフェクトのロード
		mBlockBreak = (GameObject)Resources.Load(BLOCK_BREAK_PATH);
        mBombBreak = (GameObject)Resources.Load(BOMB_BREAK_PATH);
        mChocoBreak = (GameObject)Resources.Load(CHOCO_BREAK_PATH);

        mLoadCSV = GetComponent<LoadCSV>();
        mMainController = transform.root.GetComponent<MainController>();

        // 移動範囲を作る
        ActiveTileCreate();
    }

    /// <summary>
    /// Order matters here. CreateStage sets mStageHeight and mStageWidth and fills mStageData.
    /// ActiveTileReset then sizes mActiveTile from them, and FirstActiveTile reads both tables.
    /// </summary>
    private void OnEnable()
    {
        // ステージ生成
        CreateStage();
        // 式以動機の明るくエフェクト初期化
        ActiveTileReset();
        // ステージ生成後一回だけ明るくするエフェクト
        FirstActiveTile();
    }

    // ステージ生成（CSVを読み込んで判定する）
    private void CreateStage()
    {
         // Only Normal and Hard cells count toward the clear total; a Hard block counts once, when
         // its Soft form breaks. Bombs are not counted.
         int clearCount = 0;
        // まずは今あるものを消す
        for (int i = 0; i < transform.Find("Blocks").childCount; i++)
        {
            // Destroy takes effect only at the end of the frame, so childCount does not shrink
            // during this loop and every old child of Blocks is removed.
            Destroy(transform.Find("Blocks").GetChild(i).gameObject);
        }

        mStageData.Clear();

        // CSV読み込み
        mLoadCSV.Load(MainController.mStageNum);
        mStageHeight = mLoadCSV.GetHeight();
        mStageWidth = mLoadCSV.GetWidht();

        // CSVの数値で画像を生成する
        for (int y = 0; y < mStageHeight; y++)
        {
            StageData[] blockData = new StageData[mStageWidth];
            for (int x = 0; x < mStageWidth; x++)
            {
                //ブロックの数値を取得
                int blockType = mLoadCSV.GetStageData(y, x);

                if (blockType == (int)BlockType.Normal)
                {
                    clearCount++;
                }
                if (blockType == (int)BlockType.Hard)
                {
                    clearCount++;
                }

                // ブロックの位置を指定 配置されているオブジェクトの位置を元に
                Vector2 pos = new Vector2(
                    gameObject.transform.localPosition.x + x, 
                    gameObject.transform.localPosition.y + y);

                //ブロックを生成
                GameObject block = Instantiate(mBlockObject[blockType], pos, Quaternion.identity);
                // ブロック一覧オブジェクトの子供にする
                block.transform.SetParent(gameObject.transform.Find("Blocks"));

                // ステータス保存
                blockData[x] = new StageData(blockType,block,y,x);
            }
            // Rows are added in y order, so mStageData[y][x] is row y, column x. The block object
            // sits at this object's local position plus (x, y).
            mStageData.Add(blockData);
        }
        mMainController.SetClearCount(clearCount);
        mMainController.SetTesuu(mLoadCSV.GetTesuu());
    }

    // ブロックの種類を授ける
    public int GetBlockType(int y, int x)
    {
        // ステージに沿ったブロックでなければ -1 を返す
        if (y < 0 || y >= mStageHeight || x < 0 || x >= mStageWidth) {
            // -1 matches no BlockType, so callers can tell an off-grid position from an empty None
            // cell (0).
            return -1;
        }
        return mStageData[y][x].mBlockType;
    }

    // ブロックを壊す（ぶつかったブロック用）
    public void DestroyBlock(int y1, int x1)
	{
        // Breaks one cell. Off-grid, None and Wall cells are left alone, and Hard turns into Soft.
        // Any other type becomes None, with its object deactivated rather than destroyed.
        bool bombFlag = false;

        // ステージに沿ったブロックでなければ 何もしない
        if (y1 < 0 || y1 >= mStageHeight || x1 < 0 || x1 >= mStageWidth){
            return;
        }

        BlockType type = (BlockType)mStageData[y1][x1].mBlockType;

        // ブロックがなければ 何もしない
        if (type == BlockType.None)
        {
            return;	
        }

        // 壊れないブロックなら 何もしない
        if (type == BlockType.Wall)
        {
            return;
        }

        // 硬いブロックは柔らかいブロックになる
        if (type == BlockType.Hard)
        {
            //ステータス置き換え
            mStageData[y1][x1].mBlockType = (int)BlockType.Soft;

            // エフェクト
            Instantiate(mChocoBreak, new Vector2(x1, y1), Quaternion.identity);
            // 破壊
            Destroy(mStageData[y1][x1].mBlockObj);
            // 生成
            mStageData[y1][x1].mBlockObj = Instantiate(mBlockObject[mStageData[y1][x1].mBlockType], new Vector3(x1, y1), Quaternion.identity);
            mStageData[y1][x1].mBlockObj.transform.SetParent(gameObject.transform.Find("Blocks"));
            // Returning with the cell still Soft means the line walk in the other overload sees a
            // block that stayed and stops here.
            return;
        }

        // 爆弾ブロックかどうか
        if (type == BlockType.Bomb)
        {
            // The cell is set to None before BombDestroy runs. When the blast calls DestroyBlock
            // on this same cell, it stops at the None check instead of recursing without end.
            bombFlag = true;
        }

        // ブロックを壊す
        mStageData[y1][x1].mBlockObj.SetActive(false);

        // ブロックがなくなったとステータスを変更
        mStageData[y1][x1].mBlockType = (int)BlockType.None;

        // 爆弾ブロックなら巻き込んで壊す
        if (bombFlag)
        {
            // A bomb returns here without calling ClearCount, since CreateStage does not count
            // bombs toward the total.
            BombDestroy(y1, x1);
            Instantiate(mBombBreak, new Vector2(x1, y1), Quaternion.identity);
            return;
        }
        // 違うタイプなら違うエフェクトを生成
        else if (type == BlockType.Soft || type == BlockType.Hard)
        {
            Instantiate(mChocoBreak, new Vector2(x1, y1), Quaternion.identity);
        }
        else
        {
            Instantiate(mBlockBreak, new Vector2(x1, y1), Quaternion.identity);
        }

        // お掃除カウント
        mMainController.ClearCount();
    }

    // ブロックを壊す（ぶつかったブロック用）
    public void DestroyBlock(int y1, int x1, int y2, int x2, GlobalScript.Direction direction)
	{
        // Breaks blocks on a straight line from (y1, x1) toward (y2, x2), one cell per step; Up
        // adds 1 to y and Down subtracts 1. Empty cells are passed, and a Wall or the destination
        // ends the walk, as does a block that stays after being hit. For example, going Right from
        // (2,1) to (2,5) over None, Normal, Hard: (2,2) is passed, (2,3) breaks, and (2,4) becomes
        // Soft and stops the walk.
        int destX = 0;
        int destY = 0;

        // どっちに行くのか判断
        switch (direction)
        {
            case GlobalScript.Direction.Left:
                destX = -1;
                break;
            case GlobalScript.Direction.Right:
                destX = 1;
                break;
            case GlobalScript.Direction.Up:
                destY = 1;
                break;
            case GlobalScript.Direction.Down:
                destY = -1;
                break;
        }

        // ないににブロックがあるか判定
        for (int i = 0; i < Mathf.Max(mStageHeight, mStageWidth); i++)
		{
            // 判定は１マス先なのでここで加算
            x1 += destX;
            y1 += destY;
            BlockType tmpType = (BlockType)mStageData[y1][x1].mBlockType;
            
            // 目的地に着いたら終了
            if (y1 == y2 && x1 == x2)
            {
                // The destination cell itself is never broken, even if it holds a block.
                return;
            }
            // ステージ外なら即終了
            else if (y1 < 0 || y1 >= mStageHeight || x1 < 0 || x1 >= mStageWidth)
            {
                return;
            }
            // 壊れないブロック
            else if (tmpType == BlockType.Wall)
            {
                return;
            }
            // そもそもブロックがない次へ
            else if (tmpType == BlockType.None)
            {
                continue;
            }
            // ブロック発見
            else
            {
                // 破壊
                DestroyBlock(y1, x1);
                // 壊しきれなかったら終了
                tmpType = (BlockType)mStageData[y1][x1].mBlockType;
                if (tmpType != BlockType.None)
                {
                    return;
                }
            }
		}
        // 全部通して終わったら終了
        return;
	}

    // ブロックを指定した場所を爆発させるやつ
    private void BombDestroy(int y,int x)
    {
        // BOMB_BREAK_AREA / 2 is 1, so the loops cover the 3x3 square around (y, x). The centre is
        // already None and returns at once, and off-grid cells fail the bounds check. A bomb
        // inside the square sets off its own blast, which plays this sound again.
        Audio.PlayExplosionSE();

        // 爆発はブロックの周囲１マスまで
        for(int i = -BOMB_BREAK_AREA / 2; i <= BOMB_BREAK_AREA / 2; i++)
        {
            for(int j = -BOMB_BREAK_AREA / 2; j <= BOMB_BREAK_AREA / 2; j++)
            {
                // 爆発実行
                DestroyBlock(y + i, x + j);
            }
        }
    }

    /// <summary>
    /// Looks only at the neighbouring cell in the given direction, with the same Up +y, Down -y
    /// mapping. It returns false only for a Wall; None and every breakable type give true.
    /// </summary>
    public bool CheckDestroy(int y1, int x1,GlobalScript.Direction direction)
    {
        int destX = 0;
        int destY = 0;

        // どっちに行くのか判断
        switch (direction)
        {
            case GlobalScript.Direction.Left:
                destX--;
                break;
            case GlobalScript.Direction.Right:
                destX++;
                break;
            case GlobalScript.Direction.Up:
                destY++;
                break;
            case GlobalScript.Direction.Down:
                destY--;
                break;
        }

        BlockType blockType = (BlockType)mStageData[y1 + destY][x1 + destX].mBlockType;

        //壊れないブロック
        if (blockType == BlockType.Wall)
        {
            return false;
        }
        //壊れるブロック
        else
        {
            return true;
        }
    }

    // 移動範囲を作る
    private void ActiveTileCreate()
    {
        // 画像読み込み
        GameObject tileObj = (GameObject)Resources.Load(TILE_PATH);

        // 作るのはTILE_COUNT分（画面の横に一直線の半分 * 2 + ステージ４つ分）
        for (int i = 0; i < TILE_COUNT; i++)
        {
            // 生成
            mActiveTileEffects.Add(Instantiate(tileObj, new Vector3(TILE_DEFAULT_POS, TILE_DEFAULT_POS), Quaternion.identity));
            // 生成したオブジェクトをまとめて親に子供にする
            mActiveTileEffects[mActiveTileEffects.Count - 1].transform.parent = GameObject.Find(TILE_OBJECT_NAME).transform;
        }
    }

    // 移動可能です表示をリセット
    public void ActiveTileReset()
    {
        // 可動域を作る
        mActiveTile.Clear();
        // Rebuilds the table at the current height and width, so it must run after CreateStage has
        // set them; every cell starts false.
        for (int i = 0; i < mStageHeight; i++)
        {
            // 1列生成
            bool[] activeTile = new bool[mStageWidth];
            //全部書くのは不可
            for (int j = 0; j < mStageWidth; j++)
            {
                activeTile[j] = false;
            }
            mActiveTile.Add(activeTile);
        }

        // エフェクトを画面外へ
        for (int i = 0; i < mActiveTileEffects.Count; i++)
        {
            mActiveTileEffects[i].transform.position = new Vector3(TILE_DEFAULT_POS, TILE_DEFAULT_POS);
        }
    }

    // ステージ生成時に一度だけやるやつ
    private void FirstActiveTile()
    {
        // 最初は全部なにもない所をどこでも可動範囲にする
        for (int y = 0; y < mStageHeight; y++)
        {
            for (int x = 0; x < mStageWidth; x++)
            {
                // Right after a build every empty cell counts as reachable, but no tile effect is
                // moved, so nothing is highlighted yet.
                if (mStageData[y][x].mBlockType != (int)BlockType.None)
                {
                    continue;
                }
                mActiveTile[y][x] = true;
            }
        }
    }
    
    // 移動可能判定
    public void ActiveTileUpdate(int y,int x)
    {
        // Clears old marks and hides all tiles before casting four rays from (y, x): up (+y), down
        // (-y), left (-x) and right (+x).
        ActiveTileReset();

        // 指定の方向を可動域判定
        int activeCount = 0;
        // activeCount is carried through all four rays as the next free index into
        // mActiveTileEffects. TileActive adds TILE_COUNT more tiles when that list runs out.
        activeCount = ActiveCheck(y,x,1,0,activeCount);
        activeCount = ActiveCheck(y,x,-1,0,activeCount);
        activeCount = ActiveCheck(y, x, 0, -1, activeCount);
        activeCount = ActiveCheck(y, x, 0, 1, activeCount);
    }

    /// <summary>
    /// Walks up to TILE_COUNT cells along one ray and returns the next free effect index. The first
    /// cell out is never marked, and a Wall there blocks the ray. After that, an empty cell
    /// following an empty cell is marked and the walk goes on, while an empty cell right after any
    /// block is marked and ends the ray. From (0,0) going right over None, None, Normal, None: x=1
    /// is passed, x=2 is marked, and x=4 is marked and ends the ray.
    /// </summary>
    private int ActiveCheck(int y,int x,int countY, int countX,int activeCount)
    {
        BlockType oldBlockType = BlockType.None;
        for (int i = 0; i < TILE_COUNT; i++)
        {
            // 判定起点を動かす
            y = y + countY;
            x = x + countX;

            // ステージ外なら抜ける
            if (y >= mStageHeight || y < 0)
            {
                break;
            }
            if (x >= mStageWidth || x < 0)
            {
                break;
            }

            BlockType blockType = (BlockType)mStageData[y][x].mBlockType;

            // 判定起点の周りが壊れないブロック（移動不可）だったら抜ける
            if (i <= 0 && blockType == BlockType.Wall)
            {
                break;
            }

            // 調べるのは２マス目から
            if (i > 0)
            {
                // ブロックがない場所なら
                if (blockType == BlockType.None)
                {
                    // 一つ前のが壊れないブロックだったら１つ前の場所を可動域に
                    if (oldBlockType != BlockType.None)
                    {
                        // An empty cell just beyond a block is the landing spot, so the ray never
                        // reaches past the first gap after a block.
                        activeCount = TileActive(y, x, activeCount);
                        break;
                    }
                    // そうでなければブロックがない場所を可動域に
                    else
                    {
                        activeCount = TileActive(y, x, activeCount);
                    }
                }
                // 壊れないブロックの場所だったら
                if (blockType == BlockType.Wall || blockType == BlockType.Hard)
                {
                    // ステージ外じゃなかったら、かつその先にブロックがなかったら
                    if (y + countY >= mStageHeight && y + countY < 0 && x + countX >= mStageWidth && x + countX < 0)
                    {
                        break;
                    }
                    // This runs only when blockType is Wall or Hard, so the stored type is never
                    // None here.
                    if (mStageData[y][x].mBlockType == (int)BlockType.None)
                    {
                        activeCount = TileActive(y + countY, x + countX, activeCount);
                        break;
                    }
                }
            }

            // 次に壊れないブロックかどうか判定するために保管しておく
            oldBlockType = blockType;
        }
        // Fed into the next ray, so the four rays use the pool in sequence and no tile is placed
        // twice.
        return activeCount;
    }

    // 可動域を指定
    private int TileActive(int y,int x,int activeCount)
    {
        // Places tile effect number activeCount at world (x, y) and returns the next index. A mark
        // at index 14 with a pool of 14 first adds tiles 14 to 27.
        mActiveTile[y][x] = true;
        // エフェクトが足りなければ追加で作る
        if (activeCount >= mActiveTileEffects.Count)
        {
            ActiveTileCreate();
        }
        mActiveTileEffects[activeCount].transform.position = new Vector3(x, y);
        return activeCount + 1;
    }

    // 可動域かどうか判定
    public bool CheckActiveTile(int y, int x)
    {
        // ステージ外ならやらない
        if (y < 0 || y >= mStageHeight || x < 0 || x >= mStageWidth)
        {
            return false;
        }

        // Reads marks from FirstActiveTile or the last ActiveTileUpdate; the bounds check above
        // keeps the lookup inside the table.
        if (mActiveTile[y][x])
        {
            return true;
        }
        return false;

    }
}
