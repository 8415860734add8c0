/*
 * Adds a picture to a notification, downloaded from UrlPicture when Prepare is called. Prepare
 * runs LoadPicture as a coroutine on the caller's MonoBehaviour. On success it sets
 * TexturePicture, which makes IsReadyToBeShown true and lets SpritePicture build a sprite of the
 * full image. A failed download is only logged, so the texture stays null and the notification
 * never reports ready.
 */
using System.Collections;
using CalbeVio.Network.Notification.External;
using CalbeVio.Logging;
using UnityEngine;

namespace CalbeVio.Network.Notification.Internal
{
    public abstract class InternalNotificationWithPictureBase : InternalNotificationBase, NotificationBase, NotificationWithPicture
    {
        protected InternalNotificationWithPictureBase(NotificationTypes type , string json, string key, string urlPicture, string title = DefaultTitle, string predecessorFinishedKey = DefaultPredecessorFinishedKey, int frequencyInSeconds = DefaultFrequencyInSeconds, int totalShowsPositive = DefaultTotalShowsPositive,
            int totalShowsNegative = DefaultTotalShowsNegative, int totalShowsNeutral = DefaultTotalShowsNeutral)
            : base(json, type, key, title, predecessorFinishedKey, frequencyInSeconds, totalShowsPositive, totalShowsNegative, totalShowsNeutral)
        {
            UrlPicture = urlPicture;
        }

        public Texture2D TexturePicture { get; protected set; }

        public string UrlPicture { get; protected set; }

        /// <summary>
        /// Returns an empty Rect while no texture is loaded; otherwise the full texture size at
        /// origin 0,0.
        /// </summary>
        public Rect PictureSize
        {
            get
            {
                if (TexturePicture == null)
                {
                    return new Rect();
                }

                return new Rect(0f, 0f, TexturePicture.width, TexturePicture.height);
            }
        }

        private Sprite _SpritePicture;

        /// <summary>
        /// Built on the first read after the texture exists, then cached, so a texture set later
        /// doesn't replace an existing sprite. The pivot 0.5,0.5 centres it.
        /// </summary>
        public Sprite SpritePicture
        {
            get
            {
                if (_SpritePicture == null && TexturePicture != null && TexturePicture is Texture2D)
                {
                    _SpritePicture = Sprite.Create(TexturePicture, PictureSize, new Vector2(0.5f, 0.5f));
                }
                return _SpritePicture;
            }
        }

        public override string ToString()
        {
            return typeof(InternalNotificationWithPictureBase) + ": " + UrlPicture + "//" + base.ToString();
        }

        public override bool IsReadyToBeShown()
        {
            return TexturePicture != null;
        }

        /// <summary>
        /// Yields the WWW so the coroutine resumes after the download; the result is read in the
        /// finally block, which runs as the iterator finishes.
        /// </summary>
        private IEnumerator LoadPicture()
        {
            var www = new WWW(UrlPicture);
            try
            {
                yield return www;
            }
            finally
            {
                if (null != www)
                {
                    // A non-empty error leaves TexturePicture unchanged.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        if (Logging.Logging.IsDebugging)
                        {
                            Logging.Logging.Info(this, "LoadPicture: " + UrlPicture + ", Error" + www.error);
                        }
                    }
                    else
                    {
                        TexturePicture = www.texture;
                        if (Logging.Logging.IsDebugging)
                        {
                            Logging.Logging.Info(this, "LoadPicture: " + UrlPicture + "-->" + TexturePicture);
                        }
                    }
                }
                else
                {
                    if (Logging.Logging.IsDebugging)
                    {
                        Logging.Logging.Info(this, "LoadPicture: " + UrlPicture + ", www is null");
                    }
                }
            }
        }

        /// <summary>
        /// Each call starts a new download, running on the given MonoBehaviour.
        /// </summary>
        public override void Prepare(MonoBehaviour monoBehaviour)
        {
            monoBehaviour.StartCoroutine(LoadPicture());
        }
    }
}
