using System;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class EmailSender
    {
        /// <summary>
        /// Opens a mailto: address with the subject and body; the recipient is left to the user.
        /// </summary>
        public static void Send(string subject, string body)
        {
            Application.OpenURL(string.Format("mailto:?subject={0}&body={1}", Uri.EscapeDataString(subject), Uri.EscapeDataString(body)));
        }
    }
}
