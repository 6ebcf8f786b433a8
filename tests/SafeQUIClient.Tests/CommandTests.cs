/*
 * Drives the running client end to end. Each test sends one request with name=value parameters
 * through Ui.Send, waits for the command's form by its name, answers it by setting controls or
 * pressing a button, and then reads the reply. Replies are checked for their type, name and
 * parameters, above all "result", which HandleRequest adds to both RESPONSE and ERROR replies.
 * Tests whose command fails without a dialog read the reply at once.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SafeQUIClient.Parsers;
using Xunit;

namespace SafeQUIClient.Tests
{
    /// <summary>
    /// One test a job: the request as the print service sends it, the dialog answered as a user
    /// would, the reply checked.
    /// </summary>
    public class CommandTests
    {
        [Fact]
        public void ShowMessageQuestionAnsweredNo()
        {
            var request = Ui.Send("ShowMessage", "text=Print it?", "captionText=Printing", "icon=question");
            Form box = Ui.WaitFor("MessageBoxForm");
            Assert.Equal("Print it?", Ui.MessageBoxText(box));
            // Button texts may carry an ampersand mnemonic, which is removed before the
            // comparison.
            Ui.Press(box, b => b.Text.Replace("&", "") == "No");

            var reply = request.Reply();
            Assert.Equal(MessageType.Response, reply.Type);
            Assert.Equal("3", reply.MessageContents["result"]);
        }

        [Fact]
        public void ShowMessageWithoutTextIsRefused()
        {
            // With no text parameter the command is refused: the ERROR reply keeps the request's
            // name and carries the exception's message, and its result is 0.
            var reply = Ui.Send("ShowMessage", "captionText=Printing", "icon=error").Reply();
            Assert.Equal(MessageType.Error, reply.Type);
            Assert.Equal("ShowMessage", reply.Name);
            Assert.Equal("The message is invalid!", reply.MessageContents["message"]);
            Assert.Equal("0", reply.MessageContents["result"]);
        }

        [Fact]
        public void ShowPriceEstimationAnsweredWithColour()
        {
            var request = Ui.Send("ShowPriceEstimation", "JobName=report.pdf", "PriceValues=Printer A\n1.00\n2.00\n", "Color=1", "ColorPages=2", "MonoPages=3");
            Form dialog = Ui.WaitFor("PriceEstimationDialog");
            // The button whose DialogResult is Retry is the one the reply reports as result 6.
            Ui.Press(dialog, b => b.DialogResult == DialogResult.Retry);

            Assert.Equal("6", request.Reply().MessageContents["result"]);
        }

        [Fact]
        public void SelectProjectPickedAndOk()
        {
            var request = Ui.Send("SelectProject", "project1=5#Alpha#A", "project2=7#Beta#B");
            Form dialog = Ui.WaitFor("ProjectsDialog");
            // Index 2 is the entry the reply reports as project 7, and OK then gives result 1.
            Ui.On(dialog, () => Ui.All<ListBox>(dialog).Single().SelectedIndex = 2);
            Ui.Press(dialog, b => b.DialogResult == DialogResult.OK);

            var reply = request.Reply();
            Assert.Equal("7", reply.MessageContents["projectId"]);
            Assert.Equal("1", reply.MessageContents["result"]);
        }

        [Fact]
        public void SelectProjectKeepsProjectIdGivenBeforeTheProjects()
        {
            // With no selection made, OK replies with the project named by ProjectID.
            var request = Ui.Send("SelectProject", "ProjectID=5", "project1=5#Alpha#A", "project2=7#Beta#B");
            Form dialog = Ui.WaitFor("ProjectsDialog");
            Ui.Press(dialog, b => b.DialogResult == DialogResult.OK);

            Assert.Equal("5", request.Reply().MessageContents["projectId"]);
        }

        [Fact]
        public void SSLAuthenticationFaxNumberPickedAndOk()
        {
            var request = Ui.Send("SSLAuthenticationFax", "faxnumber1=+1 555 0100", "faxnumber2=+1 555 0199");
            Form dialog = Ui.WaitFor("FaxDialog");
            // Index 1 is the second number, which is returned exactly as it was sent, spaces and
            // plus sign included.
            Ui.On(dialog, () => Ui.All<ListBox>(dialog).Single().SelectedIndex = 1);
            Ui.Press(dialog, b => b.DialogResult == DialogResult.OK);

            Assert.Equal("+1 555 0199", request.Reply().MessageContents["faxnumber"]);
        }

        [Fact]
        public void AuthenticateCardTypedByTheReader()
        {
            var request = Ui.Send("AuthenticateCard");
            Form dialog = Ui.WaitFor("CardDialog");
            // The dash is not kept in the card number, and Enter ends the dialog with result 1.
            Ui.Type(dialog, "04A3-9F", Keys.Enter);

            var reply = request.Reply();
            Assert.Equal("04A39F", reply.MessageContents["cardnumber"]);
            Assert.Equal("1", reply.MessageContents["result"]);
        }

        [Fact]
        public void AuthenticateCardTimesOutAsCancel()
        {
            // The timer closes the dialog as Cancel. Because a command already existed,
            // HandleRequest's ERROR reply takes its result from command.Result, here 4.
            var reply = Ui.Send("AuthenticateCard", "timeout=1").Reply();
            Assert.Equal(MessageType.Error, reply.Type);
            Assert.Equal("4", reply.MessageContents["result"]);
        }

        /// <summary>
        /// A socat pseudo-terminal pair stands in for the reader's cable: the dialog opens one end,
        /// the reader writes the card number as a line to the other.
        /// </summary>
        [Fact]
        public void AuthCardReadFromTheSerialPort()
        {
            // port is the name handed to the dialog; the test writes to cable, the other end, as
            // the reader would.
            string port = Path.Combine(Path.GetTempPath(), "safeq-reader"), cable = port + "-cable";
            // Links left by an earlier run would be taken for socat's new ones.
            File.Delete(port);
            // File.Delete does not throw for a missing file, so the first run needs no check.
            File.Delete(cable);
            using (Process socat = Process.Start("socat", "pty,raw,echo=0,link=" + port + " pty,raw,echo=0,link=" + cable))
            {
                try
                {
                    // socat makes the links after it starts, so the dialog must not open the port
                    // before both exist.
                    while (!File.Exists(port) || !File.Exists(cable))
                        Thread.Sleep(50);
                    var request = Ui.Send("AuthCard", "portname=" + port);
                    // Once the dialog exists, its constructor has opened the port, and the reader
                    // thread starts when the dialog is shown.
                    Ui.WaitFor("CardDialog");
                    using (FileStream reader = new FileStream(cable, FileMode.Open, FileAccess.Write))
                    {
                        // Written again until read, as the port may open after the first line.
                        byte[] line = Encoding.ASCII.GetBytes("04A39F\n");
                        // At most 50 writes 300 ms apart, about 15 s, stopping as soon as the
                        // request is done.
                        for (int i = 0; i < 50 && !request.Done; i++)
                        {
                            reader.Write(line, 0, line.Length);
                            reader.Flush();
                            Thread.Sleep(300);
                        }
                    }
                    // The newline ends the port's ReadLine, and the dialog's key handling closes
                    // it with OK.
                    Assert.Equal("04A39F", request.Reply().MessageContents["cardnumber"]);
                }
                finally
                {
                    // The kill is in finally, so the pty pair goes away even when an assertion
                    // fails.
                    socat.Kill();
                }
            }
        }

        [Fact]
        public void AuthenticateUsernameStartsWithTheGivenName()
        {
            var request = Ui.Send("AuthenticateUsername", "jobname=report.pdf", "username=alice");
            Form dialog = Ui.WaitFor("UsernameDialog");
            // Focus starts in a text field, and OK without typing returns the given username as
            // code, because UsernameDialog fills Code with it.
            Assert.IsType<TextBox>(Ui.On(dialog, () => dialog.ActiveControl));
            Ui.Press(dialog, b => b.DialogResult == DialogResult.OK);

            Assert.Equal("alice", request.Reply().MessageContents["code"]);
        }

        [Fact]
        public void AuthenticateUsernamePasswordTyped()
        {
            var request = Ui.Send("AuthenticateUsernamePassword", "jobname=report.pdf");
            Form dialog = Ui.WaitFor("UsernamePasswordDialog");
            // The login field is the only text box without the system password character.
            TextBox login = Ui.On(dialog, () => Ui.All<TextBox>(dialog).Single(b => !b.UseSystemPasswordChar));
            // TabIndex 0 makes the login field the first focused control.
            Assert.Same(login, Ui.On(dialog, () => dialog.ActiveControl));
            Ui.On(dialog, () =>
            {
                login.Text = "bob";
                // Moving forward in tab order reaches the password field (TabIndex 1), which then
                // becomes ActiveControl.
                dialog.SelectNextControl(login, true, true, false, false);
                dialog.ActiveControl.Text = "s3cret";
            });
            Ui.Press(dialog, b => b.DialogResult == DialogResult.OK);

            var reply = request.Reply();
            Assert.Equal("bob", reply.MessageContents["login"]);
            Assert.Equal("s3cret", reply.MessageContents["password"]);
        }

        [Fact]
        public void ShowGenericDialogSecondButtonPressed()
        {
            var request = Ui.Send("ShowGenericDialog", "title=Job", "body=Which tray?", "button_1=Upper", "button_2=Lower", "button_3=Manual", "buttonDefault=3");
            Form dialog = Ui.WaitFor("GenericDialog");
            // buttonDefault=3 makes Manual, the third named button, both the accept button and the
            // active control.
            Assert.Equal("Manual", Ui.On(dialog, () => dialog.ActiveControl.Text));
            // Lower is button 2, which the reply reports as result 8.
            Ui.Press(dialog, b => b.Text == "Lower");

            Assert.Equal("8", request.Reply().MessageContents["result"]);
        }

        [Fact]
        public void ShowResourceMessageShowsTheStringTable()
        {
            // The caption and text are given as numbers, and the box shows the strings that the
            // assertions name for 1 and 17.
            var request = Ui.Send("ShowResourceMessage", "captionText=1", "text=17");
            Form box = Ui.WaitFor("MessageBoxForm");
            Assert.Equal("TorleTec SafeQ Client", Ui.On(box, () => box.Text));
            Assert.Equal("The time for this dialog has run out.", Ui.MessageBoxText(box));
            Ui.Press(box, b => b.Text.Replace("&", "") == "OK");

            var reply = request.Reply();
            Assert.Equal(MessageType.Response, reply.Type);
            Assert.Equal("1", reply.MessageContents["result"]);

            // Buttons 4 is a Yes/No box, and Yes is answered as Yes.
            request = Ui.Send("ShowResourceMessage", "captionText=1", "text=2", "buttons=4");
            box = Ui.WaitFor("MessageBoxForm");
            Ui.Press(box, b => b.Text.Replace("&", "") == "Yes");
            // Answering Yes is reported as result 2.
            Assert.Equal("2", request.Reply().MessageContents["result"]);
        }

        /// <summary>
        /// No browser engine runs here, so the page never loads: after OpenWeb's own 30 s the
        /// navigation error is shown, and the blocking request then replies.
        /// </summary>
        [Fact]
        public void OpenWebThatNeverLoadsShowsTheNavigationError()
        {
            // The %%%lang%%% placeholder appears as en in the error text. The timeout is far above
            // 30 s, so the error comes from OpenWeb's own limit, and blockingWindow=1 holds the
            // reply until the box is closed.
            var request = Ui.Send("OpenWeb", "link=http://localhost:9/%%%lang%%%/page", "browserPath=", "timeout=600000", "windowWidth=400", "windowHeight=300", "blockingWindow=1");
            // 60 leaves WaitFor room beyond the 30 s before the box appears.
            Form box = Ui.WaitFor("MessageBoxForm", 60);
            Assert.Equal("The page could not be opened: http://localhost:9/en/page", Ui.MessageBoxText(box));
            Ui.Press(box, b => b.Text.Replace("&", "") == "OK");

            var reply = request.Reply();
            Assert.Equal("1", reply.MessageContents["result"]);
            // No page ran to set a result, so webResponse comes back empty.
            Assert.Equal("", reply.MessageContents["webResponse"]);
        }
    }
}
