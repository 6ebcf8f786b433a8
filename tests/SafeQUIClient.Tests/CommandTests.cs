using System.Linq;
using System.Windows.Forms;
using SafeQUIClient.Parsers;
using Xunit;

namespace SafeQUIClient.Tests
{
    public class CommandTests
    {
        [Fact]
        public void ShowMessageQuestionAnsweredNo()
        {
            var request = Ui.Send("ShowMessage", "text=Print it?", "captionText=Printing", "icon=question");
            Form box = Ui.WaitFor("MessageBoxForm");
            Assert.Equal("Print it?", Ui.MessageBoxText(box));
            Ui.Press(box, b => b.Text.Replace("&", "") == "No");

            var reply = request.Reply();
            Assert.Equal(MessageType.Response, reply.Type);
            Assert.Equal("3", reply.MessageContents["result"]);
        }

        [Fact]
        public void ShowMessageWithoutTextIsRefused()
        {
            var reply = Ui.Send("ShowMessage", "captionText=Printing", "icon=error").Reply();
            Assert.Equal(MessageType.Error, reply.Type);
            Assert.Equal("ShowMessage", reply.Name);
            Assert.Equal("The message is invalid!", reply.MessageContents["message"]);
            Assert.Equal("0", reply.MessageContents["result"]);
        }
    }
}
