using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// The card dialog of the newer and the older commands: a CardKBDialog, which reads a reader that
    /// types like a keyboard, closed as Cancel after the timeout, or fed by a reader on a serial port
    /// that sends the card number as one line.
    /// </summary>
    public class CardDialog
        : CardKBDialog
    {
        private readonly SerialPort port;

        public CardDialog(TimeSpan timeout)
        {
            Timeout = timeout;
        }

        /// <summary>
        /// The port opens here, so a port that cannot be opened fails the command, and a card read
        /// before the dialog shows waits in the port.
        /// </summary>
        public CardDialog(string portName)
        {
            port = new SerialPort(portName);
            // Reads wake up now and then, so the reader thread sees the port closed with the
            // dialog.
            port.ReadTimeout = 200;
            port.Open();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (port != null)
            {
                Thread reader = new Thread(ReadCard);
                reader.IsBackground = true;
                reader.Start();
            }
        }

        /// <summary>
        /// The line goes through the dialog's own key handling, so the card number is kept as typed
        /// keys would be, and the closing newline ends the dialog with OK.
        /// </summary>
        private void ReadCard()
        {
            while (port.IsOpen)
            {
                try
                {
                    string line = port.ReadLine();
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        foreach (char ch in line + "\n")
                        {
                            OnKeyPress(new KeyPressEventArgs(ch));
                        }
                    }));
                    return;
                }
                catch (TimeoutException)
                {
                }
                catch (Exception)
                {
                    // The port was closed with the dialog.
                    return;
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (port != null)
            {
                port.Close();
            }

            base.OnFormClosed(e);
        }
    }
}
