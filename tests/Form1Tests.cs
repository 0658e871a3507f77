using System;
using System.Drawing;
using System.IO;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using Get2FACode;
using Xunit;

namespace Get2FACode.Tests
{
    public class Form1Tests : IDisposable
    {
        private readonly Form1 form = new Form1();
        private readonly SoundPlayer player;

        public Form1Tests()
        {
            // Application.StartupPath is the test host's folder here, so point the player at the intro.wav built beside the tests.
            player = (SoundPlayer)typeof(Form1).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            player.SoundLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "intro.wav");
            form.Show();
        }

        public void Dispose() => form.Dispose();

        private Control Find(string name) => form.Controls[name];

        private static void Raise(Control control, string on, EventArgs e) =>
            typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        [Fact]
        public void GetIsEnabledOnlyWhileTheSecretBoxHoldsText_AndClickingTheBoxSelectsAll()
        {
            var box = (TextBox)Find("txt2FA");
            Assert.False(Find("lbGet").Enabled);
            box.Text = "jbsw y3dp";
            Assert.True(Find("lbGet").Enabled);
            Raise(box, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(box.Text, box.SelectedText);
            box.Text = "";
            Assert.False(Find("lbGet").Enabled);
        }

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
