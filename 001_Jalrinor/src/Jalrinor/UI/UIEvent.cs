/*
 * Forwards its configured action and value, plus itself, to UIActionHandler when DoAction is
 * called.
 */
using UnityEngine;

namespace Jalrinor.UI
{
    public class UIEvent : MonoBehaviour
    {
        public UIAction uiAction;
        public string actionValue;

        public void DoAction()
        {
            UIActionHandler.Instance.HandleAction(this.uiAction, this.actionValue, this);
        }
    }
}
