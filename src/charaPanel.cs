/*
 * Builds the character collection grid from save data and keeps it in step with
 * gameManager.newEvent. A character is owned when its id is a key of saveObj.hasChara, and a true
 * value marks it as new with a badge instance under its icon. Awake shows the owned icons and both
 * counts. newEvent with isShow true reveals an icon and adds a badge; with false it clears the
 * flag and removes the children tagged new. Clicking an icon opens the popup for its id and, if
 * the flag is set, raises newEvent with false.
 */
using UnityEngine;
using UnityEngine.UI;

public class charaPanel : menuPanel
{
    [SerializeField]
    protected createCharaPopUp popUp;
    public menuPanelIcons[] charaPrefab;
    public Text getCharaCount;
    public Text totalCharaCount;
    public charaPanel_inner inner;

    public override void Awake()
    {
        base.Awake();
        totalCharaCount.text = charaPrefab.Length.ToString();
        getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();

        // Only icons with a matching charaState entry get an id and a click listener; extra icons
        // stay unwired.
        for (int i = 0; i < charaPrefab.Length; i++)
        {
            if (i < dataManager.instance.charaState.param.Count)
            {
                charaPrefab[i].myID = i;
                charaPrefab[i].tapIcon.AddListener(clickIcon);
            }
        }

        foreach (int item in dataManager.instance.saveObj.hasChara.Keys)
        {
            // An icon that is already active is skipped, leaving its sprite and badge as they are.
            if (charaPrefab[item].item.activeInHierarchy)
            {
                continue;
            }
            // The sprite is the first walk image of the sprite set that charaState names for this
            // id.
            charaPrefab[item].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[item].sprite].walkImgName[0]);
            charaPrefab[item].item.SetActive(true);
            charaPrefab[item].btn.interactable = true;

            if (dataManager.instance.saveObj.hasChara[item])
            {
                GameObject obj = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                // Passing false keeps the badge's local transform values instead of preserving its
                // world position.
                obj.transform.SetParent(charaPrefab[item].gameObject.transform, false);
            }
        }
        gameManager.instance.newEvent.AddListener(newIconEvent);
        inner.myOnEnable += onActivePanel;
    }

    private void newIconEvent(contentsType type, int id, bool isShow)
    {
        if(type != contentsType.chara)
        {
            return;
        }
        if (isShow)
        {
            getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();
            GameObject obj = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
            obj.transform.SetParent(charaPrefab[id].gameObject.transform, false);
            charaPrefab[id].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[id].sprite].walkImgName[0]);
            charaPrefab[id].item.SetActive(true);
            charaPrefab[id].btn.interactable = true;
            getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();
        }
        else
        {
            // Clearing the flag keeps the key, so the character stays owned and the count is
            // unchanged; only the badge children tagged new are destroyed.
            dataManager.instance.saveObj.hasChara[id] = false;
            foreach (Transform item in charaPrefab[id].gameObject.transform)
            {
                if (item.tag == "new")
                {
                    Destroy(item.gameObject);
                }
            }
        }

    }

    private void clickIcon(menuPanelIcons icon)
    {
        popUp.createContents(icon.myID);
        popUp.showContents();
        if (dataManager.instance.saveObj.hasChara[icon.myID])
        {
            // Goes through the event rather than a direct call, so newIconEvent and any other
            // listeners clear the new state together.
            gameManager.instance.newEvent.Invoke(contentsType.chara, icon.myID, false);
        }
    }
}
