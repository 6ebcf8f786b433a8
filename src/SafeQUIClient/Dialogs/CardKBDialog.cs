/*
 * Collects a card code typed on the keyboard. Each hex-digit key press is buffered, Enter closes
 * the dialog with OK and the Cancel button closes it with Cancel. CardCode reads the buffer as it
 * stands, so its value is complete only once the dialog has returned. When first shown, the dialog
 * loads localized texts, focuses the label and brings itself to the foreground.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    public partial class CardKBDialog : ImageDialogBase
    {
        private StringBuilder cardCodeBuffer = new StringBuilder();
        public string CardCode { get { return cardCodeBuffer.ToString(); } }
        public CardKBDialog()
        {
            InitializeComponent();
        }

        private void CardKBDialog_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lowercasing only affects the test below; the original character is what gets
            // appended, so "A" is stored as "A".
            char ch = char.ToLower(e.KeyChar);
            if (ch == '\n')
            {
                ExitOK();
            }

            //allow only hex numbers
            if (char.IsDigit(ch) || ('a' <= ch && 'f' >= ch))
            {
                cardCodeBuffer.Append(e.KeyChar);
            }
            // Every key press is marked handled, so no character, hex or not, reaches the focused
            // control.
            e.Handled = true;

        }

        private void ExitOK()
        {
            Console.Beep();
            DialogResult = DialogResult.OK;
        }

        private void CardKBDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is handled here, and SuppressKeyPress stops the matching KeyPress event, so
            // this path calls ExitOK once per Enter.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                ExitOK();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void CardKBDialog_Shown(object sender, EventArgs e)
        {
            // The UI culture is set from CurrentCulture before the Resource strings are read, so
            // they load in that culture's language.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
            Text = Resource.SafeClientString;
            label1.Text = Resource.PlaceCard;
            cancelButton.Text = Resource.Cancel;
            label1.Focus();
            Program.MySetForegroundWindow(Handle);
            TopMost = true;
        }
    }
}
