/*
 * Draws one story page: an image whose height follows its sprite, plus text shown in a narration
 * box or in one of eight speech balloons. Awake records the first balloon's y position and the
 * image's starting size as references. setContents swaps the sprite only when it changes. It picks
 * a balloon from balloonType only when the type changes and the speaker is 1. Text goes to
 * narration for who 0 or to the active balloon for who 1. Empty or "none" text hides both.
 */
using UnityEngine;
using UnityEngine.UI;
public class storyBord_contents : MonoBehaviour {
    [SerializeField]
    Image img;
    [SerializeField]
    RectTransform imgTransform;

    [System.Serializable]
    public class balloonStatus {
        public RectTransform wrap;
        public storyBord_text txt;
    }
    [SerializeField]
    private balloonStatus[] balloons;


    [SerializeField]
    private float speed;
    [SerializeField]
    private storyBord_text narationTxt;

    RectTransform balloonObj;
    storyBord_text txt;
    string currentBalloonType = string.Empty;
    Sprite currentImage;
    float defaultBalloonTransfromY;

    Vector2 defaultSpriteSizeDelta;
    float defaultSpriteSizeY;

    void Awake () {
        txt = balloons[0].txt;
        // If the first balloon has no wrap, Awake stops here and leaves balloonObj and the size
        // references unset.
        if (balloons[0].wrap == null) { return; }

        balloonObj = balloons[0].wrap;
        defaultBalloonTransfromY = balloons[0].wrap.localPosition.y;

        // The size references are recorded only when a sprite is already assigned in the editor.
        if (img.sprite != null) {
            defaultSpriteSizeDelta = imgTransform.sizeDelta;
            defaultSpriteSizeY = img.sprite.bounds.size.y;
        }       

    }

    /// <summary>
    /// Clearing currentImage makes the next setContents after re-enabling treat any image as new
    /// and recompute its size.
    /// </summary>
    void OnDisable() {
        if(img != null) {
            img.sprite = null;
        }
        currentImage = null;
    }

    //  narationTxtだけの場合呼ぶ関数だよ
    public void setContents(string txt) {        
        // Uses the current balloon text, which is balloons[0].txt until a balloon switch replaces
        // it, and shows it at once.
        this.txt.showText(txt, true);
    }


    //  各種パラメーターを代入する関数
    public void setContents(string txt, Sprite img, int who, string balloonType,float speed,bool finishShow = false) {

        if (string.IsNullOrEmpty(balloonType)) {
            balloonType = "1_a";
        }

        //  前のページと画像が違った場合
        if (currentImage != img) {
            this.img.sprite = img;
            currentImage = img;
            dataManager.instance.unloadSprite();

            // Height scales with sprite height against the reference, width is kept: reference
            // (600,400) with a 4-unit sprite, new sprite 6 units gives y = 400*6/4 = 600.
            var sizeDelta = defaultSpriteSizeDelta;
            sizeDelta.y *= ( this.img.sprite.bounds.size.y /defaultSpriteSizeY);
            imgTransform.sizeDelta = sizeDelta;
        }

        this.txt.txtSpeed = speed;


        //  吹き出しにタイプを参照させて 横表示か縦表示かを設定
        if (balloonType != currentBalloonType && who == 1) {
            //  存在してたら消しとける

            if (currentBalloonType != string.Empty) {
                // Only hides the old balloon if one was chosen before; on the first page
                // currentBalloonType is still empty.
                balloonObj.gameObject.SetActive(false);
            }

            currentBalloonType = balloonType;

            int index=0;
            float yDirection = 1;
            // The letter a–d picks slot 0–3 for types 1 and 2, or slot 4–7 for types 3 and 4;
            // types 2 and 4 flip y. Example: "3_b" gives slot 5 with y up, "4_b" slot 5 with y
            // flipped. An unknown type logs an error and uses slot 0, upright.
            switch (balloonType) {
                case "1_a":
                    index = 0; break;
                case "2_a":
                    index = 0; yDirection = -1; break;
                case "3_a":
                    index = 4; break;
                case "4_a":
                    index = 4; yDirection = -1; break;
                case "1_b":
                    index = 1; break;
                case "2_b":
                    index = 1; yDirection = -1; break;
                case "3_b":
                    index = 5; break;
                case "4_b":
                    index = 5; yDirection = -1; break;
                case "1_c":
                    index = 2; break;
                case "2_c":
                    index = 2; yDirection = -1; break;
                case "3_c":
                    index = 6; break;
                case "4_c":
                    index = 6; yDirection = -1; break;
                case "1_d":
                    index = 3; break;
                case "2_d":
                    index = 3; yDirection = -1; break;
                case "3_d":
                    index = 7; break;
                case "4_d":
                    index = 7; yDirection = -1; break;

                default:Debug.LogError("そんなbaloonTypeないよ");break;
            }

            balloonObj=balloons[index].wrap;
            var pos = balloonObj.localPosition;
            // y is always rebuilt from the reference, so flips don't accumulate: reference 120
            // becomes -120 for "2_a" and 120 again for "1_a".
            pos.y = defaultBalloonTransfromY * yDirection;
            balloonObj.localPosition = pos;
            this.txt= balloons[index].txt;

        }

        //  txetが空
        if (string.IsNullOrEmpty(txt) || txt =="none") {
            balloonObj.gameObject.SetActive(false);
            narationTxt.gameObject.SetActive(false);
            return;
        }


        //  読む人とバルーンの選択
        switch (who) {
            //  語り
            case 0:
                balloonObj.gameObject.SetActive(false);
                narationTxt.gameObject.SetActive(true);
                narationTxt.showText(txt,finishShow);
                break;
            //  語り以外
            case 1:
                balloonObj.gameObject.SetActive(true);
                narationTxt.gameObject.SetActive(false);
                this.txt.showText(txt,finishShow);
                break;

            //  それ以外
            default:
                // Any other who only logs; which box is visible is left unchanged.
                Debug.LogError("それ以上のwhoがないよ");
                break;
        }
    }
}
