/*
 * Wires the main menu buttons to animateMenuPanels and manages "new" badges, which are child
 * objects of the buttons. Awake binds each button, subscribes to newEvent and adds badges for
 * saved content flags. Start sets up the coin button depending on IAP and applies the initial
 * animator state. While the menu is collapsed, badges on the store, chara or story buttons are
 * summed up by one badge on the menu button, and that badge is removed when the menu opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class mainBtns : MonoBehaviour
{
    /// <summary>
    /// The hash is computed once, so the animator bool is not looked up by its string on each
    /// toggle.
    /// </summary>
    readonly int anim_on_menu = Animator.StringToHash("on_menu");

    //メニュー
    [SerializeField]
    Animator anim;
    [SerializeField]
    bool isOpenMenu;

    [SerializeField]
    Button menuBtn;

    [SerializeField]
    animateMenuPanels animateMenuPanels;

    [SerializeField]
    GameObject newIcon;

    [SerializeField]
    Button levelPanelBtn;
    [SerializeField]
    Button storeBtn;
    [SerializeField]
    Button charaPanelBtn;
    [SerializeField]
    Button storyPanelBtn;
    [SerializeField]
    Button flyerPanelBtn;
    [SerializeField]
    Button buyCoinBtn;
    [SerializeField]
    Button infoPanelBtn;

    /// <summary>
    /// Raised just before the store panel opens.
    /// </summary>
    public event System.Action OnClickStoreBtn = delegate { };

    void Awake()
    {
        storeBtn.onClick.AddListener(() =>
        {
            if (OnClickStoreBtn != null)
            {
                OnClickStoreBtn();
            }
            animateMenuPanels.show(panelName.store);
        });
        charaPanelBtn.onClick.AddListener(() =>
        {
            animateMenuPanels.show(panelName.chara);
        });
        storyPanelBtn.onClick.AddListener(() =>
        {
            animateMenuPanels.show(panelName.story);
        });
        flyerPanelBtn.onClick.AddListener(() =>
        {
            animateMenuPanels.show(panelName.flyer);
        });
        levelPanelBtn.onClick.AddListener(() =>
        {
            animateMenuPanels.show(panelName.level);
        });
        infoPanelBtn.onClick.AddListener(() =>
        {
            animateMenuPanels.show(panelName.info);
        });
        menuBtn.onClick.AddListener(onClickMenu);

        gameManager.instance.newEvent.AddListener(showNewIcon);

        showSaveLoadNewIcon();
    }

    /// <summary>
    /// Hides the buy-coin button when IAP initialization fails; other IAP event types are ignored.
    /// </summary>
    void IAPEvent(IAPType type, string itemName)
    {
        //初期化失敗したら
        if (type == IAPType.initFail)
        {
            buyCoinBtn.gameObject.SetActive(false);
        }
    }

    IEnumerator Start()
    {
        // Without IAP the buy-coin button is hidden and no IAP listener is added.
        if (gameManager.USE_IAP)
        {
            buyCoinBtn.onClick.AddListener(() =>
            {
                animateMenuPanels.show(panelName.buyCoin);
            });

            IAPManager.instance.IAPEvent.AddListener(IAPEvent);
        }
        else
        {
            this.buyCoinBtn.gameObject.SetActive(false);
        }

        anim.SetBool(anim_on_menu, isOpenMenu);

        yield return null;
    }

    public void onClickMenu()
    {
        isOpenMenu = !isOpenMenu;
        anim.SetBool(anim_on_menu, isOpenMenu);

        //閉じるとき
        if (!isOpenMenu)
        {
            // Any child of these three buttons counts, and a badge is added to the menu button on
            // each close where one exists.
            if (storeBtn.transform.childCount > 0
            || charaPanelBtn.transform.childCount > 0
            || storyPanelBtn.transform.childCount > 0)
            {
                var icon = Instantiate(newIcon, newIcon.transform.position, Quaternion.identity);
                icon.transform.SetParent(menuBtn.transform, false);
            }
        }
        //開くとき
        else if (isOpenMenu)
        {
            // Removes every child tagged "new" from the menu button.
            foreach (Transform n in menuBtn.gameObject.transform)
            {
                if (n.tag == "new")
                {
                    Destroy(n.gameObject);
                }
            }
        }
    }

    void showNewIcon(contentsType type, int id, bool isSohow)
    {
        Transform t = null;
        // The store button covers item, item2, food and interior; chara and the story types have
        // their own buttons.
        switch (type)
        {
            case contentsType.item:
            case contentsType.item2:
            case contentsType.food:
            case contentsType.interior:
                t = storeBtn.gameObject.transform;
                break;
            case contentsType.chara:
                t = charaPanelBtn.gameObject.transform;
                break;
            case contentsType.story:
            case contentsType.subStory:
                t = storyPanelBtn.gameObject.transform;
                break;
            default:
                break;
        }

        // Showing notifies commentManager and adds one badge; hiding removes only the first tagged
        // badge, so each hide undoes one show.
        if (isSohow)
        {
            commentManager.instance.newEvent(type, id);
            showNewIconContetns(t);

            // The menu button also gets a badge while the menu is collapsed.
            if (!isOpenMenu)
            {
                showNewIconContetns(menuBtn.transform);
            }
        }
        else
        {
            foreach (Transform n in t)
            {
                if (n.tag == "new")
                {
                    Destroy(n.gameObject);
                    break;
                }
            }
        }
    }

    void showSaveLoadNewIcon()
    {
        // Each true flag adds its own badge, so three flagged items put three badges on the store
        // button.
        foreach (var n in dataManager.instance.saveObj.hasItem.Values)
        {
            if (n)
            {
                showNewIconContetns(storeBtn.gameObject.transform);
            }
        }

        foreach (var n in dataManager.instance.saveObj.hasFood.Values)
        {
            if (n)
            {
                showNewIconContetns(storeBtn.gameObject.transform);
            }
        }

        foreach (var n in dataManager.instance.saveObj.hasChara.Values)
        {
            if (n)
            {
                showNewIconContetns(charaPanelBtn.gameObject.transform);
            }
        }

        foreach (var n in dataManager.instance.saveObj.hasStory.Values)
        {
            if (n)
            {
                showNewIconContetns(storyPanelBtn.gameObject.transform);
            }
        }
    }

    void showNewIconContetns(Transform target)
    {
        var temp = Instantiate(newIcon, Vector3.zero, Quaternion.identity);
        // worldPositionStays false keeps the prefab's local layout under the button.
        temp.transform.SetParent(target, false);
    }
}
