using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// The launcher's two scenes, as the inspector sets them up.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each widget gets its own GameObject, so hiding one does not hide the others.
    /// </summary>
    public static LauncherData AddLauncherData(SceneHost scene, string remoteUrl)
    {
        LauncherData data = scene.Add<LauncherData>();
        data.RemoteUrl = remoteUrl;
        data.AppName = "Game";
        data.LauncherName = "Launcher.sh";
        data.Dispatcher = scene.Add<Dispatcher>();
        data.ProgressBar = scene.Add<ProgressBar>();
        data.ProgressBar.Bar = scene.Add<RectTransform>();
        data.Dialog = scene.Add<Dialog>();
        data.Dialog.Title = scene.Add<TextMeshProUGUI>();
        data.Dialog.Message = scene.Add<TextMeshProUGUI>();
        // The dialog starts hidden, so its GameObject gets no Update until it is shown.
        data.Dialog.gameObject.SetActive(false);
        data.DownloadSpeed = scene.Add<TextMeshProUGUI>();
        data.ProgressPercentage = scene.Add<TextMeshProUGUI>();
        data.Logs = scene.Add<TextMeshProUGUI>();
        data.ElapsedTime = scene.Add<TextMeshProUGUI>();
        data.SizeProgress = scene.Add<TextMeshProUGUI>();
        data.SoftwareVersion = scene.Add<TextMeshProUGUI>();
        return data;
    }

    /// <summary>
    /// Scene 0: the launcher's self-update, then scene 1.
    /// </summary>
    public static LauncherData BuildStartScene(SceneHost scene, string remoteUrl)
    {
        LauncherData data = AddLauncherData(scene, remoteUrl);
        // The updater sits on the data's GameObject, so it receives the same messages as the data.
        Launcher.Launcher.Scripts.LauncherUpdater updater = data.gameObject.AddComponent<Launcher.Launcher.Scripts.LauncherUpdater>();
        updater.Data = data;
        // Index 1 is the scene that BuildMainScene builds.
        updater.SceneToLoad = 1;
        return data;
    }

    /// <summary>
    /// Scene 1: the launcher's main screen, which checks for launcher updates while idle, and its
    /// options panel.
    /// </summary>
    public static Launcher.Launcher.Scripts.BackgroundLauncherUpdater BuildMainScene(SceneHost scene, string remoteUrl)
    {
        LauncherData data = AddLauncherData(scene, remoteUrl);
        Launcher.Launcher.Scripts.BackgroundLauncherUpdater updater = data.gameObject.AddComponent<Launcher.Launcher.Scripts.BackgroundLauncherUpdater>();
        updater.Data = data;
        updater.debugModeIndicator = scene.Add<TextMeshProUGUI>().gameObject;
        // Created here because Program adds its listener to this event after the method returns.
        updater.onUpdateRestartNeeded = new UnityEngine.Events.UnityEvent();
        // The options panel starts inactive: it gets Awake, Start and OnDisable but no Update.
        scene.Add<OptionsScreen>().gameObject.SetActive(false);
        return updater;
    }
}
