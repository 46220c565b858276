using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    /// <summary>
    /// The generic modal (view UI/Popup). Any of its buttons closes it and then runs that button's
    /// callback; the background closes it, with the close callback, only when the builder allows it.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public Text Title;
        public Text Message;
        public Text FirstText;
        public Text SecondText;
        public GameObject FirstButton;
        public GameObject SecondButton;
        public GameObject CloseButton;
        public GameObject Background;
        public GameObject AdsIcon;

        private static Popup instance;
        private PopupBuilder builder;

        void Awake()
        {
            FirstButton.GetComponent<Button>().onClick.AddListener(() => Close(builder.onFirst));
            SecondButton.GetComponent<Button>().onClick.AddListener(() => Close(builder.onSecond));
            CloseButton.GetComponent<Button>().onClick.AddListener(() => Close(builder.onClose));
            Background.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (builder.backgroundClose)
                    Close(builder.onClose);
            });
        }

        public static void Show(PopupBuilder builder)
        {
            if (instance == null)
                instance = Instantiate(Resources.Load("UI/Popup") as GameObject).GetComponent<Popup>();
            instance.builder = builder;
            instance.Title.gameObject.SetActive(builder.title != null);
            instance.Title.text = builder.title;
            instance.Message.text = builder.text;
            instance.FirstButton.SetActive(builder.firstLabel != null);
            instance.FirstText.text = builder.firstLabel;
            instance.SecondButton.SetActive(builder.secondLabel != null);
            instance.SecondText.text = builder.secondLabel;
            instance.CloseButton.SetActive(builder.closeButton);
            instance.AdsIcon.SetActive(builder.adsIcon);
            instance.gameObject.SetActive(true);
        }

        private void Close(Action callback)
        {
            gameObject.SetActive(false);
            SoundManager.Play("click", false, true);
            if (callback != null)
                callback();
        }
    }
}
