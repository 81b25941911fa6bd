using System.Net;

namespace Csgl.Popup
{
    /// <summary>
    /// One message of the panel.
    /// </summary>
    public class Msg
    {
        /// <summary>
        /// Timer ticks (100 ms each) that the message stays; counted down while the pointer is off
        /// the panel.
        /// </summary>
        public int livetime;
        string text;

        public Msg(string text, int livetime)
        {
            this.text = text;
            this.livetime = livetime;
        }

        /// <summary>
        /// The text, HTML-encoded, in one div.
        /// </summary>
        public string Html()
        {
            return "<div>" + WebUtility.HtmlEncode(text) + "</div>";
        }
    }
}
