/*
 * Drives a stage-select carousel of three page objects, left, center and right, each holding 15
 * stage buttons, so 45 consecutive stages are laid out with the current page in the center. Awake
 * builds the buttons and the page indicator, then numbers the pages from MainController.mStageNum.
 * Each frame JudgmentTouch drags the pages with the finger, and on release it either snaps them
 * back or picks a direction and sets mPageMove. AutoPageMove then slides every page one slot,
 * wraps the outer page to the far end, renumbers it and writes the new center stage back to
 * MainController.mStageNum.
 */
using UnityEngine;

public class SelectManager : MonoBehaviour
{
      private static readonly Vector2 PAGE_NUM_CENTER = new Vector2(0.95f, -4.6f);

      /// <summary>
      /// Slot indices for the page and button arrays; AutoPageMove reorders those arrays after each
      /// slide so these indices still mean left, center and right.
      /// </summary>
      private const int LEFT = 0;
      private const int CENTER = 1;
      private const int RIGHT = 2;
      /// <summary>
      /// GenerationIcon places TOTAL_ICON_ROW icons across and TOTAL_ICON_COLUMN down, and their
      /// product must equal TOTAL_ICON_NUM so every button slot is filled.
      /// </summary>
      private const int TOTAL_ICON_ROW = 3;
      private const int TOTAL_ICON_COLUMN = 5;
      private const int TOTAL_ICON_NUM = 15;

      //ページ数と同じ要素数
      private Transform[] mPageObj = new Transform[PREPARATION_PAGE];
      /// <summary>
      /// Fixed world positions of the three slots, captured in Awake; the drag offset, the
      /// snap-back and the slide targets are all measured from these.
      /// </summary>
      private Vector2[] mPagePos = new Vector2[PREPARATION_PAGE];
      [SerializeField]
      private GameObject iconPrefab;
      private bool mMoveFirst = true;
      private int mMoveDirection = 1;
      private Vector2[] mMoveStartPos = new Vector2[PREPARATION_PAGE];
      private Vector2 ICON_INITIAL_POS = new Vector2(-1.3f, 2.5f);
      private Vector2 ICON_GENERATION_SPACE = new Vector2(1.7f, -1.5f);
      /// <summary>
      /// The row index follows a page's current slot, not the page it was created under, because
      /// AutoPageMove moves the rows along with mPageObj.
      /// </summary>
      private StageSelectButton[,] mStageSelectButton = new StageSelectButton[PREPARATION_PAGE, TOTAL_ICON_NUM];
      [SerializeField]
      private float mSwipeRange = 0.3f;
      [SerializeField]
      private float mPageMoveSpeed = 2f;
      [SerializeField, Range(0, 1)]
      private float mTouchMoveRatio = 0.85f;       //タップに対して何パーセントの移動でページを動かすか
      [SerializeField]
      private float mFastSwipe = 0.3f;
      private Vector2 mTapStartPos = Vector2.zero;
      private float mBeforeFrameTapX;
      private Vector2 mPageMoveVector;
      private bool mPageMove;
      private float mLerpT;
      private Sprite[] mPageSprite = new Sprite[GlobalScript.mStageCount / TOTAL_ICON_NUM];
      private SpriteRenderer mPageSpriteObj;
      private const string PAGE_SPRITE_OBJ_NAME = "PageSprite";
      private const string PAGE_NUM_OBJ_NAME = "PageNum";
      private const string PAGE_SPRITE_PATH = "PageSprite/SelectNumber";
      private const string PAGE_NUM_ON_PATH = "PageNum/SelectOn";
      private const string PAGE_NUM_OFF_PATH = "PageNum/SelectOff";
      private const int PREPARATION_PAGE = 3;
      //ページ数を表現するアイコンのサイズは全て同じだから、スペース＝1 で良い。
      private const float PAGE_NUM_SPACE = 1f;
      private SpriteRenderer[] mPageNum = new SpriteRenderer[GlobalScript.mStageCount / TOTAL_ICON_NUM];
      [SerializeField]
      private GameObject mOriginPageNum;
      private Sprite mPageNumOn;
      private Sprite mPageNumOff;

