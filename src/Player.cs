/*
 * Runs the player's turn as a state machine split across two callbacks: Update handles drag input
 * in the First and None states, and FixedUpdate runs the timed Wait, Move, BreakStart, BreakEnd
 * and TurnEnd states. On the first turn the clone is dragged onto an active tile. After that the
 * player drags itself, and a valid drop slides the clone cell by cell toward the player. The clone
 * can break at most one block per slide through Stage, and it stops when a block or the player is
 * next. Grid cells are cached by rounding local positions, and each finished slide spends one move
 * on MainController and calls ClearCheck.
 */
using UnityEngine;

/// <summary>
/// プレイヤー制御スクリプト
/// </summary>
public class Player : MonoBehaviour
{
    // プレハブへのパス
    private const string ARROW_PATH = "Main Camera" + "/" + "Arrow";
    // 定数
    private const int MAX_MOVE_COUNT = 8;
    private const float DEFAULT_COLOR_RGBA = 1.0f;
    private const float TRANSPARENT_ALPHA_COLOR = 0.5f;
    private const float BREAK_WAIT_TIME = 0.5f;
    private const float MOVE_WAIT_TIME = 0.2f;
    private const float BIG_SCALE = 1.5f;
    private const float DEFAULT_SCALE = 1.0f;
    private const float FIRST_POSITION = -16f;

    // 攻撃の状況
    private enum PlayerState
    {
        /// <summary>
        /// First is used only to place the clone at the start, and None is the idle drag state of
        /// every later turn. Wait is a countdown that hands over to mNextState.
        /// </summary>
        First,
        None,
        Wait,
        Move,
        BreakStart, //攻撃前
        BreakEnd,   //攻撃後
        TurnEnd,    //ターン終了
    }

    //見た目
    private SpriteRenderer mPlayerSpriteRenderer;
    private SpriteRenderer mClonePlayerSpriteRenderer;
    private GameObject mClonePlayer;
    private GameObject mArrow;

    //取得
    private Stage mStage;
    private MainController mMainController;
    private BlockAnimatonController mClonePlayerAnimator;

    //状態
    private PlayerState mPlayerState;
    /// <summary>
    /// Read only when Wait's timer expires; it is always set together with mWaitTime on entering
    /// Wait.
    /// </summary>
    private PlayerState mNextState;
    /// <summary>
    /// Records whether this slide has already checked a block. Once it is set, any further block
    /// ends the turn. TurnEnd and OnEnable clear it.
    /// </summary>
    private bool mDestroy;
    private GlobalScript.Direction mCloneMoveDirection = GlobalScript.Direction.Left;

    private float mWaitTime;
    private int mPlayerX;
    private int mPlayerY;
    private int mClonePlayerX;
    private int mClonePlayerY;

    private void Awake()
    {
        mMainController = transform.root.GetComponent<MainController>();
        mPlayerSpriteRenderer = transform.Find("Box").GetComponent<SpriteRenderer>();
        // GameObject.Find searches the whole scene and finds only active objects, so an active
        // object named ClonePlayer must exist when this runs.
        mClonePlayerSpriteRenderer = GameObject.Find("ClonePlayer/Box").GetComponent<SpriteRenderer>();
        mClonePlayer = GameObject.Find("ClonePlayer");
        mArrow = transform.root.Find(ARROW_PATH).gameObject;
        mStage = GameObject.Find("Stage").GetComponent<Stage>();
        mClonePlayerAnimator = mClonePlayer.transform.Find("Box").GetComponent<BlockAnimatonController>();
    }

    private void OnEnable()
    {
        mDestroy = false;
        mWaitTime = 0f;
        // Each enable restarts in First, so the clone must be placed again. Both objects are put
        // on the same start point and then snapped, so the cached cells match the transforms.
        mPlayerState = PlayerState.First;
        mNextState = PlayerState.None;
        mCloneMoveDirection = GlobalScript.Direction.Left;
        var firstPos = new Vector3(FIRST_POSITION, FIRST_POSITION, 0f);
        mClonePlayer.transform.position = firstPos;
        transform.position = firstPos;
        SetNowPlayerPosition();
        ArrowDraw(false);
    }

    /// <summary>
    /// Drag states run every frame here. The timed and sliding states run in FixedUpdate, where
    /// Wait subtracts Time.fixedDeltaTime and each slide step moves a fixed distance, so their
    /// timing does not depend on frame rate.
    /// </summary>
    void Update()
    {
        Debug.Log(mDestroy);
        switch (mPlayerState)
        {
            case PlayerState.None:
                PlayerStateNone();
                break;
            case PlayerState.First:
                PlayerStateFirst();
                break;
        }
    }

