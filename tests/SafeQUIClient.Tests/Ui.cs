using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SafeQUIClient;
using SafeQUIClient.Parsers;
using Xunit;
using Message = SafeQUIClient.Parsers.Message;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SafeQUIClient.Tests
{
    /// <summary>
    /// Sends requests through MainForm's request handling, each on a thread of its own as the
    /// server thread runs it, and answers the dialogs they open.
    /// </summary>
    static class Ui
    {
        static readonly MainForm server = new MainForm();

        public class Request
        {
            readonly Thread thread;
            Message reply;

            public Request(string name, string[] parameters)
            {
                var contents = new Dictionary<string, string>();
                foreach (string parameter in parameters)
                {
                    int pos = parameter.IndexOf('=');
                    contents.Add(parameter.Substring(0, pos), parameter.Substring(pos + 1));
                }
                thread = new Thread(() => reply = server.HandleRequest(new Message(name, MessageType.Command, contents)));
                thread.IsBackground = true;
                thread.Start();
            }

            public bool Done
            {
                get { return !thread.IsAlive; }
            }

            public Message Reply(int seconds = 20)
            {
                Assert.True(thread.Join(TimeSpan.FromSeconds(seconds)), "no reply");
                return reply;
            }
        }

        public static Request Send(string name, params string[] parameters)
        {
            return new Request(name, parameters);
        }

        /// <summary>
        /// Waits for a shown form of the given type, and for its Shown handlers to have run.
        /// </summary>
        public static Form WaitFor(string typeName, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Form form = Forms().FirstOrDefault(f => f.GetType().Name == typeName && f.IsHandleCreated && f.Visible);
                if (form != null)
                {
                    Thread.Sleep(200);
                    form.Invoke(new MethodInvoker(delegate { }));
                    return form;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(typeName + " was not shown");
        }

        static List<Form> Forms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToList();
            }
            catch (InvalidOperationException)
            {
                return new List<Form>();
            }
        }

        public static T On<T>(Form form, Func<T> func)
        {
            return (T)form.Invoke(func);
        }

        public static void On(Form form, Action action)
        {
            form.Invoke(action);
        }

        public static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T grandChild in All<T>(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Clicks the first button that fits, without waiting for what the click opens.
        /// </summary>
        public static void Press(Form form, Func<Button, bool> which)
        {
            Button button = On(form, () => All<Button>(form).First(which));
            form.BeginInvoke(new MethodInvoker(button.PerformClick));
        }

        /// <summary>
        /// The folder of a file of the checkout, such as stubs/printservice.py.
        /// </summary>
        public static string Checkout(string file)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(dir, file)))
                dir = System.IO.Path.GetDirectoryName(dir.TrimEnd('/'));
            return System.IO.Path.Combine(dir, file);
        }

        /// <summary>
        /// Types keys into the form as a keyboard would deliver them to it.
        /// </summary>
        public static void Type(Form form, string chars, Keys finalKey)
        {
            MethodInfo keyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            On(form, () =>
            {
                foreach (char ch in chars)
                    keyPress.Invoke(form, new object[] { new KeyPressEventArgs(ch) });
                keyDown.Invoke(form, new object[] { new KeyEventArgs(finalKey) });
            });
        }

        /// <summary>
        /// The text of an open message box.
        /// </summary>
        public static string MessageBoxText(Form box)
        {
            PropertyInfo text = box.GetType().GetProperty("UIAMessage", BindingFlags.NonPublic | BindingFlags.Instance);
            return (string)text.GetValue(box);
        }
    }
}
