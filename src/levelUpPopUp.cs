/*
 * Drives the level-up popup: fills a title and a list of unlock rows for one status_level entry,
 * pauses game time and plays an entry animation. The close button appears only once endStartAnime
 * runs, which also registers the popup for the Android back button. Closing and opening the story
 * both go through hidePopUp; remove then hides everything, resumes time unless a story was opened,
 * and may offer a share or review prompt based on the unlocked story id.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Serialized references only; it holds no logic.
/// </summary>
public class levelUpMenuContents : MonoBehaviour{
    public GameObject inner;
    public levelUpMenuPanelIcon[] contetns;
    public Text[] completeTxt;
    public Image innerBg;
    public Image[] numSprite;
}
public class levelUpPopUp : MonoBehaviour,IAndroidBackBtnHandler {
    [SerializeField] public Text clearGoalTxt;
    [SerializeField] public GameObject [] showGoalObj;
    [SerializeField] public Text [] showGoalTxt;
    [SerializeField] Animator anim;
    /// <summary>
    /// Hashed once so each SetTrigger skips the string lookup.
    /// </summary>
    readonly int anim_showPopUp = Animator.StringToHash("showPopUp");

	[SerializeField] public Button close;
    [SerializeField] public GameObject bg;
	string shareTxt = string.Empty;
    [SerializeField] public Button storyBtn;
    [SerializeField] public Text storyBtnTxt;
    int storyID = 0;
    bool isNotClickStory = true;
    [SerializeField] public animateMenuPanels panels;

	void Awake () {
		close.onClick.AddListener (hidePopUp);
		storyBtn.onClick.AddListener(clickStoryBtn);
        close.gameObject.SetActive(false);
	}

    /// <summary>
    /// level is used as an index into levelState.param, not matched against a level field.
    /// </summary>
    public void init(int level){
		setContents(dataManager.instance.levelState.param[level]);
    }

	public void setContents (status_level.Param content) {
        // Reset on every call so a story from an earlier level-up is not reused by the button or
        // by remove.
        isNotClickStory = true;
		storyID = 0;
		// The last level is found by comparing the saved nowLevel with the level of the final
		// param entry.
		bool isLastLevelData = dataManager.instance.saveObj.nowLevel == dataManager.instance.levelState.param[dataManager.instance.levelState.param.Count-1].level;
		// The level is padded to two digits, so 7 becomes 07.
		shareTxt = isLastLevelData == true
			? nekoLangs.LEVEL_LEVEL_ALL_CLEAR.load()
			: string.Format("{0}{1}{2}", nekoLangs.LEVEL_LEVEL_BEFORE.load(), content.level.ToString ("00"), nekoLangs.LEVEL_LEVEL_AFTER.load());
		clearGoalTxt.text = shareTxt;
		storyBtn.gameObject.SetActive (false);
		// Rows follow showGoalTxt's length, so showGoalObj and content.release must be at least
		// that long. Each row starts hidden and is shown only if its text ends up non-empty.
		for (int i = 0; i < showGoalTxt.Length; i++) {
			showGoalObj[i].SetActive (false);
			if (content.release[i] == levelDataGoal.empty) {
				continue;
			}
			var str = string.Empty;
			switch (content.release[i]) {
				case levelDataGoal.item:
					str = nekoLangs.LEVEL_UNLOCK_ITEM.load();
					break;
				case levelDataGoal.table:
					str = nekoLangs.LEVEL_UNLOCK_TABLE.load();
					break;
				case levelDataGoal.food:
					str =nekoLangs.LEVEL_UNLOCK_FOOD.load();
					break;
				case levelDataGoal.field:
					str = nekoLangs.LEVEL_UNLOCK_LAST_ITEM.load();
					break;
				case levelDataGoal.interior:
					str = nekoLangs.LEVEL_UNLOCK_INTERIOR.load();
					break;
				case levelDataGoal.room:
					str = nekoLangs.LEVEL_UNLOCK_ROOM.load();
					break;
				case levelDataGoal.subStory:
					str = nekoLangs.LEVEL_UNLOCK_SUB_STORY.load();
					break;
				case levelDataGoal.story:
					str = nekoLangs.LEVEL_UNLOCK_STORY.load();
					storyBtnTxt.text = !isLastLevelData ? nekoLangs.SHOW_STORY.load() : nekoLangs.LEVEL_UNLOCK_LAST_STORY.load();
					storyBtn.gameObject.SetActive (true);
					// release_count holds the story id for story rows and the coin amount for
					// money rows.
					storyID = content.release_count[i];

					// This story stays hidden until owned: its row, button and text are cleared,
					// but storyID keeps the id for remove.
					if(storyID == gameManager.instance.sharaServiceSecondStoryID && dataManager.instance.saveObj.hasStory[gameManager.instance.sharaServiceSecondStoryID] == false ){
						showGoalObj[i].SetActive (false);
						storyBtn.gameObject.SetActive (false);
						str = string.Empty;
					}
					break;
				case levelDataGoal.money:
					str = string.Format("{0}{1}{2}",content.release_count[i],nekoLangs.COIN.load(),nekoLangs.PRESENT_GET_COIN.load());
					break;
			}
			if (str != string.Empty) {
				showGoalObj[i].SetActive (true);
				showGoalTxt[i].text = str;
			}
		}
		soundManager.instance.PlaySe ("complete_goal", soundManger_clipState.SE);
		// Paired with remove, which resumes time only when no story was opened.
		gameManager.instance.stopTime (true);
		show ();
        commentManager.instance.showEvent(commentEvent.levelUp,contentsType.level,0);
    }
	public void clickStoryBtn(){
        isNotClickStory = false;
		gameManager.instance.showStory (storyID);
		hidePopUp ();
	}
    public void show(){
		admobManager.instance.bannerSetActive (false);
		bg.SetActive (true);
		gameObject.SetActive (true);
        // The trigger fires 0.3 seconds later, once the popup object is active.
        StartCoroutine(fieldSean.instance.delay(0.3f,()=>{
        	anim.SetTrigger(anim_showPopUp);
		}));
	}
	
	/// <summary>
	/// Awake hides the close button; it returns only here, and only from here can the back button
	/// close the popup.
	/// </summary>
	public void endStartAnime(){
		close.gameObject.SetActive (true);
        androidBackBtnClient.add(this);
	}
	public void remove(){
        if(isNotClickStory){
            gameManager.instance.stopTime (false);
            admobManager.instance.bannerSetActive (true);
        }
		bg.SetActive (false);
        close.gameObject.SetActive (false);
        gameObject.SetActive (false);

        // For story ids above 2, even ids offer sharing if not done yet; otherwise multiples of 3
        // offer a review. So 6 offers sharing, or a review once sharing is done; 9 offers a
        // review; 4 offers nothing once sharing is done.
        if(dataManager.instance.saveObj.endSocialShare == false && storyID > 2 && storyID % 2 == 0){
            gameManager.instance.shareSpecialPopUp();
        }else if(dataManager.instance.saveObj.endReview == false && storyID > 2 && storyID % 3 == 0){
            gameManager.instance.hyoukaSpecialPopUp();
        }
    }
	/// <summary>
	/// Only unregisters from androidBackBtnClient; the visible hiding happens in remove.
	/// </summary>
	public void hidePopUp(){
        androidBackBtnClient.remove(this);
	}

	void endAnime(){
        // Deactivates the popup after a 0.5 second delay.
        StartCoroutine(fieldSean.instance.delay(0.5f,()=>{
		gameObject.SetActive (false);
		}));
	}
}