    void FixedUpdate()
    {
        switch (mPlayerState)
        {
            case PlayerState.Wait:
                PlayerStateWait();
                break;
            case PlayerState.Move:
                ClonePlayerMove();
                break;
            case PlayerState.BreakStart:
                PlayerBreakStart();
                break;
            case PlayerState.BreakEnd:
                PlayerBreakEnd();
                break;
            case PlayerState.TurnEnd:
                PlayerTurnEnd();
                break;
        }
    }

    /// <summary>
    /// クローンプレイヤーの移動状態
    /// </summary>
    private void PlayerStateFirst()
    {
        if (InputController.GetTapDown())
        {
            Audio.PlayPickSE();
        }
        //マウスが押し込まれたら
        if (Input.GetMouseButton(0))
        {
            Move(mClonePlayer.transform);
            // While the button is held, the clone turns half transparent over any cell
            // CheckPosition rejects, showing the result before release.
            AlphaChange(mClonePlayerSpriteRenderer, !CheckPosition(mClonePlayer.transform));
            ScaleChange(mClonePlayer.transform, true);
        }
        //マウスが離したら
        if (InputController.GetTapUp())
        {
            Audio.PlayPutSE();
            // A valid drop goes straight to TurnEnd, with no slide and no move spent. An invalid
            // drop returns the clone to the player's cached cell, which equals its own because
            // both start on the same point.
            if (CheckPosition(mClonePlayer.transform))
            {
                SetNowPlayerPosition();
                mPlayerState = PlayerState.TurnEnd;
            }
            else //できなかったら。
            {
                //元の位置に戻す。
                mClonePlayer.transform.localPosition = new Vector2(mPlayerX, mPlayerY);
            }
            AlphaChange(mClonePlayerSpriteRenderer, false);
            ScaleChange(mClonePlayer.transform, false);
        }
    }

    /// <summary>
    /// プレイヤーの移動状態
    /// </summary>
    private void PlayerStateNone()
    {
        if (InputController.GetTapDown())
        {
            Audio.PlayPickSE();
        }
        //マウスが押し込まれたら
        if (Input.GetMouseButton(0))
        {
            Move(transform);
            // The player gets the same drag feedback as the clone, and the arrow previews the
            // slide direction while the button is held.
            AlphaChange(mPlayerSpriteRenderer, !CheckPosition(transform));
            ScaleChange(transform, true);
            ArrowDraw(true);
        }
        //マウスが離したら
        if (InputController.GetTapUp())
        {
            Audio.PlayPutSE();
            // The rounded drop cell is checked against Stage; a valid cell starts a slide and an
            // invalid one snaps back.
            ChangePosition(CheckPosition(transform));
            AlphaChange(mPlayerSpriteRenderer, false);
            ScaleChange(transform, false);
            ArrowDraw(false);
        }
    }

    /// <summary>
    /// 変数処理の待機状態
    /// </summary>
    private void PlayerStateWait()
    {
        // At a 0.02 fixed step, BREAK_WAIT_TIME lasts about 25 calls and MOVE_WAIT_TIME about 10
        // before the hand-over.
        mWaitTime -= Time.fixedDeltaTime;
        if (mWaitTime <= 0f)
        {
            mPlayerState = mNextState;
        }
    }

    /// <summary>
    /// 攻撃が行われる前の処理
    /// </summary>
    private void PlayerBreakStart()
    {
        // Stage decides whether the block ahead can break. The result is kept in mDestroy so that
        // BreakEnd, half a second later, knows whether to remove it, which lets the break
        // animation play first.
        mDestroy = mStage.CheckDestroy(mClonePlayerY, mClonePlayerX, mCloneMoveDirection);
        if (mDestroy)
        {
            mClonePlayerAnimator.StartBreakAnimation(mCloneMoveDirection);
        }

        mWaitTime = BREAK_WAIT_TIME;
        mPlayerState = PlayerState.Wait;
        mNextState = PlayerState.BreakEnd;
    }

    /// <summary>
    /// 攻撃が行われた後の処理
    /// </summary>
    private void PlayerBreakEnd()
    {
        if (mDestroy)
        {
            Audio.PlayDestroySE();
            mStage.DestroyBlock(mClonePlayerY, mClonePlayerX, mPlayerY, mPlayerX, mCloneMoveDirection);
        }

        //クローンプレイヤーが動くかどうか
        if (MoveCheck() <= 0)
        {
            // After a break the path is checked again. An empty cell ahead resumes the slide,
            // while a remaining block or the player's cell ends the turn and spends a move.
            mPlayerState = PlayerState.Move;
            mStage.ActiveTileReset();
        }
        else
        {
            mPlayerState = PlayerState.TurnEnd;
            Audio.PlayMoveSE();
            mMainController.TesuuCount();
            mMainController.ClearCheck();
        }
    }

