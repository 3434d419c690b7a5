/*
 * Runs the story menu: it marks the icons of owned stories, shows a story behind a black fade and
 * clears the new badge once a story has been seen. Badges and icon sprites change through
 * gameManager.newEvent. A true flag adds a badge and unlocks the icon; a false flag clears the
 * saved new flag and destroys children tagged new. _showStory raises the false event itself for a
 * new story and sets isNewStory, and close later turns that into one story level-up check. The
 * owned count it shows combines main stories and sub stories.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class storyPanel : menuPanel
{
    [SerializeField]
    protected storyBord storyBord;

    public storyPanelIcons[] storyPrefab;
    public Text getStoryCount;

    [SerializeField]
    private Image blackView;

    [SerializeField]
    private storyPanel_inner inner;
    bool isNewStory;

    public override void Awake ()
	{
		base.Awake();

		// Each icon's myID is its array index, which clickIcon passes on as the story ID.
		for(int i = 0; i < storyPrefab.Length; i++)
		{
			storyPrefab[i].myID = i;
			storyPrefab[i].tapIcon.AddListener(clickIcon);
		}
		gameManager.instance.newEvent.AddListener(newIconEvent);

		inner.myOnEnable += onActivePanel;
	}

    void Start()
	{
		getStoryCount.text = (dataManager.instance.saveObj.hasStory.Count + dataManager.instance.saveObj.hasSubStory.Count).ToString();

		var data_new = dataManager.instance.loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.story, "icon");

		foreach (var itemKey in dataManager.instance.saveObj.hasStory.Keys)
		{
			// Icons whose item object is already active in the hierarchy are left as they are.
			if (storyPrefab[itemKey].item.activeInHierarchy)
				continue;
			//マジックナンバー１ストーリーは ！０から始まる
			storyPrefab[itemKey].ItemSprite.sprite = data_new.sprites.First(x => x.name == (itemKey + 1).ToString());

			storyPrefab[itemKey].btn.interactable = true;

			// A true value marks a story not yet opened, so it gets a new badge as a child of its
			// icon.
			if(dataManager.instance.saveObj.hasStory[itemKey])
			{
				var item = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
				item.transform.SetParent(storyPrefab[itemKey].gameObject.transform, false);
			}
		}
	}

	void newIconEvent(contentsType type, int id, bool isShow)
	{
		if (type == contentsType.story)
		{
			if (isShow)
			{
				var item = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
				item.transform.SetParent(storyPrefab[id].gameObject.transform, false);

				var data_new = dataManager.instance.loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.story, "icon");

				storyPrefab[id].ItemSprite.sprite = data_new.sprites.First(x => x.name == (id + 1).ToString());

				storyPrefab[id].btn.interactable = true;

				getStoryCount.text = (dataManager.instance.saveObj.hasStory.Count + dataManager.instance.saveObj.hasSubStory.Count).ToString();
			}
			else
			{
				dataManager.instance.saveObj.hasStory[id] = false;
				foreach (Transform child in storyPrefab[id].gameObject.transform)
				{
					if (child.tag == "new")
						Destroy(child.gameObject);
				}
			}
		}
		else if (type == contentsType.subStory)
		{
			// subStoryPanel handles the sub-story icons; this panel only refreshes the combined
			// count.
			if (isShow)
			{
				getStoryCount.text = (dataManager.instance.saveObj.hasStory.Count + dataManager.instance.saveObj.hasSubStory.Count).ToString();
			}
		}
	}
		

	void clickIcon(menuPanelIcons icon)
	{
		//広告表示
		admobManager.instance.bannerSetActive(false);

		StartCoroutine(_showStory(icon.myID, contentsType.story));
	}

	public void showStory (int storyID)
	{
        //広告表示
        if (admobManager.instance != null) 
        { 
            admobManager.instance.bannerSetActive(false); 
        }
        StartCoroutine(_showStory(storyID, contentsType.story));
	}

    public void showSubStory(int storyID)
    {
        //広告表示
        if (admobManager.instance != null) 
        { 
            admobManager.instance.bannerSetActive(false); 
        }
		StartCoroutine(_showStory(storyID, contentsType.subStory));
	}

	IEnumerator _showStory(int storyID, contentsType storyType)
	{
		this.isNewStory = false;

        blackView.gameObject.SetActive(true);
        var addalpha = 3f;
        // The story board is filled only after the overlay is fully opaque, so the board changes
        // behind it.
        yield return StartCoroutine(fadeIn(blackView, 0.02f, addalpha));

		//storybordの表示
		storyBord.setStoryAndShow(storyID, storyType);

		// Raising the event with false reaches newIconEvent here and in subStoryPanel, which reset
		// the saved flag and remove the badge.
		if (storyType == contentsType.story && dataManager.instance.saveObj.hasStory[storyID])
		{
			this.isNewStory = true;
			gameManager.instance.newEvent.Invoke(contentsType.story, storyID, false);
		}
		else if (storyType == contentsType.subStory && dataManager.instance.saveObj.hasSubStory[storyID])
		{
			this.isNewStory = true;
			gameManager.instance.newEvent.Invoke(contentsType.subStory, storyID, false);
		}

		yield return new WaitForSeconds(0.1f);

        yield return StartCoroutine(fadeOut(blackView, 0.02f, addalpha));

        blackView.gameObject.SetActive(false);
    }

	public override void close()
	{
		base.close();
		// The level-up check runs once per close after a new story was viewed, not once for every
		// story view.
		if (this.isNewStory)
		{
			dataManager.instance.checkLevelUp(levelDataGoal.story, 1, true);
			this.isNewStory = false;
		}
	}

    IEnumerator fadeIn(Image _sprites, float _animeTime, float _addAlpha)
    {
        //start
        Color color = _sprites.color;
        color.a = 0;
        _sprites.color = color;

        // Alpha grows by _addAlpha times the last frame's delta on each step; at 3 with a 0.02 s
        // delta that is 0.06 per step, about 17 steps to reach 1.
        while (color.a < 1)
        {

            //アルファの変更
            color.a += _addAlpha * Time.deltaTime;
            _sprites.color = color;

            yield return new WaitForSeconds(_animeTime);
        }
        // The last step can overshoot 1, so alpha is pinned here.
        color.a = 1f;
        _sprites.color = color;

    }

        IEnumerator fadeOut(Image _sprites, float _animeTime, float _addAlpha)
    {
        //start
        Color color = _sprites.color;
        color.a = 1;
        _sprites.color = color;

        // The loop ends once alpha drops below 0, and alpha is then pinned to 0.
        while (color.a >= 0)
        {
            //アルファの変更
            color.a -= _addAlpha * Time.deltaTime;
            _sprites.color = color;

            yield return new WaitForSeconds(_animeTime);
        }
        color.a = 0f;
        _sprites.color = color;
    }
}
