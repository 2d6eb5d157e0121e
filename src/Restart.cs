/*
 * Resets the game to a fresh start as soon as this component starts: it clears each manager's
 * data, destroys the persistent object named Global, then loads the Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using tangent.tomrun.ui.popup;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.resource;
using tangent.tomrun.ui;
using tangent.tomrun.ui.game;
using tangent.tomrun.ui.lobby;

public class Restart : MonoBehaviour {

    void Start ()
    {
        PopupManager.Instance.DataClear();
        ConfirmPopup.Instance.DataClear();

        GameDataManager.Instance.DataClear();
        UserTaskManager.Instance.DataClear();
        MyInfo.Instance.DataClear();
        AchievementManager.Instance.DataClear();
        EarnCoinManager.Instance.DataClear();
        // WeeklyEventManager is reset through a static call, unlike the others, which are reset
        // through their Instance.
        WeeklyEventManager.InstanceClear();

        GameUIManager.Instance.DataClear();
        LobbyUIManager.Instance.DataClear();
        UIManager.Instance.DataClear();
        BackButtonHandler.Instance.DataClear();

        ResourceManager.Instance.DataClear();

        Inventory.Instance.DataClear();
        CharacterInventory.Instance.DataClear();
        VehicleInventory.Instance.DataClear();

        Destroy(GameObject.Find("Global"));
        
        // LoadScene replaces the current scene, and the switch takes effect after this frame.
        SceneManager.LoadScene("Loading");
	}
}
