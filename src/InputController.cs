/*
 * Wraps mouse button 0 and the pointer position as tap input. Each button query returns false
 * while GlobalScript.isOperate is off, but GetTapPosition is not gated.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    //画面上にタップされた部分の座標を渡して、タップされた箇所のワールド座標を渡す
    public static Vector3 GetTapPosition()
    {
        // The conversion goes through Camera.main, so the scene needs a camera tagged MainCamera.
        return (Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }
    public static bool GetTapDown()
    {
        if (GlobalScript.isOperate == true)
        {
            return (Input.GetMouseButtonDown(0));
        }
        return false;
    }

    public static bool GetTap()
    {
        if (GlobalScript.isOperate == true)
        {
            return (Input.GetMouseButton(0));
        }
        return false;
    }
    public static bool GetTapUp()
    {
        if (GlobalScript.isOperate == true)
        {
            return (Input.GetMouseButtonUp(0));
        }
        return false;
    }
}
