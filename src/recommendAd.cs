/*
 * A button that plays its hide animation and shows an interstitial ad once when tapped;
 * setAdActive shows or hides it and re-arms the tap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class recommendAd : MonoBehaviour
{

    [SerializeField]
    private Button btn;
    [SerializeField]
    private Animator anim;

    private readonly int activeHash = Animator.StringToHash("active");
    private bool isClick;

    private void Awake()
    {
        btn.onClick.AddListener(clickBtn);
    }

    public void setAdActive(bool active)
    {//アクティブ状態を切り替える
        // Reset here so each new showing accepts one tap.
        isClick = false;
        anim.SetBool(activeHash, active);
    }

    private void clickBtn()
    {//ボタンを押した時の処理
        if (isClick) return;//すでに押されているなら早期リターン

        isClick = true;//押された判定
        anim.SetBool(activeHash, false);//アニメーション遷移

        admobManager.instance.loadInterstitialJustShow();//インタースティシャル広告を表示

    }
}
