using System;

namespace Dordevel
{
    /// <summary>
    /// What a <see cref="Popup"/> shows: each setter returns the builder, unset parts stay hidden.
    /// </summary>
    public class PopupBuilder
    {
        public string title;
        public string text;
        public string firstLabel;
        public string secondLabel;
        public Action onFirst;
        public Action onSecond;
        public Action onClose;
        public bool closeButton;
        public bool backgroundClose;
        public bool adsIcon;

        public static PopupBuilder Create()
        {
            return new PopupBuilder();
        }

        public PopupBuilder SetTitle(string title)
        {
            this.title = title;
            return this;
        }

        public PopupBuilder SetText(string text)
        {
            this.text = text;
            return this;
        }

        public PopupBuilder SetFirstButton(string label, Action onClick)
        {
            firstLabel = label;
            onFirst = onClick;
            return this;
        }

        public PopupBuilder SetSecondButton(string label, Action onClick)
        {
            secondLabel = label;
            onSecond = onClick;
            return this;
        }

        public PopupBuilder SetCloseButton(bool show = true, Action onClose = null)
        {
            closeButton = show;
            this.onClose = onClose;
            return this;
        }

        public PopupBuilder SetCanBackgroundClose(bool canClose)
        {
            backgroundClose = canClose;
            return this;
        }

        /// <summary>
        /// Marks the first button as a rewarded-video action.
        /// </summary>
        public PopupBuilder SetAdsIcon(bool show)
        {
            adsIcon = show;
            return this;
        }
    }
}
