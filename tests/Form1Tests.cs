/*
 * Drives Form1's controls by name and raises their protected event handlers through reflection, so
 * no real mouse is needed. The StandIn fixture is shared by all tests in the class. It launches a
 * Python server on the port taken from the CheckIpUrl setting, waits for its first output line
 * before any test runs, and kills it at the end. Each test gets a freshly shown form whose private
 * sound player is repointed at the test output folder, and Dispose closes that form afterwards.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Get2FACode.Tests
{
    // Starts stubs/server.py, the stand-in for the two web services, where this project's App.config points them.
    public class StandIn : IDisposable
    {
        private readonly Process server = Process.Start(new ProcessStartInfo("python3",
            "server.py " + new Uri(ConfigurationManager.AppSettings["CheckIpUrl"]).Port)
        { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });

        public StandIn()
        {
            // ReadLine blocks until the server prints a line, and null means its output closed
            // before anything was written.
            if (server.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("stubs/server.py did not start");
        }

        public void Dispose() => server.Kill();
    }

    public class Form1Tests : IClassFixture<StandIn>, IDisposable
    {
        private readonly Form1 form = new Form1();
        private readonly SoundPlayer player;

        public Form1Tests()
        {
            // Application.StartupPath is the test host's folder here, so point the player at the intro.wav built beside the tests.
            player = (SoundPlayer)typeof(Form1).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            player.SoundLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "intro.wav");
            // Showing the form raises its Load event and creates its control handles before any
            // test touches them.
            form.Show();
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// Searches only the form's direct children by Name, returning null when no control
        /// matches.
        /// </summary>
        private Control Find(string name) => form.Controls[name];

        /// <summary>
        /// Calls a protected On-method such as OnClick, so the control raises its event as real
        /// input would.
        /// </summary>
        private static void Raise(Control control, string on, EventArgs e) =>
            typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        [Fact]
        public void GetIsEnabledOnlyWhileTheSecretBoxHoldsText_AndClickingTheBoxSelectsAll()
        {
            var box = (TextBox)Find("txt2FA");
            Assert.False(Find("lbGet").Enabled);
            box.Text = "jbsw y3dp";
            Assert.True(Find("lbGet").Enabled);
            // A left click anywhere in the box should select its whole text.
            Raise(box, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(box.Text, box.SelectedText);
            box.Text = "";
            Assert.False(Find("lbGet").Enabled);
        }

        [Fact]
        public void GetShowsTheCodeOfTheSecretAndCopiesIt()
        {
            Find("txt2FA").Text = "jbsw y3dp ehpk 3pxp";
            ((Button)Find("lbGet")).PerformClick();
            var code = Find("lb2FACode").Text;
            Assert.Matches("^[0-9]{6}$", code);
            Assert.Equal(code, Clipboard.GetText());
            Assert.Equal("Tool Get 2FA | Đã copy code vào clipboard", form.Text);
        }

        [Fact]
        public void ShowsTheCallersIp() => Assert.Equal("127.0.0.1", Find("lbIP").Text);

        [Fact]
        public void SpeakerStopsTheMusicAndStartsItAgain()
        {
            Raise(Find("offSpeaker"), "OnClick", EventArgs.Empty);
            Assert.False(Find("offSpeaker").Visible);
            Assert.True(Find("onSpeaker").Visible);
            Raise(Find("onSpeaker"), "OnClick", EventArgs.Empty);
            Assert.True(Find("offSpeaker").Visible);
            Assert.False(Find("onSpeaker").Visible);
            Assert.True(File.Exists(player.SoundLocation));
            // Unlike after Get, the title has no copied notice appended.
            Assert.Equal("Tool Get 2FA", form.Text);
        }

        [Fact]
        public void AuthorLinkChangesColoursUnderTheMouse()
        {
            var link = Find("label1");
            Raise(link, "OnMouseHover", EventArgs.Empty);
            Assert.Equal(Color.White, link.BackColor);
            Assert.Equal(Color.Red, link.ForeColor);
            Raise(link, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(Color.Gray, link.BackColor);
            Assert.Equal(Color.Blue, link.ForeColor);
        }
    }
}
