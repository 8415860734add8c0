using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CalbeVio.Social
{
    /// <summary>
    /// Simple implementation of the social user interface that makes this interface serializeable.
    /// </summary>
    public class SocialUser : ISocialUser
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="SocialUser"/> class.
		/// </summary>
		public SocialUser (string id = null, string userName = null, Texture image = null)
		{
			// Null id and name become empty strings, so readers can test with string.IsNullOrEmpty
			// or call members without a null check.
			this.id = id ?? string.Empty;
			this.userName = userName ?? string.Empty;
			this.image = image;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SocialUser"/> class.
		/// </summary>
		public SocialUser (IUserProfile user) : this(user.id, user.userName)
		{
			// Repeats the chained constructor's assignment; the chained call passes no image, so
			// only the try block below sets it.
			this.id = user.id ?? string.Empty;
			this.userName = user.userName ?? string.Empty;
			try
			{
				// If a custom user image is requested but not available, image of this IUserProfile throws an UnityException here
				this.image = user.image;
			}
			catch(Exception)
			{
				// Ignore the error and use the default image
			}
		}

        /// <summary>
        /// The user ID.
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// The user's username.
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// User's image texture.
        /// </summary>
        public Texture image { get; set; }

		/// <summary>
		/// Resets this instance.
		/// </summary>
        public void Clear()
        {
            // Resets to the same empty state the constructor gives to null arguments.
            id = string.Empty;
            userName = string.Empty;
            image = null;
        }
    }
}