    /// <summary>
    /// ターンが終了時の処理
    /// </summary>
    private void PlayerTurnEnd()
    {
        mDestroy = false; //毎ターン初期化

        //マップの更新
        mStage.ActiveTileUpdate(mClonePlayerY, mClonePlayerX);

        mPlayerState = PlayerState.None;
    }

    /// <summary>
    /// プレイヤーの移動
    /// </summary>
    /// <param name="target">移動オブジェクトTransform</param>
    private void Move(Transform target)
    {
        var tapPosition = (Vector2)InputController.GetTapPosition();
        // The tap position is written as a local position, so InputController must report it in
        // this object's parent space. The Vector2 conversion sets z to 0.
        target.localPosition = tapPosition;
    }

    /// <summary>
    /// 特定の場所に置けるか
    /// </summary>
    /// <param name="target">移動オブジェクトTransform</param>
    /// <returns></returns>
    private bool CheckPosition(Transform target)
    {
        // Rounding maps a position to its nearest cell: x 3.4 and y 5.6 check row 6, column 3.
        // Stage takes the row first.
        int posX = Mathf.RoundToInt(target.localPosition.x);
        int posY = Mathf.RoundToInt(target.localPosition.y);
        return mStage.CheckActiveTile(posY, posX);
    }

    /// <summary>
    /// 位置の変更
    /// </summary>
    /// <param name="isMove">動けるかどうか</param>
    private void ChangePosition(bool isMove)
    {
        if (isMove)
        {
            SetNowPlayerPosition();
            // SetNowPlayerPosition runs first, so DirectionChange compares freshly snapped cells.
            // The slide itself starts after the 0.2-second Wait.
            mCloneMoveDirection = DirectionChange(mClonePlayerY, mClonePlayerX, mPlayerY, mPlayerX);
            mWaitTime = MOVE_WAIT_TIME;
            mPlayerState = PlayerState.Wait;
            mNextState = PlayerState.Move;
            mStage.ActiveTileReset();
        }
        else
        {
            // An invalid drop puts the player back on its last cached cell, and the cache is then
            // refreshed from that same spot.
            transform.localPosition = new Vector2(mPlayerX, mPlayerY);
            SetNowPlayerPosition();
        }
    }

    /// <summary>
    /// クローンプレイヤーの移動
    /// </summary>
    private void ClonePlayerMove()
    {
        int moveCheck = MoveCheck();
        Debug.Log(moveCheck);
        if (moveCheck <= 0)
        {
            // 移動方向ベクトルを求める
            var directionVector = (Vector2)(transform.position - mClonePlayer.transform.position);

            // プレイヤーの方向へ移動
            mClonePlayer.transform.Translate(directionVector.normalized / 5);
            // The tenths digit of the moving coordinate decides when the clone counts as having
            // entered the next cell. Snapping then updates mClonePlayerX/Y, so MoveCheck looks one
            // cell further on the next step. For example, moving right from 3.0 passes 3.2, 3.4
            // and 3.6, then reaches 3.8, whose tenths digit is 8, so the clone snaps to 4.
            switch (mCloneMoveDirection)
            {
                case GlobalScript.Direction.Left:
                    if (mClonePlayer.transform.localPosition.x * 10 % 10 <= 2)
                        SetNowPlayerPosition();
                    break;

                case GlobalScript.Direction.Right:
                    if (mClonePlayer.transform.localPosition.x * 10 % 10 >= 8)
                        SetNowPlayerPosition();
                    break;

                case GlobalScript.Direction.Up:
                    if (mClonePlayer.transform.localPosition.y * 10 % 10 >= 8)
                        SetNowPlayerPosition();
                    break;

                case GlobalScript.Direction.Down:
                    if (mClonePlayer.transform.localPosition.y * 10 % 10 <= 2)
                        SetNowPlayerPosition();
                    break;
            }
        }
        else if (!mDestroy && moveCheck == 1)
        {
            mPlayerState = PlayerState.BreakStart;
        }
        else
        {
            mPlayerState = PlayerState.TurnEnd;
            Audio.PlayMoveSE();
            mMainController.TesuuCount();
            mMainController.ClearCheck();
        }
    }

    /// <summary>
    /// 方向転換
    /// </summary>
    /// <param name="y1">クローンプレイヤーのy座標</param>
    /// <param name="x1">クローンプレイヤーのx座標</param>
    /// <param name="y2">プレイヤーのy座標</param>
    /// <param name="x2">プレイヤーのx座標</param>
    /// <returns>方向</returns>
    GlobalScript.Direction DirectionChange(int y1, int x1, int y2, int x2)
    {
        // A direction comes only from an exact row or column match: clone at row 2 column 5 and
        // player at row 2 column 8 gives Right. Diagonal offsets and identical cells fall through
        // to Left.
        if (x1 == x2)
        {
            if (y1 < y2)
            {
                return GlobalScript.Direction.Up;
            }
            else if (y1 > y2)
            {
                return GlobalScript.Direction.Down;
            }
        }
        else if (y1 == y2)
        {
            if (x1 < x2)
            {
                return GlobalScript.Direction.Right;
            }
            else if (x1 > x2)
            {
                return GlobalScript.Direction.Left;
            }
        }

        return GlobalScript.Direction.Left;
    }

