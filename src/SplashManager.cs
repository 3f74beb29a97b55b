/*
 * Runs the splash screen. If a GameManager already exists, Start turns on the game manager and
 * main menu objects and removes the splash at once; otherwise GoToMainMenu turns them on and fades
 * the background out before removing it. A cloud path waits for the native cloud services,
 * registers DataCache callbacks, enables cloud sync and opens the menu once the key-value store
 * reports it is initialized. On sync changes, the key handlers write every cached key back to
 * cloud storage.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using PeldeLix.Module.Cache;
using PeldeLix.Module.Invoke;
using Easings;
using UnityEngine.UI;
using System.Collections.Generic;

public class SplashManager : MonoBehaviour
{
    public GameObject gameManager;
    public GameObject mainMenu;
    public Image bg;

	private void Start()
	{
        if (GameManager.Instance != null)
        {
            gameManager.SetActive(true);
            mainMenu.SetActive(true);
            Destroy(this.gameObject);
        }
        else
        {
            GoToMainMenu();
        }
    }

    /// <summary>
    /// This waits one second, then polls every frame until the binding and cloud services exist and
    /// report initialised.
    /// </summary>
    System.Collections.IEnumerator waitForCloudToBeInitialized()
	{
        yield return new WaitForSeconds(1);

        while (NPBinding.Instance == null || NPBinding.CloudServices == null || NPBinding.CloudServices.IsInitialised() == false)
            yield return null;

        setupDataCacheForCloud();
    }

    private void setupDataCacheForCloud()
    {
		// The menu opens 0.5 seconds after initialization whatever the success flag says.
		DataCache.setOnKeyValueInitializedAction((success) =>
		{
            Debug.Log("Cloud initialized");
            Sequence.Create()
            .AddDelay(0.5f)
            .AddMethod(GoToMainMenu)
            .Run(0f);
        });

        DataCache.setOnKeyValueSynchronizedAction((success) =>
        {
        });

        // Only initial sync, an account change and a server change are routed to handlers; any
        // other reason is ignored.
        DataCache.setOnKeyValueChangedAction((reason, keys) =>
        {
            string joinedKeys = string.Empty;

            foreach (string key in keys)
            {
                joinedKeys += key + ",";
            }
            joinedKeys += ",";

            if (reason == eCloudDataStoreValueChangeReason.INITIAL_SYNC)
            {
                HandleNotPulledKey(keys);
            }
            else if (reason == eCloudDataStoreValueChangeReason.STORE_ACCOUNT_CHANGED)
            {
                HandleNewAccount(keys);
            }
            else if (reason == eCloudDataStoreValueChangeReason.SERVER)
            {
                HandleConflicts(keys);
            }
        });

        // The callbacks are registered before cloud use is switched on and Synchronize is called,
        // so they are in place for its reports.
        DataCache.useCloudServices = true;
        DataCache.Synchronize();
    }

    void GoToMainMenu()
    {
        gameManager.SetActive(true);
        mainMenu.SetActive(true);

        var c = Color.white;
        // The background alpha goes linearly from 1 to 0 over 1 second, and the splash object is
        // destroyed when the fade completes.
        Extensions.CountTo(1f, 0f, 1, val =>
        {
            c.a = val;
            bg.color = c;
        },
        () => {
            Destroy(this.gameObject);
        }, Easings.EasingFunctions.Linear);
    }

    /// <summary>
    /// This ignores its keys argument and re-saves every DataCache key with the string currently
    /// read from cloud services; the other two handlers do the same.
    /// </summary>
    void HandleNotPulledKey(string[] keys)
	{
        var allKeys = DataCache.getAllKeys();

        foreach (var key in allKeys)
		{
            var value = NPBinding.CloudServices.GetString(key);
            NPBinding.CloudServices.SetString(key, value);
        }
    }

    void HandleNewAccount(string[] keys)
    {
        var allKeys = DataCache.getAllKeys();

        foreach (var key in allKeys)
        {
            var value = NPBinding.CloudServices.GetString(key);
            NPBinding.CloudServices.SetString(key, value);
        }
    }

    void HandleConflicts(string[] keys)
    {
        var allKeys = DataCache.getAllKeys();

        foreach (var key in allKeys)
        {
            var value = NPBinding.CloudServices.GetString(key);
            NPBinding.CloudServices.SetString(key, value);
        }
    }
}
