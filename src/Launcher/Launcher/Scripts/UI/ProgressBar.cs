#region

using UnityEngine;

#endregion

namespace Launcher.Launcher.Scripts.UI
{
    /// <summary>
    /// Progres bar for download amount
    /// </summary>
    public sealed class ProgressBar : MonoBehaviour
    {
        /// <summary>
        /// The bar
        /// </summary>
        public RectTransform Bar;

        /// <summary>
        /// Amount from 0-1
        /// </summary>
        [Range(0f, 1f)]
        public float Amount;

        /// <summary>
        /// The amount under the name callers use
        /// </summary>
        public float Progress
        {
            get { return Amount; }
            set { Amount = value; }
        }

        /// <summary>
        /// Stretches the bar to the current amount
        /// </summary>
        private void Update()
        {
            // Only the right anchor moves, so the bar's width is Amount times its parent's width;
            // at 0.25 it fills a quarter, with the height left unchanged.
            Bar.anchorMax = new Vector2(Amount,
                Bar.anchorMax.y);
        }
    }
}
