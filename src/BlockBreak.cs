using UnityEngine;

/// <summary>
/// 破壊演出系クラス
/// </summary>
public class BlockBreak : MonoBehaviour
{
    /// <summary>
    /// This object destroys itself one second after it starts. The break effect must finish within
    /// that second.
    /// </summary>
    void Start()
    {
        
        //1秒後にオブジェクトを破壊する。
        Destroy(gameObject, 1f);
    }
}