      /// <summary>
      /// The page objects must be found before the loop reads their positions and parents the
      /// buttons to them. Numbering waits until the end because InitializeIconStageNum also sets
      /// the page sprite and the indicator icons created above.
      /// </summary>
      private void Awake()
      {
            mPageObj[LEFT] = transform.Find("LeftPage");
            mPageObj[CENTER] = transform.Find("CenterPage");
            mPageObj[RIGHT] = transform.Find("RightPage");
            //ページの座標の取得と、ボタンの生成
            for (int i = 0; i < mPagePos.Length; i++)
            {
                  mPagePos[i] = mPageObj[i].position;
                  GenerationIcon(parentPageObj: i);
            }

            mPageSpriteObj = GameObject.Find(PAGE_SPRITE_OBJ_NAME).GetComponent<SpriteRenderer>();
            //ページ数の画像の取得
            for (int i = 0; i < mPageSprite.Length; i++)
            {
                  try
                  {
                        mPageSprite[i] = Resources.Load<Sprite>(PAGE_SPRITE_PATH + i);
                  }
                  catch
                  {
                        Debug.LogError("ファイルの読み込みに失敗しました。");
                  }
            }
            //ページ数（現在地)を表示するスプライトの生成
            mPageNumOn = Resources.Load<Sprite>(PAGE_NUM_ON_PATH);
            mPageNumOff = Resources.Load<Sprite>(PAGE_NUM_OFF_PATH);
            GenerationPageNum();


            InitializeIconStageNum();
      }

      /// <summary>
      /// Renumbers the pages on every enable so they follow MainController.mStageNum, which a
      /// StageSelectButton press also sets.
      /// </summary>
      private void OnEnable()
      {
            Audio.PlayMenuBGM();

            InitializeIconStageNum();
      }

      /// <summary>
      /// JudgmentTouch runs first, so a new tap clears mPageMove and stops AutoPageMove within the
      /// same frame.
      /// </summary>
      private void Update()
      {
            JudgmentTouch();
            if (mPageMove)
            {
                  AutoPageMove();
            }
      }

      /// <summary>
      /// アイコンの生成
      /// </summary>
      private void GenerationIcon(int parentPageObj)
      {

            // num runs from 0 to 14 row by row; e.g. num 4 is i = 1, j = 1, placed at (-1.3 + 1.7,
            // 2.5 - 1.5) = (0.4, 1.0) in the page's local space.
            int num = 0;
            //アイコンの生成
            for (int i = 0; i < TOTAL_ICON_COLUMN; i++)
            {
                  for (int j = 0; j < TOTAL_ICON_ROW; j++)
                  {
                        //インスタンス化＆格納
                        mStageSelectButton[parentPageObj, num] =
                              Instantiate(iconPrefab, parent: mPageObj[parentPageObj]).GetComponent<StageSelectButton>();
                        //座標の設定
                        mStageSelectButton[parentPageObj, num].transform.localPosition =
                              ICON_INITIAL_POS + new Vector2(ICON_GENERATION_SPACE.x * j, ICON_GENERATION_SPACE.y * i);
                        //Awake内でOnEnableを呼ぶために使う
                        mStageSelectButton[parentPageObj, num].gameObject.SetActive(false);
                        mStageSelectButton[parentPageObj, num].gameObject.SetActive(true);

                        num++;
                  }
            }
      }

      /// <summary>
      /// ページ数を表示するスプライトの生成
      /// </summary>
      private void GenerationPageNum()
      {
            // Shifts the first icon left by half the count so the row sits around
            // PAGE_NUM_CENTER.x; with three pages, 3 / 2 = 1 gives x = -0.05, 0.95 and 1.95.
            Transform pageNumParent = GameObject.Find(PAGE_NUM_OBJ_NAME).transform;

            Vector2 centerPos = new Vector2
            (
                  x: PAGE_NUM_CENTER.x - (PAGE_NUM_SPACE * (mPageNum.Length / 2)),
                  y: PAGE_NUM_CENTER.y
            );

            for (int i = 0; i < mPageNum.Length; i++)
            {
                  //インスタンス化＆格納
                  mPageNum[i] = Instantiate(original: mOriginPageNum, parent: pageNumParent).GetComponent<SpriteRenderer>();
                  //座標の設定
                  mPageNum[i].transform.localPosition =
                        centerPos + new Vector2(PAGE_NUM_SPACE * i, 0);
            }
      }

