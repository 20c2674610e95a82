using System;
using TMPro;
using UnityEngine;

namespace Launcher.Launcher.Scripts.UI
{
    /// <summary>
    /// A modal panel with a title, a message and Close and Confirm buttons, whose OnClick call
    /// Close and Confirm.
    /// </summary>
    public sealed class Dialog : MonoBehaviour
    {
        public TextMeshProUGUI Title;

        public TextMeshProUGUI Message;

        private Action onClose;

        private Action onConfirm;

        public void ShowDialog(string title, string message, Action onClose, Action onConfirm)
        {
            Title.text = title;
            Message.text = message;
            this.onClose = onClose;
            this.onConfirm = onConfirm;
            gameObject.SetActive(true);
        }

        public void ShowCloseDialog(string title, string message, Action onClose)
        {
            ShowDialog(title, message, onClose, null);
        }

        public void CloseDialog()
        {
            gameObject.SetActive(false);
        }

        public void Close()
        {
            onClose?.Invoke();
        }

        public void Confirm()
        {
            onConfirm?.Invoke();
        }
    }
}
