/*
 * Gives outside code a narrower view of a notification's client state. The notification and its
 * type are read through that state, and the four Was methods pass the user's reaction straight on
 * to it.
 */
using UnityEngine;

namespace CalbeVio.Network.Notification.External
{
    public class ShowableNotification
    {
        public ShowableNotification(NotificationClientState clientState)
        {
            ClientState = clientState;
        }

        protected NotificationClientState ClientState { get; set; }

        public NotificationTypes NotificationType
        {
            get { return ClientState.Notification.NotificationType; }
        }
        
        public NotificationBase Notification
        {
            get { return ClientState.Notification; }
        }

        public void WasShown()
        {
            ClientState.WasShown();
        }

        public void WasHandledPositive()
        {
            ClientState.WasHandledPositive();
        }

        public void WasHandledNegative()
        {
            ClientState.WasHandledNegative();
        }

        public void WasHandledNeutral()
        {
            ClientState.WasHandledNeutral();
        }
    }
}
