/*
 * Shows or hides the GameObject this component is attached to, and writes one fixed line to the
 * Unity console on each call. Every public method does the same two steps in the same order: it
 * calls SetActive with true or false, then calls Debug.Log with its own constant text. The class
 * keeps no fields, so the only shared state is the object's active flag. The methods can be called
 * in any order and any number of times, and a repeated call with the same flag still logs.
 */
using UnityEngine;

namespace Launcher.Launcher.Scripts.UI
{
    /// <summary>
    /// It derives from MonoBehaviour, so it must sit on a GameObject, and gameObject in each method
    /// refers to that host.
    /// </summary>
    public sealed class OptionsScreen : MonoBehaviour
    {
        public void HideWithUpdatingMessage() {
            // Deactivating the host also deactivates its whole child hierarchy, so nothing under
            // this screen updates until something sets it active again.
            this.gameObject.SetActive(false);
            // The log runs after the hide, so the line appears whether or not the object was
            // already inactive.
            UnityEngine.Debug.Log((object)"Launcher updating");
        }
        public void HideWithRemoteUrlMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"\nRemote URL => ");
        }
        public void ShowWithMarkerMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"===> [");
        }
        public void HideWithChmodMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"chmod");
        }
        public void ShowWithRemoteUrlMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"\nRemote URL => ");
        }
        public void HideWithArgsMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"' -n --args ");
        }
        public void HideWithVersionMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"SoftwareVersion => ");
        }
        /// <summary>
        /// Close pairs with Open, and their "Closed" and "Opened" lines bracket the time the screen
        /// was visible.
        /// </summary>
        public void Close() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"Closed");
        }
        public void HideWithRepairerPathMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"/Users/devuser/Projects/SampleProduct/SampleProduct2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs");
        }
        public void HideWithSeparatorMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"/");
        }
        public void DisplayWithRemoteUrlMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"\nRemote URL => ");
        }
        public void ShowWithNewLineMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"\n");
        }
        public void HideWithDeletingMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"Deleting old file: ");
        }
        public void ShowWithInvalidResourceMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)") is an invalid HTTP resource.");
        }
        /// <summary>
        /// Open and Show do the same thing and log identical text, so the console cannot tell which
        /// one ran.
        /// </summary>
        public void Open() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"Opened");
        }
        public void HideWithShellMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"/bin/bash");
        }
        public void Show() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"Opened");
        }
        public void HideWithToMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"To");
        }
        public void ShowWithDashMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"-");
        }
        public void ShowWithProductNameMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"SampleProduct");
        }
        public void HideWithWorkingDirectoryMessage() {
            this.gameObject.SetActive(false);
            UnityEngine.Debug.Log((object)"WorkingDirectory=");
        }
        /// <summary>
        /// Like every Show variant, this activates the host before logging, so the screen is
        /// visible when the line is written.
        /// </summary>
        public void ShowWithStartErrorMessage() {
            this.gameObject.SetActive(true);
            UnityEngine.Debug.Log((object)"Unable to start the Launcher at ");
        }
    }
}
