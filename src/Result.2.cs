/*
 * Shows a cleaning percentage on a result screen as three digit sprites, then returns to the
 * select screen on a tap. Start hides the object named Result. ResultOn shows it and sets the
 * digits. OnEnable resets all three digits to number[0]. Update hides this object and calls
 * ChangeScreenState on the next tap.
 */
using UnityEngine;

public class result : MonoBehaviour
{
    // リザルト画面のオブジェクト
    private GameObject ResultSet;

    // 数字画像
    [SerializeField]
    private Sprite[] number;

    // 光で数字だす位置
    [SerializeField]
    private GameObject[] pos;


    // Start is called before the first frame update
    void Start()
    {
        // 名前から検索して保管
        ResultSet = GameObject.Find("Result");

        // 初期状態は非表示
        ResultSet.SetActive(false);
    }

    /// <summary>
    /// pos[0], pos[1] and pos[2] are the hundreds, tens and ones places. ResultOn never writes the
    /// tens for values under 10, and never writes the hundreds below 100, so those places keep the
    /// number[0] set here.
    /// </summary>
    private void OnEnable()
    {
        // もう一度リザルトに入るときに前の残らないように画像をリセット
        pos[0].GetComponent<SpriteRenderer>().sprite = number[0];
        pos[1].GetComponent<SpriteRenderer>().sprite = number[0];
        pos[2].GetComponent<SpriteRenderer>().sprite = number[0];
    }

    // Update is called once per frame
    void Update()
    {
        // リザルトを非表示にしてから
        if (InputController.GetTapDown())
        {
            gameObject.SetActive(false);
            // 選択画面へ
            ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.select);
        }
    }

    // MainControllerから呼び出されるやつ
    public void ResultOn(float per)
    {
        // お掃除割合の数字をデバッグ点弧に出力（無でも可）
        Debug.Log(per + "%");

        // リザルトを表示
        ResultSet.SetActive(true);

        // 100%なら
        if (per / 100.0f >= 1.0f)
        {
            // 100の画像を配置
            pos[0].GetComponent<SpriteRenderer>().sprite = number[1];
            pos[1].GetComponent<SpriteRenderer>().sprite = number[0];
            pos[2].GetComponent<SpriteRenderer>().sprite = number[0];
            // Returning keeps the code below from writing over the 100. For per = 47.9 the code
            // below instead puts number[4] in the tens and number[7] in the ones.
            return;
        }

        // 10の位の数があるなら
        if (Mathf.FloorToInt(per / 10.0f) > 0)
        {
            // 10の位の場所に数字を表示
            pos[1].GetComponent<SpriteRenderer>().sprite = number[Mathf.FloorToInt( per / 10.0f)];
        }

        // 1の位の数字を1の位の位置に表示
        pos[2].GetComponent<SpriteRenderer>().sprite = number[Mathf.FloorToInt( per % 10.0f)];
    }
}
