/*
 * Notification that carries its picture as both a Texture2D and a Sprite.
 */
using UnityEngine;

namespace CalbeVio.Network.Notification.External
{
	public interface NotificationWithPicture : NotificationBase
	{
		Texture2D TexturePicture { get; }
		Sprite SpritePicture{ get; }
	}
}
