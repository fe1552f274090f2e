/*
 * Shows one monkey requirement as a button image with a provided/required count. Init sets a
 * three-way status from whether the monkey order is unlocked and whether enough were provided,
 * writes the count, then picks a sprite for that status. SetCompleteImage can later switch to the
 * complete sprite directly. Only orders 1, 6, 12, 18 and 24 have sprite arrays.
 */
using InGame.Monkey;
using Misc.Singletons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUps
{
    public class LockedMonkeyBtn : MonoBehaviour
    {
        #region Fields

        public Text statusText;
        /// <summary>
        /// Stored by Init; amount and monkeyOrder are read from it.
        /// </summary>
        public Save.Monkey requiredMonkey;
        public Sprite uknowMonkeySprite;
        public Sprite[] monkey1Sprites;
        public Sprite[] monkey6Sprites;
        public Sprite[] monkey12Sprites;
        public Sprite[] monkey18Sprites;
        public Sprite[] monkey24Sprites;

        /// <summary>
        /// Set by Init and read by SetMonkeyImage, so the sprite follows the status from the latest
        /// Init.
        /// </summary>
        private Status _currentStatus;

        private enum Status
        {
            Unkown,
            InProgress,
            Complete
        }
        #endregion

        #region Methods
        /// <summary>
        /// An order not yet unlocked is Unkown whatever the amount. Otherwise fewer provided than
        /// required, such as 3 of 5, is InProgress, and equal or more is Complete.
        /// </summary>
        public void Init(Save.Monkey monkeyRequired, int monkeysProvided)
        {
            requiredMonkey = monkeyRequired;

            if (!MonkeyManager.Instance.MonkeyIsAlreadyUnlocked(requiredMonkey.monkeyOrder))
            {
                _currentStatus = Status.Unkown;
            }
            else if(monkeysProvided < monkeyRequired.amount)
            {
                _currentStatus = Status.InProgress;
            }
            else
            {
                _currentStatus = Status.Complete;
            }

            UpdateStatusText(monkeysProvided, requiredMonkey.amount);
            SetMonkeyImage(monkeyRequired.monkeyOrder);
        }

        public void UpdateStatusText(int monkeysProvided, int monkeysRequiered)
        {
            // Gives "3/5" for 3 of 5, and counts above the requirement print as they are, such as
            // 7/5.
            statusText.text = string.Format("{0}/{1}", monkeysProvided, monkeysRequiered);
        }

        /// <summary>
        /// Sets the complete sprite without changing _currentStatus or the count text.
        /// </summary>
        public void SetCompleteImage(int monkeyOrder)
        {
            Image image = this.GetComponent<Image>();
            switch (monkeyOrder)
            {
                case 1:
                    // Index 1 of each array is the complete sprite and index 0 the in-progress
                    // one, so each array needs at least two entries.
                    image.sprite = monkey1Sprites[1];
                    break;
                case 6:
                    image.sprite = monkey6Sprites[1];
                    break;
                case 12:
                    image.sprite = monkey12Sprites[1];
                    break;
                case 18:
                    image.sprite = monkey18Sprites[1];
                    break;
                case 24:
                    image.sprite = monkey24Sprites[1];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unkown shows the placeholder sprite for any order, and an order with no sprite array
        /// keeps the image's current sprite.
        /// </summary>
        private void SetMonkeyImage(int monkeyOrder)
        {
            Image image = this.GetComponent<Image>();
            switch (_currentStatus)
            {
                case Status.Unkown:
                    image.sprite = uknowMonkeySprite;
                    break;
                case Status.InProgress:
                    switch (monkeyOrder)
                    {
                        case 1:
                            image.sprite = monkey1Sprites[0];
                            break;
                        case 6:
                            image.sprite = monkey6Sprites[0];
                            break;
                        case 12:
                            image.sprite = monkey12Sprites[0];
                            break;
                        case 18:
                            image.sprite = monkey18Sprites[0];
                            break;
                        case 24:
                            image.sprite = monkey24Sprites[0];
                            break;
                        default:
                            break;
                    }
                    break;
                case Status.Complete:
                    switch (monkeyOrder)
                    {
                        case 1:
                            image.sprite = monkey1Sprites[1];
                            break;
                        case 6:
                            image.sprite = monkey6Sprites[1];
                            break;
                        case 12:
                            image.sprite = monkey12Sprites[1];
                            break;
                        case 18:
                            image.sprite = monkey18Sprites[1];
                            break;
                        case 24:
                            image.sprite = monkey24Sprites[1];
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        public void ShowOutOfStock()
        {
            // Passes this button's local position and an offset of 170 units straight up.
            OutOfStockComponent.Instance.Show(GetComponent<RectTransform>().localPosition, Vector3.up * 170);
        }
        #endregion
    }
}
