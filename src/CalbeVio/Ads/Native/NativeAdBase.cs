/*
 * Base for a native ad's text and images, storing each image slot (icon, interstitial, banner) as
 * a texture, a sprite, or both. Each getter fills in the missing form on first read and caches it.
 * A texture getter takes the sprite's texture; a sprite getter wraps a Texture2D in a full-size
 * sprite with a centered pivot. The Size properties read only the stored fields and build nothing.
 * Subclasses supply click and impression behavior and may replace IsReady.
 */
using UnityEngine;

namespace CalbeVio.Ads.Native
{
    public abstract class NativeAdBase
    {
        /// <summary>
        /// Backing fields for the lazy getters; a null texture next to a non-null sprite means the
        /// texture has not been derived yet.
        /// </summary>
        Texture _IconTexture;
        Texture _InterstitialTexture;
        Texture _BannerTexture;

        Sprite _IconSprite;
        Sprite _InterstitialSprite;
        Sprite _BannerSprite;

        protected NativeAdBase() { }

        public string CallToActionText { get; protected set; }
        
        public string Title { get; protected set; }
        
        public string Description { get; protected set; }

        public Texture IconTexture
        {
            get
            {
                // Once cached, the texture is not refreshed if IconSprite is later replaced.
                if (this._IconTexture == null && this._IconSprite != null)
                {
                    this._IconTexture = this._IconSprite.texture;
                }
                return this._IconTexture; 
            }
            // Setting a texture does not clear a sprite that was cached from an earlier texture.
            protected set
            {
                this._IconTexture = value;
            }
        }

        public Texture InterstitialTexture
        {
            get
            {
                if (this._InterstitialTexture == null && this._InterstitialSprite != null)
                {
                    this._InterstitialTexture = this._InterstitialSprite.texture;
                }
                return this._InterstitialTexture; 
            }
            protected set
            {
                this._InterstitialTexture = value;
            }
        }
        
        public Texture BannerTexture
        {
            get
            {
                if (this._BannerTexture == null && this._BannerSprite != null)
                {
                    this._BannerTexture = this._BannerSprite.texture;
                }
                return this._BannerTexture; 
            }
            protected set
            {
                this._BannerTexture = value;
            }
        }
        
        public Sprite IconSprite
        {
            get
            {
                // Only a Texture2D can be wrapped. For example, a 128x64 Texture2D gives a sprite
                // with rect (0, 0, 128, 64) and its pivot at the center; any other Texture type
                // leaves the sprite null.
                if (this._IconSprite == null && this._IconTexture != null && this._IconTexture is Texture2D)
                {
                    this._IconSprite = Sprite.Create((Texture2D)this._IconTexture, new Rect(0, 0, this._IconTexture.width, this._IconTexture.height), new Vector2(0.5f, 0.5f));
                }
                return this._IconSprite; 
            }
            // Unlike the texture setters, this setter is public, so any caller may assign a
            // sprite.
            set
            {
                this._IconSprite = value;
            }
        }

        public Sprite InterstitialSprite
        {
            get
            {
                if (this._InterstitialSprite == null && this._InterstitialTexture != null && this._InterstitialTexture is Texture2D)
                {
                    this._InterstitialSprite = Sprite.Create((Texture2D)this._InterstitialTexture, new Rect(0, 0, this._InterstitialTexture.width, this._InterstitialTexture.height), new Vector2(0.5f, 0.5f));
                }
                return this._InterstitialSprite; 
            }
            set
            {
                this._InterstitialSprite = value;
            }
        }

        public Sprite BannerSprite
        {
            get
            {
                if (this._BannerSprite == null && this._BannerTexture != null && this._BannerTexture is Texture2D)
                {
                    this._BannerSprite = Sprite.Create((Texture2D)this._BannerTexture, new Rect(0, 0, this._BannerTexture.width, this._BannerTexture.height), new Vector2(0.5f, 0.5f));
                }
                return this._BannerSprite; 
            }
            set
            {
                this._BannerSprite = value;
            }
        }

        public Rect IconSize
        {
            get
            {
                // The sprite's rect takes precedence over the texture size. With neither stored,
                // the result is an all-zero Rect, so its width reads 0.
                if (this._IconSprite != null)
                {
                    return this._IconSprite.rect;
                }
                else if (this._IconTexture != null)
                {
                    return new Rect(0, 0, this._IconTexture.width, this._IconTexture.height);
                }
                else
                {
                    return new Rect();
                }
            }
        }

        public Rect InterstitialSize
        {
            get
            {
                // Uses the same precedence as IconSize: sprite rect, then texture size, then an
                // empty Rect.
                if (this._InterstitialSprite != null)
                {
                    return this._InterstitialSprite.rect;
                }
                else if (this._InterstitialTexture != null)
                {
                    return new Rect(0, 0, this._InterstitialTexture.width, this._InterstitialTexture.height);
                }
                else
                {
                    return new Rect();
                }
            }
        }

        public Rect BannerSize
        {
            get
            {
                if (this._BannerSprite != null)
                {
                    return this._BannerSprite.rect;
                }
                else if (this._BannerTexture != null)
                {
                    return new Rect(0, 0, this._BannerTexture.width, this._BannerTexture.height);
                }
                else
                {
                    return new Rect();
                }
            }
        }

        /// <summary>
        /// Reading the two getters may create and cache sprites from stored Texture2D values; the
        /// banner image plays no part.
        /// </summary>
        public virtual bool IsReady()
        {
            return this.IconSprite != null && this.InterstitialSprite != null;
        }

        public abstract void InvokeOnClick();

        public abstract void InvokeOnImpression();
    }
}
