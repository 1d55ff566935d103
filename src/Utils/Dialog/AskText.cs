/*
 * Asks for one line of text in a masked box; Value reads and sets the box's text and Mask sets its
 * mask.
 */
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Asks a text, optionally in a mask
    /// </summary>
    public class AskText : AskForm
    {
        private MaskedTextBox text_ = new MaskedTextBox();

        public AskText()
        {
            Text = "Text";
            text_.Width = 250;
            Build(text_);
        }

        public string Mask
        {
            get { return text_.Mask; }
            set { text_.Mask = value; }
        }

        public string Value
        {
            // With a mask, the text includes the mask's literals, the box's default format.
            get { return text_.Text; }
            set { text_.Text = value; }
        }
    }
}