      /// <summary>
      /// 引数と同じ要素のみを塗りつぶす
      /// </summary>
      private void ChangePageNum(int pageNum)
      {
            //初期化
            for (int i = 0; i < mPageNum.Length; i++)
            {
                  mPageNum[i].sprite = mPageNumOff;
            }

            // Exactly one icon ends up with the on sprite; pageNum must be below mPageNum.Length.
            mPageNum[pageNum].sprite = mPageNumOn;
      }

      /// <summary>
      /// アイコンの画像の初期化
      /// </summary>
      private void InitializeIconStageNum()
      {
            //今いるページを判定、カウントアップ
            int ChangePageCount = ChangePageSprite();
            //最初のページのステージナンバー
            int stageNum = ChangePageCount * TOTAL_ICON_NUM - TOTAL_ICON_NUM;
            // Numbering starts one page before the current one and runs through 45 consecutive
            // stages. For example, MainController.mStageNum 20 is page 1, so stageNum starts at 0
            // and left, center and right get 0-14, 15-29 and 30-44, each passed through
            // LoopStageNum.
            for (int i = 0; i < PREPARATION_PAGE; i++)
            {
                  for (int j = 0; j < TOTAL_ICON_NUM; j++)
                  {
                        mStageSelectButton[i, j].StageNum = LoopStageNum(stageNum);
                        stageNum++;
                  }
            }
      }

      /// <summary>
      /// 中央のページのステージナンバーからページナンバーを出し、ページ数の画像を変化させ、
      /// ページナンバーを返す
      /// </summary>
      private int ChangePageSprite()
      {
            // Integer division maps a stage to its page, e.g. 20 / 15 = 1; the result must be
            // below mPageSprite.Length.
            int pageNum = MainController.mStageNum / TOTAL_ICON_NUM;
            mPageSpriteObj.sprite = mPageSprite[pageNum];

            ChangePageNum(pageNum);

            return pageNum;
      }

      /// <summary>
      /// ステージナンバーのループ
      /// </summary>
      private int LoopStageNum(int stageNum)
      {
            // Wraps stage numbers into 0 to mStageCount - 1 so the pages before the first and
            // after the last continue from the other end; e.g. if mStageCount were 45, -15 becomes
            // 30 and 47 becomes 2.
            if (stageNum < 0)
            {
                  int infiniteTimer = 1000;
                  //確実に正の値にして。
                  while (stageNum < 0)
                  {
                        //無限ループに入る条件はないとは思うので、多分必要ないとは思うが、
                        //1000回繰り返しても負なら、とりあえずループを抜ける。
                        if (infiniteTimer <= 0)
                        {
                              Debug.LogError("無限ループ発生。");
                              break;
                        }
                        stageNum += GlobalScript.mStageCount;
                        infiniteTimer--;
                  }
            }
            if (GlobalScript.mStageCount <= stageNum)
            {
                  stageNum %= GlobalScript.mStageCount;
            }

            return stageNum;
      }

