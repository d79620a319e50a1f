/*
 * Creates one tap particle effect from Resources in Awake and, each time a tap is released, moves
 * it to the tap position and plays it again.
 */
using UnityEngine;


//=====================================================================================
//機能：タップすると、タップエフェクトを表示する
//=====================================================================================
public class TapEffect : MonoBehaviour
{

    private const string TAP_EFFECT_PATH = "Particles/TapEffect";

    private GameObject mTapEffectObj;
    private ParticleSystem mTapEffect;

    private void Awake()
    {
        mTapEffectObj = Instantiate(Resources.Load<GameObject>(TAP_EFFECT_PATH));
        mTapEffect = mTapEffectObj.GetComponent<ParticleSystem>();
    }

    private void Update()
    {

        //タップを話すと、エフェクトを画面の位置に生成
        if (InputController.GetTapUp())
        {
            // Emission is stopped before the move and started again with Play at the new spot; z
            // is kept from the instance so only x and y follow the tap.
            mTapEffect.Stop();
            Vector3 tmp = InputController.GetTapPosition();
            tmp.z = mTapEffectObj.transform.position.z;
            mTapEffectObj.transform.position = tmp;
            mTapEffect.Play();
        }
    }
}
