/*
 * Fetches a two-factor code by sending the typed secret, appended to the configured TokenUrl, and
 * pulling the token value out of the reply with a regex. It shows the code and copies it to the
 * clipboard. On load the form reads the public IP from CheckIpUrl and starts a looping sound that
 * two overlapping speaker icons stop and restart. Both web calls block the UI thread, and the
 * title bar serves as the status line.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using RestSharp;
using System.Text.RegularExpressions;
using System.Threading;

namespace Get2FACode
{
    public class Form1 : Form
    {
        private TextBox txt2FA;
        private Label lb2FA;
        private Label label2;
        private Label lb2FACode;
        private Button lbGet;
        private Label label1;
        private PictureBox onSpeaker;
        private PictureBox offSpeaker;
        private Label lbYourIP;
        private Label lbIP;
        /// <summary>
        /// Built with the form and shared by the load handler and both speaker handlers.
        /// </summary>
        System.Media.SoundPlayer player = new System.Media.SoundPlayer(Application.StartupPath + @"\intro.wav");
        private IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }

        private void lbGet_Click(object sender, EventArgs e)
        {
            try
            {
                Text = "Tool Get 2FA | Đang get...";
                // All whitespace is stripped first, so "ABCD EFGH" is sent as "ABCDEFGH", directly
                // after the TokenUrl text.
                var client = new RestClient(ConfigurationManager.AppSettings["TokenUrl"] + Regex.Replace(txt2FA.Text, @"\s+", ""));
                var request = new RestRequest();
                var response = client.Get(request);
                // The greedy group runs from the first "token":" to the last "}, so
                // {"token":"123456"} yields 123456. With no match the code is empty, and
                // Clipboard.SetText rejects an empty string, which lands in the catch below.
                string code = Regex.Match(response.Content.ToString(), "{\"token\":\"(.*)\"}").Groups[1].ToString();
                lb2FACode.Text = code;
                Clipboard.SetText(code);
                Text = "Tool Get 2FA | Đã copy code vào clipboard";
            }
            catch (Exception)
            {
                Text = "Tool Get 2FA | Đã xảy ra lỗi";
                MessageBox.Show("Đã xảy ra lỗi, hãy kiểm tra lại internet và thử lại sau", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txt2FA_TextChanged(object sender, EventArgs e)
        {
            // Only an empty box disables the button, so a whitespace-only secret still enables it.
            if (string.IsNullOrEmpty(txt2FA.Text))
                lbGet.Enabled = false;
            else
                lbGet.Enabled = true;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // This runs before the form is shown and has no catch, so a failed lookup surfaces as
            // an exception from Load.
            checkIP();
            // The Task runs PlayLooping on a thread-pool thread rather than in the Load handler
            // itself.
            System.Threading.Tasks.Task thread = new System.Threading.Tasks.Task(() =>
            {
                player.PlayLooping();
            });
            thread.Start();
        }

        private void label1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.facebook.com/sample.profile/");
        }

        private void label1_MouseHover(object sender, EventArgs e)
        {
            label1.BackColor = System.Drawing.Color.White;
            label1.ForeColor = System.Drawing.Color.Red;
        }

        private void label1_MouseLeave(object sender, EventArgs e)
        {
            label1.BackColor = System.Drawing.Color.Gray;
            label1.ForeColor = System.Drawing.Color.Blue;
        }

        private void txt2FA_MouseClick(object sender, MouseEventArgs e)
        {
            txt2FA.SelectAll();
        }

        private void offSpeaker_Click(object sender, EventArgs e)
        {
            player.Stop();
            // Both icons share one position, and keeping exactly one visible makes them act as a
            // single toggle.
            offSpeaker.Visible = false;
            onSpeaker.Visible = true;
            Text = "Tool Get 2FA | Tắt nhạc";
            Thread.Sleep(100);
            Text = "Tool Get 2FA";
        }

        private void onSpeaker_Click(object sender, EventArgs e)
        {
            player.PlayLooping();
            onSpeaker.Visible = false;
            offSpeaker.Visible = true;
            Text = "Tool Get 2FA | Bật nhạc";
            Thread.Sleep(100);
            Text = "Tool Get 2FA";
        }
        private void checkIP()
        {
            var client = new RestClient(ConfigurationManager.AppSettings["CheckIpUrl"]);
            var request = new RestRequest();
            var response = client.Get(request);
            // Captures the text between "ip":" and ","accuracyRadius", and an unmatched reply
            // leaves the label empty.
            string ip = Regex.Match(response.Content.ToString(), "\"ip\":\"(.*)\",\"accuracyRadius\"").Groups[1].ToString();
            lbIP.Text = ip;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Form1));
            txt2FA = new TextBox();
            lb2FA = new Label();
            label2 = new Label();
            lb2FACode = new Label();
            lbGet = new Button();
            label1 = new Label();
            onSpeaker = new PictureBox();
            offSpeaker = new PictureBox();
            lbYourIP = new Label();
            lbIP = new Label();
            ((ISupportInitialize)onSpeaker).BeginInit();
            ((ISupportInitialize)offSpeaker).BeginInit();
            SuspendLayout();

            var boldFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);

            // txt2FA
            txt2FA.BackColor = Color.Silver;
            txt2FA.ForeColor = Color.Blue;
            txt2FA.Location = new Point(84, 31);
            txt2FA.Name = "txt2FA";
            txt2FA.Size = new Size(216, 20);
            txt2FA.TabIndex = 0;
            txt2FA.MouseClick += txt2FA_MouseClick;
            txt2FA.TextChanged += txt2FA_TextChanged;

            // lb2FA
            lb2FA.AutoSize = true;
            lb2FA.Font = boldFont;
            lb2FA.Location = new Point(12, 34);
            lb2FA.Name = "lb2FA";
            lb2FA.Size = new Size(66, 13);
            lb2FA.TabIndex = 1;
            lb2FA.Text = "2FA Code:";

            // label2
            label2.AutoSize = true;
            label2.Font = boldFont;
            label2.Location = new Point(12, 65);
            label2.Name = "label2";
            label2.Size = new Size(40, 13);
            label2.TabIndex = 2;
            label2.Text = "Code:";

            // lb2FACode
            lb2FACode.AutoSize = true;
            lb2FACode.BackColor = Color.White;
            lb2FACode.Font = boldFont;
            lb2FACode.ForeColor = Color.Red;
            lb2FACode.Location = new Point(84, 65);
            lb2FACode.Name = "lb2FACode";
            lb2FACode.Size = new Size(55, 13);
            lb2FACode.TabIndex = 3;
            lb2FACode.Text = "XXXXXX";

            // lbGet
            lbGet.BackColor = Color.Yellow;
            lbGet.Enabled = false;
            lbGet.Font = boldFont;
            lbGet.ForeColor = Color.Red;
            lbGet.Location = new Point(199, 77);
            lbGet.Name = "lbGet";
            lbGet.Size = new Size(101, 46);
            lbGet.TabIndex = 4;
            lbGet.Tag = "";
            lbGet.Text = "GET";
            lbGet.UseVisualStyleBackColor = false;
            lbGet.Click += lbGet_Click;

            // label1
            label1.AutoSize = true;
            label1.Font = boldFont;
            label1.ForeColor = Color.Blue;
            label1.Location = new Point(119, 9);
            label1.Name = "label1";
            label1.Size = new Size(84, 13);
            label1.TabIndex = 5;
            label1.Text = "FB: Sample Author";
            label1.Click += label1_Click;
            label1.MouseLeave += label1_MouseLeave;
            label1.MouseHover += label1_MouseHover;

            // onSpeaker
            onSpeaker.BackColor = Color.Silver;
            onSpeaker.BorderStyle = BorderStyle.FixedSingle;
            onSpeaker.Cursor = Cursors.Default;
            onSpeaker.Image = (Image)resources.GetObject("onSpeaker.Image");
            onSpeaker.Location = new Point(12, 99);
            onSpeaker.Name = "onSpeaker";
            onSpeaker.Size = new Size(23, 24);
            onSpeaker.SizeMode = PictureBoxSizeMode.StretchImage;
            onSpeaker.TabIndex = 6;
            onSpeaker.TabStop = false;
            onSpeaker.Visible = false;
            onSpeaker.Click += onSpeaker_Click;

            // offSpeaker
            offSpeaker.BackColor = Color.Silver;
            offSpeaker.BorderStyle = BorderStyle.FixedSingle;
            offSpeaker.Image = (Image)resources.GetObject("offSpeaker.Image");
            offSpeaker.Location = new Point(12, 99);
            offSpeaker.Name = "offSpeaker";
            offSpeaker.Size = new Size(23, 24);
            offSpeaker.SizeMode = PictureBoxSizeMode.StretchImage;
            offSpeaker.TabIndex = 7;
            offSpeaker.TabStop = false;
            offSpeaker.Click += offSpeaker_Click;

            // lbYourIP
            lbYourIP.AutoSize = true;
            lbYourIP.BackColor = Color.White;
            lbYourIP.Font = boldFont;
            lbYourIP.ForeColor = Color.Lime;
            lbYourIP.Location = new Point(12, 132);
            lbYourIP.Name = "lbYourIP";
            lbYourIP.Size = new Size(53, 13);
            lbYourIP.TabIndex = 8;
            lbYourIP.Text = "Your IP:";

            // lbIP
            lbIP.AutoSize = true;
            lbIP.BackColor = Color.White;
            lbIP.Font = boldFont;
            lbIP.ForeColor = Color.Lime;
            lbIP.Location = new Point(69, 132);
            lbIP.Name = "lbIP";
            lbIP.Size = new Size(91, 13);
            lbIP.TabIndex = 9;
            lbIP.Text = "xxx.xxx.xxx.xxx";

            // Form1
            AcceptButton = lbGet;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Gray;
            ClientSize = new Size(314, 154);
            Controls.Add(lbIP);
            Controls.Add(lbYourIP);
            Controls.Add(offSpeaker);
            Controls.Add(onSpeaker);
            Controls.Add(label1);
            Controls.Add(lbGet);
            Controls.Add(lb2FACode);
            Controls.Add(label2);
            Controls.Add(lb2FA);
            Controls.Add(txt2FA);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Tool Get 2FA";
            Load += Form1_Load;
            ((ISupportInitialize)onSpeaker).EndInit();
            ((ISupportInitialize)offSpeaker).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
