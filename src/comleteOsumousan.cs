/*
 * Completion panel that pauses game time and hides the comment window and the ad banner while it
 * is open. Its button asks a yes/no question, and only the yes choice runs closeMe. closeMe
 * restores time, comments and the banner, marks all characters complete, and destroys the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class comleteOsumousan : MonoBehaviour
{
    [SerializeField] private Button btn;

    private void Awake()
    {
        this.btn.onClick.AddListener(msg);

        gameManager.instance.stopTime(true);
    }

    private void msg()
    {
        yesNobox.instance.setText_autoCentering("この画像は2度と表示されません。閉じてもいいですか？", "はい", "いいえ");
        yesNobox.instance.setEvent(closeMe, null);
        yesNobox.instance.setActive(true);
    }

    private void Start()
    {
        bannerAndIconSetActive(false);


        commentManager.instance.setActive(false);
    }

    private void closeMe()
    {
        gameManager.instance.stopTime(false);
        commentManager.instance.setActive(true);
        commentManager.instance.completeAllCHARA();
        bannerAndIconSetActive(true);
        Destroy(this.gameObject);
    }

    private void bannerAndIconSetActive(bool isShow) 
    {
        // Does nothing when no ad manager instance exists.
        if (admobManager.instance != null) admobManager.instance.bannerSetActive(isShow);
    }
}
