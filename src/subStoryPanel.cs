/*
 * Runs the sub-story list next to storyPanel. It unlocks and badges the icons of owned
 * sub-stories, switches between two panel wraps and hands taps to storyPanel.showSubStory. Badges
 * follow gameManager.newEvent for subStory in the same way storyPanel handles main stories, while
 * the owned count text stays with storyPanel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class subStoryPanel : MonoBehaviour 
{
    [SerializeField]
    storyPanel storyPanel;

    [SerializeField]
    Button[] changePanelBtns;

    [SerializeField]
    GameObject[] changePanelWraps;

    public Text totalStoryCount;

    public storyPanelIcons[] storyPrefab;

    bool isMainPanel;

    void Awake ()
	{
        // The total counts every icon on both panels, owned or not.
        totalStoryCount.text = (this.storyPanel.storyPrefab.Length + storyPrefab.Length).ToString();

        for(int i = 0; i < storyPrefab.Length; i++)
		{
			storyPrefab[i].myID = i;
			storyPrefab[i].tapIcon.AddListener(clickIcon);
		}
		gameManager.instance.newEvent.AddListener(newIconEvent);
	}

    void Start()
	{
		// Sub-story icons come from the iconSub set under the story contents type and are named by
		// ID plus one, so ID 0 uses sprite 1.
		var data_new = dataManager.instance.loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.story, "iconSub");

		foreach (var itemKey in dataManager.instance.saveObj.hasSubStory.Keys)
		{
			if (storyPrefab[itemKey].item.activeInHierarchy)
				continue;
			
			//マジックナンバー１ストーリーは ！０から始まる
			storyPrefab[itemKey].ItemSprite.sprite = data_new.sprites.First(x => x.name == (itemKey + 1).ToString());

			storyPrefab[itemKey].btn.interactable = true;

			if(dataManager.instance.saveObj.hasSubStory[itemKey])
			{
				Instantiate(fieldSean.instance.newIconPanel, storyPrefab[itemKey].gameObject.transform, false);
			}
		}

        for (int i = 0; i < changePanelBtns.Length; i++)
        {
            changePanelBtns[i].onClick.AddListener(clickPanel);
        }
	}

    void clickPanel()
    {
        // Each click flips the flag and moves wrap 0 (flag true) or wrap 1 (flag false) to the
        // first sibling slot, which Unity UI draws beneath its siblings.
        this.isMainPanel = !this.isMainPanel;
        changePanelWraps[this.isMainPanel ? 0 : 1].transform.SetAsFirstSibling();
    }

	void clickIcon(menuPanelIcons icon)
	{
		//広告表示
		admobManager.instance.bannerSetActive(false);

		// showSubStory hides the banner again, after a null check on admobManager.instance.
		this.storyPanel.showSubStory(icon.myID);
	}

	void newIconEvent(contentsType type, int id, bool isShow)
	{
		if (type == contentsType.subStory)
		{
			if (isShow)
			{
				var item = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
				item.transform.SetParent(storyPrefab[id].gameObject.transform, false);

				var data_new = dataManager.instance.loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.story, "iconSub");

				storyPrefab[id].ItemSprite.sprite = data_new.sprites.First(x => x.name == (id + 1).ToString());

				storyPrefab[id].btn.interactable = true;
			}
			else
			{
				dataManager.instance.saveObj.hasSubStory[id] = false;
				foreach (Transform child in storyPrefab[id].gameObject.transform)
				{
					if (child.tag == "new")
						Destroy(child.gameObject);
				}
			}
		}
	}
}
