/*
 * Unlocks sub stories when a listed character, item or interior is gained. Purchases go straight
 * to the check. New-content events pass only when shown and of type chara. A match shows an unlock
 * popup, and one frame later the sub story is added as owned data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class field_subStoryManager : MonoBehaviour {
    #region 변수 Area
    [SerializeField]
    private showSubStoryPopUp showSubStoryPopUp = default;

    private class subStory {
        public contentsType contentsType;
        public int id;
        public int subStoryID;

        public subStory(contentsType contentsType, int id, int subStoryID) {
            this.contentsType = contentsType;
            this.id = id;
            this.subStoryID = subStoryID;
        }
    }

    /// <summary>
    /// Maps a content type and id to a subStoryID. FindIndex uses the first matching entry.
    /// </summary>
    private readonly List<subStory> SUB_STORY_IDX = new List<subStory>{
        new subStory(contentsType.item, 3, 1),
        new subStory(contentsType.interior, 2, 2),
        new subStory(contentsType.item, 8, 3),
        new subStory(contentsType.chara, 10, 5),
        new subStory(contentsType.item, 11, 6),
        new subStory(contentsType.item, 12, 8),
        new subStory(contentsType.item, 20, 9),
        // 7개
        new subStory(contentsType.chara, 12, 10),
        new subStory(contentsType.chara, 14, 11),
        new subStory(contentsType.item, 17, 12)
    };
    #endregion

    #region 유니티 이벤트 Area
    void Awake() {
        gameManager.instance.newEvent.AddListener((contentsType type, int id, bool isShow) => {
            if (isShow) {
                if (type == contentsType.chara) {
                    subStoryEvent(type, id);
                }
            }
        });
        gameManager.instance.buyEvent.AddListener(subStoryEvent);
    }

    #endregion

    #region 서브스토리 해금 Area
    private void subStoryEvent(contentsType type, int id) {
        if (type != contentsType.chara
            && type != contentsType.item
            && type != contentsType.interior) {
            return;
        }
        // FindIndex gives -1 when no entry matches, and then nothing happens.
        int resultIdx = SUB_STORY_IDX.FindIndex(x => x.contentsType == type && x.id == id);
        if (resultIdx > -1) {
            StartCoroutine(_subStoryEvent(resultIdx));
        }
    }

    IEnumerator _subStoryEvent(int resultIdx) {
        _showSubStoryPopUp(SUB_STORY_IDX[resultIdx].subStoryID);
        // The sub story is stored only after the frame the popup was set up in ends.
        yield return new WaitForEndOfFrame();
        dataManager.instance.addItemData(contentsType.subStory, SUB_STORY_IDX[resultIdx].subStoryID);
    }

    private void _showSubStoryPopUp(int storyID) {
        // The shown number is storyID + 1, so subStoryID 5 displays as 6. Confirming opens that
        // story and hides the popup.
        showSubStoryPopUp.setUpAndShow(
            $"{nekoLangs.COMENT_UNLOCK_SUB_STORY.load()}" +
            $"{storyID + 1}" +
            $"{nekoLangs.COMENT_UNLOCK_STORY_END.load()}",
            () => {
                gameManager.instance.showSubStory(storyID);
                showSubStoryPopUp.hide();
            },
            null
        );
    }
    #endregion
}