    /// <summary>
    /// これから進もうとしてるマスが大丈夫そうか
    /// </summary>
    /// <returns>1:壊せる 2:戻る 0:普通</returns>
    private int MoveCheck()
    {
        // Looks one cell ahead of the clone in the current direction; Up adds 1 to y and Down
        // subtracts 1. The block test runs before the player test, so 2 is returned only when
        // Stage reports the player's cell as None.
        int moveX = mClonePlayerX;
        int moveY = mClonePlayerY;
        switch (mCloneMoveDirection)
        {
            case GlobalScript.Direction.Left:
                moveX -= 1;
                break;

            case GlobalScript.Direction.Right:
                moveX += 1;
                break;

            case GlobalScript.Direction.Up:
                moveY += 1;
                break;

            case GlobalScript.Direction.Down:
                moveY -= 1;
                break;
        }

        if (mStage.GetBlockType(moveY, moveX) != (int)Stage.BlockType.None)
        {
            return 1;
        }

        if (moveX == mPlayerX && moveY == mPlayerY)
        {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Scaleの変更
    /// </summary>
    /// <param name="target"></param>
    /// <param name="isBig"></param>
    private void ScaleChange(Transform target, bool isBig)
    {
        float scale = DEFAULT_SCALE;
        if (isBig)
        {
            scale = BIG_SCALE;
        }
        target.localScale = new Vector2(scale, scale);
    }

    /// <summary>
    /// 矢印を表示を更新
    /// </summary>
    /// <param name="isDraw">表示するかどうか</param>
    private void ArrowDraw(bool isDraw)
    {
        // isClone hides the arrow when the player sits on the clone's cell, and isOneStraight
        // requires a shared row or column. For example, a clone at x 2, y 3 and a player at x 2, y
        // 7 give direction (0,1), rotating the right-pointing arrow 90 degrees to point up.
        bool isClone = Mathf.RoundToInt(transform.localPosition.x) == mClonePlayerX && Mathf.RoundToInt(transform.localPosition.y) == mClonePlayerY;
        bool isOneStraight = Mathf.RoundToInt(transform.localPosition.x) == mClonePlayerX || Mathf.RoundToInt(transform.localPosition.y) == mClonePlayerY;
        if (isDraw && !isClone && isOneStraight)
        {
            mArrow.transform.position = mClonePlayer.transform.position;
            var directionVector = (new Vector2(Mathf.RoundToInt(transform.localPosition.x), Mathf.RoundToInt(transform.localPosition.y)) - new Vector2(mClonePlayerX, mClonePlayerY)).normalized;
            mArrow.transform.rotation = Quaternion.FromToRotation(Vector3.right, directionVector);
            mArrow.SetActive(true);
        }
        else
        {
            mArrow.SetActive(false);
        }
    }

    /// <summary>
    /// 透明度の変更
    /// </summary>
    /// <param name="spriteRenderer">SpriteRenderer</param>
    /// <param name="isTransparent">透明にするか</param>
    private void AlphaChange(SpriteRenderer spriteRenderer, bool isTransparent)
    {
        if (isTransparent)
        {
            spriteRenderer.color = new Color(DEFAULT_COLOR_RGBA, DEFAULT_COLOR_RGBA, DEFAULT_COLOR_RGBA, TRANSPARENT_ALPHA_COLOR);
        }
        else
        {
            spriteRenderer.color = new Color(DEFAULT_COLOR_RGBA, DEFAULT_COLOR_RGBA, DEFAULT_COLOR_RGBA, DEFAULT_COLOR_RGBA);
        }
    }

    /// <summary>
    /// 現在地を更新
    /// </summary>
    private void SetNowPlayerPosition()
    {
        // Rounds both objects to whole cells, caches the result and writes it back, so the
        // transforms and cached cells agree; z becomes 0.
        mPlayerX = Mathf.RoundToInt(transform.localPosition.x);
        mPlayerY = Mathf.RoundToInt(transform.localPosition.y);
        mClonePlayerX = Mathf.RoundToInt(mClonePlayer.transform.localPosition.x);
        mClonePlayerY = Mathf.RoundToInt(mClonePlayer.transform.localPosition.y);
        transform.localPosition = new Vector2(mPlayerX, mPlayerY);
        mClonePlayer.transform.localPosition = new Vector2(mClonePlayerX, mClonePlayerY);
    }
}
