/*
 * Base for popup contents: Awake wires the optional close button and closePopUpEvent to
 * popUp.hidePopUp, so closePopUp goes through that route.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class popUpContents : MonoBehaviour{
    [SerializeField] public popUp popUp;
    [SerializeField] public Button btn;
    public UnityEvent closePopUpEvent;
    protected virtual void Awake(){
        if(null != btn){
            btn.onClick.AddListener(popUp.hidePopUp);
        }
        closePopUpEvent.AddListener(popUp.hidePopUp);
    }
    protected void closePopUp(){
        closePopUpEvent.Invoke();
    }
}
