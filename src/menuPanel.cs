/*
 * Base for menu panels: it registers with androidBackBtnClient when shown and unregisters on
 * close, and it hides the ad banner while a minigame or story panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class menuPanel : MonoBehaviour, IAndroidBackBtnHandler
{
    [SerializeField]
    protected GameObject wrap;
    [SerializeField]
    protected Button backBtn;

    [SerializeField]
    protected animateMenuPanels animateMenuPanels;

    public panelName type;

    public virtual void Awake()
    {
        if (backBtn != null)
        {
            backBtn.onClick.AddListener(close);
        }
    }

    protected void onActivePanel()
    {
        if (type == panelName.minigame || type == panelName.story)
        {
            admobManager.instance.bannerSetActive(false);
        }

        androidBackBtnClient.add(this);
    }

    /// <summary>
    /// Restores the banner and asks animateMenuPanels to close this panel's type.
    /// </summary>
    public virtual void remove()
    {
        if (type == panelName.minigame || type == panelName.story)
        {
            admobManager.instance.bannerSetActive(true);
        }

        animateMenuPanels.close(type);
    }

    public virtual void close()
    {
        androidBackBtnClient.remove(this);
    }
}
