/*
 * Runs a one-time tutorial from saved progress. Start picks a step from the save data, then the
 * manager reacts to tutorial events raised by gameManager, updating save flags and granting the
 * cushion item. The last step waits for characters on the field, clears the tutorial flag and
 * destroys this object after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using valsara.common;
using UnityEngine.Events;

public class tutorialManager : MonoBehaviour {

  private int cushionId;
  private int noGohan;

  /// <summary>
  /// Without the saved tutorial flag, the object removes itself before subscribing. Otherwise the
  /// first matching step wins: first story, then fewer than 2 meals, then a missing cushion, then
  /// the character check.
  /// </summary>
  void Start () {
    if (!dataManager.instance.saveObj.hasTutorial) {
      Destroy(this.gameObject);
      return;
    }
    
    gameManager.instance.tutorialEvent.AddListener(tutorialEvent);
    noGohan = dataManager.instance.saveObj.noGohan;

    if (!dataManager.instance.saveObj.finishFirstStory) {
      gameManager.instance.tutorial(tutorialType.firstAccessApp);
    } else if (noGohan < 2) {
      tutorialEvent(tutorialType.noGohan);
    } else if(!dataManager.instance.saveObj.hasItemPos.ContainsValue(cushionId)) {
      tutorialEvent(tutorialType.buyItem, cushionId);
    }else {
      tutorialEvent(tutorialType.noOsumousan);
    }
  }

  /// <summary>
  /// noGohan counts locally, starting from the saved value. Example: saved 1 with the story
  /// finished makes the local count 2, which grants the cushion and raises the save to 2; saved 0
  /// makes it 1, which raises the save to 1 and marks the story finished.
  /// </summary>
  private void tutorialEvent(tutorialType type, int count = 0) {
    switch (type) {
      case tutorialType.firstAccessApp:
        if (dataManager.instance.saveObj.finishFirstStory) break;
        gameManager.instance.showStory(0);
        valsara.common.Analytics.startTutorial();
        break;
      case tutorialType.finishFirstStory:
       if (dataManager.instance.saveObj.finishFirstStory) break;
        break;
      case tutorialType.noGohan:
        noGohan++;
        if (noGohan == 1) {
          dataManager.instance.saveObj.noGohan++;
          dataManager.instance.saveObj.finishFirstStory = true;
        } else if (noGohan == 2) {
          dataManager.instance.addItemData(contentsType.item, cushionId);
          dataManager.instance.saveObj.noGohan++;
        }
        break;
      case tutorialType.buyItem:
        break;
      case tutorialType.setItem:
        // Records whether a character was on the field when the cushion was placed.
        if (count == cushionId) {
          if (fieldSean.instance.nowCharaCount > 0) {
            dataManager.instance.saveObj.setCushionAfterHasChara = true;
          } else {
            dataManager.instance.saveObj.setCushionAfterHasChara = false;
          }
        }
        break;
      case tutorialType.noOsumousan:
        if (!dataManager.instance.saveObj.setCushionAfterHasChara) {
          dataManager.instance.saveObj.setCushionAfterHasChara = true;
          StartCoroutine(emptyAfterGetOsumousan());
        }
        break;
      case tutorialType.endTutorial:
        if (!dataManager.instance.saveObj.setCushionAfterHasChara){
          dataManager.instance.saveObj.setCushionAfterHasChara = true;
        }
        endTutorial();
        break;

    }
  }

  /// <summary>
  /// Checks once a second until more than one character is on the field, then ends the tutorial.
  /// </summary>
  IEnumerator emptyAfterGetOsumousan() {
    var wait = new WaitForSeconds(1f);
    while (true) {
      if (fieldSean.instance.nowCharaCount > 1) {
        endTutorial();
        yield break;
      }
      yield return wait;
    }
  }

  /// <summary>
  /// Removes every listener on gameManager's tutorialEvent, not only this one, and grants the
  /// cushion again; the delayed step starts the comment loop after 10 seconds.
  /// </summary>
  private void endTutorial() {
    gameManager.instance.tutorialEvent.RemoveAllListeners();
    dataManager.instance.saveObj.hasTutorial = false;
    dataManager.instance.addItemData(contentsType.item, cushionId);
    StartCoroutine(fieldSean.instance.delay(10f, () => {
      commentManager.instance.loopStart();
      valsara.common.Analytics.endTutorial();
      Destroy(this.gameObject);
    }));
  }
}
