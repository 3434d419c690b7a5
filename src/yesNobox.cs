/*
 * A single shared yes/no dialog. Callers set text with setText or setText_autoCentering, attach
 * callbacks with setEvent, then call setActive(true). That shows wrap and registers with
 * androidBackBtnClient. setText and setEvent both wipe the button listeners and re-add the close
 * listeners, so setEvent must come after setText. The No button gets a callback only if its label
 * is non-empty when setEvent runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class yesNobox : MonoBehaviour, IAndroidBackBtnHandler
{


    [SerializeField]
    public GameObject wrap;

    [SerializeField]
    public Text mainTxt;

    [SerializeField]
    public Text YbtnTxt;

    [SerializeField]
    public Text NbtnTxt;

    [SerializeField]
    public Button Ybtn;
    [SerializeField]
    public Button NBtn;


    /// <summary>
    /// True only while wrap exists and is active in the hierarchy.
    /// </summary>
    public bool isUse { get { return wrap != null && wrap.activeInHierarchy; } }

    public static yesNobox instance { get; private set; }
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Starts hidden, with the No button hidden until setText is given a noTxt.
        wrap.SetActive(false);
        NBtn.gameObject.SetActive(false);
    }

    //  消す関数
    public void remove()
    {
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();
        wrap.SetActive(false);
    }

    public void setText(string mainTxt, string yesTxt=null, string noTxt=null)
    {
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();

        setUpCloseEvent();

        // An empty text logs and returns after the listeners were already replaced, leaving the
        // old texts in place; a null text passes this check.
        if (mainTxt == string.Empty)
        {
            Debug.LogError("mainTxtが空だよ");
            return;
        }

        this.mainTxt.text = mainTxt;      


        this.mainTxt.alignment = TextAnchor.MiddleCenter;
        YbtnTxt.text = yesTxt;
        NbtnTxt.text = noTxt;
        // The No button is shown for any non-null noTxt, including an empty string.
        NBtn.gameObject.SetActive(noTxt != null);
    }

    public void setText_autoCentering(string mainTxt, string yesTxt = null, string noTxt = null)
    {
        setText(mainTxt, yesTxt, noTxt);
        // Overrides the centering set by setText: up to 16 characters stay centered, so 17 or more
        // are left-aligned.
        if (mainTxt.Length <= 16)
        {
            this.mainTxt.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            this.mainTxt.alignment = TextAnchor.MiddleLeft;
        }
    }

    public void setEvent(UnityEngine.Events.UnityAction yesBtnCallBack=null, UnityEngine.Events.UnityAction noBtnCallBack = null)
    {
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();

        // The null check sits inside the listener, so Yes is wired even with no callback.
        Ybtn.onClick.AddListener(()=> { if(yesBtnCallBack != null) { yesBtnCallBack(); } });

		// Reads the label already on the button, so the No callback depends on setText having run
		// first with a noTxt.
		if (!string.IsNullOrEmpty(NbtnTxt.text)) {
			NBtn.onClick.AddListener (() => {
				if (noBtnCallBack != null) {
					noBtnCallBack ();
				}
			});
		}		

        // Close listeners are added after the callbacks, so each callback runs before
        // deregistration.
        setUpCloseEvent();
    }

    public void setActive(bool isShow)
    {
        if (isShow)
        {
            wrap.SetActive(true);
            androidBackBtnClient.add(this);
        }
        else {
            androidBackBtnClient.remove(this);
            wrap.SetActive(false);

        }
    }


    /// <summary>
    /// These listeners only deregister from androidBackBtnClient; they don't touch wrap themselves.
    /// </summary>
    void setUpCloseEvent()
    {
        Ybtn.onClick.AddListener(() => {
            androidBackBtnClient.remove(this);
        });
        NBtn.onClick.AddListener(() => {
            androidBackBtnClient.remove(this);
        });

    }
}
