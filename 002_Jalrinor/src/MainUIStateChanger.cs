/*
 * On scene start, enters the UI state named in the ShooterMain scene parameters, passing their
 * messages, and enables back navigation only after a 1f delay run through Handler.
 */
using Jalrinor.Cs;
using UnityEngine;

public class MainUIStateChanger : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        MainSceneParam sceneParam = ShooterSceneParam.GetSceneParam<MainSceneParam>("ShooterMain");
        SingletonScript<ShooterUIManager>.Instance.Next(sceneParam.uiStateName, sceneParam.messages);

        SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message message)
        {
            SingletonScript<ShooterUIManager>.Instance.canBack = true;
        }, 1f);
    }
}