      /// <summary>
      /// ページの移動方法の判定
      ///タップ開始位置に対してタップを離した位置の距離が短いならページを元の位置に戻す。
      ///長いなら次、または前のページにページを移動させる。
      ///移動距離は動かす位置の決定加減で調整可能。
      /// </summary>
      private void JudgmentTouch()
      {
            //スワイプ中
            //タップの開始位置取得
            if (InputController.GetTapDown())
            {
                  // Resetting mPageMove here also stops a slide that is still running.
                  mTapStartPos = InputController.GetTapPosition();
                  mPageMove = false;
            }

            //ドラッグで移動する距離
            if (InputController.GetTap())
            {
                  // The offset is start minus current, scaled by mTouchMoveRatio, so dragging 1
                  // unit right gives -0.85 and the pages follow 0.85 units right.
                  mPageMoveVector = mTapStartPos - (Vector2)InputController.GetTapPosition();
                  mPageMoveVector *= mTouchMoveRatio;
                  // Overwritten on each held frame, so at release it holds the last held frame's
                  // x, which is used to judge the release speed.
                  mBeforeFrameTapX = InputController.GetTapPosition().x;

                  for (int i = 0; i < mPageObj.Length; i++)
                  {
                        //Y軸の移動、両端（奥行）の重ねは、UnityのEditorから行っている。
                        mPageObj[i].position = new Vector2(mPagePos[i].x - mPageMoveVector.x, mPagePos[i].y);
                  }
            }

            //タップ終了
            if (InputController.GetTapUp())
            {
                  //スワイプ範囲のなかった場合
                  if (Vector2.Distance(mTapStartPos, InputController.GetTapPosition()) <= mSwipeRange)
                  {
                        //ページを元の位置に戻す
                        for (int i = 0; i < mPageObj.Length; i++)
                        {
                              mPageObj[i].position = mPagePos[i];
                        }
                        // A short tap leaves without starting a slide, so mMoveDirection and
                        // GlobalScript.isOperate keep their values.
                        return;
                  }

                  //速ければ、タップを始めから離すまでの距離から方向を判定する。
                  if (Mathf.Abs(mBeforeFrameTapX - InputController.GetTapPosition().x) <= mFastSwipe)
                  {
                        // On a slow release, the slot that the center page was dragged nearest
                        // decides the direction.
                        mMoveDirection = CalcMoveDirection();
                  }
                  else
                  {
                        // On a fast release, the last frame's motion decides: moving right gives 1
                        // and moving left gives -1.
                        if (mBeforeFrameTapX - InputController.GetTapPosition().x <= 0)
                        {
                              mMoveDirection = 1;
                        }
                        else
                        {
                              mMoveDirection = -1;
                        }
                  }

                  for (int i = 0; i < mMoveStartPos.Length; i++)
                  {
                        mMoveStartPos[i] = mPageObj[i].position;
                  }
                  // The slide starts from the release positions with mLerpT at 0, and
                  // GlobalScript.isOperate stays false until AutoPageMove finishes.
                  mLerpT = 0;
                  mMoveFirst = true;
                  mPageMove = true;
                  GlobalScript.isOperate = false;
            }
      }

      private void AutoPageMove()
      {
            //次のフレームでのページオブジェクトの格納
            Transform[] tempPageObj = new Transform[PREPARATION_PAGE];
            //移動後のページのボタンの格納
            StageSelectButton[,] tempStageSelectButton =
                  new StageSelectButton[PREPARATION_PAGE, TOTAL_ICON_NUM];

            // Each page heads for slot i + mMoveDirection, and its 15 buttons go into the same row
            // of the temporary array. With direction 1, left goes to center, center goes to right,
            // and right jumps straight to the left slot without interpolating.
            for (int i = 0; i < mPageObj.Length; i++)
            {
                  //移動先が左端より外にあるなら
                  int movedPos = i + mMoveDirection;
                  if (movedPos < LEFT)
                  {
                        mPageObj[i].position = mPagePos[mPageObj.Length - 1];
                        //次のフレームで他のオブジェクトと入れ替わる
                        tempPageObj[tempPageObj.Length - 1] = mPageObj[i];
                        for (int j = 0; j < TOTAL_ICON_NUM; j++)
                        {
                              tempStageSelectButton[tempStageSelectButton.GetLength(0) - 1, j]
                                    = mStageSelectButton[i, j];
                        }
                  }
                  else if (mPageObj.Length <= movedPos)
                  {
                        //移動先が右にあるなら
                        mPageObj[i].position = mPagePos[0];
                        //次のフレームで他のオブジェクトと入れ替わる
                        tempPageObj[0] = mPageObj[i];
                        for (int j = 0; j < TOTAL_ICON_NUM; j++)
                        {
                              tempStageSelectButton[0, j] = mStageSelectButton[i, j];
                        }
                  }
                  else
                  {
                        mPageObj[i].position =
                            Vector2.Lerp(mMoveStartPos[i], mPagePos[movedPos], mLerpT);
                        tempPageObj[movedPos] = mPageObj[i];
                        for (int j = 0; j < TOTAL_ICON_NUM; j++)
                        {
                              tempStageSelectButton[movedPos, j] = mStageSelectButton[i, j];
                        }
                  }

            }

            // Finishes on the first frame whose mLerpT is already 1 or more. Vector2.Lerp clamps,
            // so the pages sit exactly on their slots; with mPageMoveSpeed 2 this takes about half
            // a second.
            if (1f <= mLerpT)
            {
                  mPageObj = tempPageObj;
                  mPageMove = false;
                  // This runs before mStageSelectButton is replaced, so RIGHT and LEFT still index
                  // the old layout, which is the page that wrapped around. With direction 1, the
                  // old right page holds center + 15 and drops 45, landing 15 below the new
                  // center.
                  switch (mMoveDirection)
                  {
                        case -1:
                              IncreasePage(LEFT);
                              break;
                        case 0:
                              break;
                        case 1:
                              DecreasePage(RIGHT);
                              break;
                        default:
                              Debug.LogError("想定外の値が入ってきています。");
                              break;
                  }
                  mStageSelectButton = tempStageSelectButton;

                  //画像の再読み込み
                  for (int i = 0; i < mStageSelectButton.GetLength(0); i++)
                  {
                        for (int j = 0; j < mStageSelectButton.GetLength(1); j++)
                        {
                              // Toggling each button reruns its OnEnable, which refreshes the
                              // cleared-stage star that setting StageNum does not update.
                              mStageSelectButton[i, j].gameObject.SetActive(false);
                              mStageSelectButton[i, j].gameObject.SetActive(true);
                        }
                  }

                  // The first stage of the new center page becomes the current stage, and
                  // ChangePageSprite turns it into the page number shown.
                  MainController.mStageNum = mStageSelectButton[CENTER, 0].StageNum;
                  ChangePageSprite();
                  GlobalScript.isOperate = true;
            }

            mLerpT += Time.deltaTime * mPageMoveSpeed;
            mMoveFirst = false;
      }

      /// <summary>
      /// 45 is three pages of 15, the distance the wrapped page jumps; LoopStageNum keeps the
      /// result in range.
      /// </summary>
      private void DecreasePage(int pageObjIndex)
      {
            for (int i = 0; i < TOTAL_ICON_NUM; i++)
            {
                  mStageSelectButton[pageObjIndex, i].StageNum =
                  LoopStageNum(mStageSelectButton[pageObjIndex, i].StageNum - 45);
            }
      }

      /// <summary>
      /// For a leftward slide, the old left page holds center - 15 and gains 45, landing 15 above
      /// the new center.
      /// </summary>
      private void IncreasePage(int pageObjIndex)
      {
            for (int i = 0; i < TOTAL_ICON_NUM; i++)
            {
                  mStageSelectButton[pageObjIndex, i].StageNum =
                  LoopStageNum(mStageSelectButton[pageObjIndex, i].StageNum + 45);
            }
      }

      /// <summary>
      /// Ties keep the lower slot because only a strictly smaller distance wins. The nearest slot
      /// maps to -1, 0 or 1, so a page dropped nearer a side slot completes the move toward it.
      /// </summary>
      private int CalcMoveDirection()
      {
            int pageObjNum = 0;
            float minDistance = Vector2.Distance(mPageObj[CENTER].position, mPagePos[0]);

            for (int i = 1; i < mPagePos.Length; i++)
            {
                  if (Vector2.Distance(mPageObj[CENTER].position, mPagePos[i]) < minDistance)
                  {
                        pageObjNum = i;
                        minDistance = Vector2.Distance(mPageObj[CENTER].position, mPagePos[i]);
                  }
            }

            switch (pageObjNum)
            {
                  case LEFT:
                        return -1;
                  case CENTER:
                        return 0;
                  case RIGHT:
                        return 1;
                  default:
                        Debug.LogError("想定外の値が入ってきています。配列の数が変わっているかも。");
                        return 0;
            }
      }
}
