/*
 * Dialog that shows the school id and takes a registration code and a site address. On 确定 it
 * writes each non-blank value into the [update] section of config.ini beside the executable.
 * reg_okk and saveurl tell the opener which of the two were written.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace 学籍卡打印
{
    /// <summary>
    /// 产品设置：注册码和网址写入 config.ini 的 [update]（zcm、urlchange），注册码是否有效由 mainFrame.zc 判断
    /// </summary>
    public class reg : Form
    {
        /// <summary>
        /// 学校编号，未注册时由 mainFrame 给出，用于索取注册码
        /// </summary>
        public string xxidd;
        /// <summary>
        /// Starts false and becomes true only when a non-blank code was written; nothing resets it.
        /// </summary>
        public bool reg_okk;
        /// <summary>
        /// Starts false and becomes true only when a non-blank address was written.
        /// </summary>
        public bool saveurl;

        // 声明INI文件的写操作函数 WritePrivateProfileString() 
        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        public reg()
        {
            InitializeComponent();
        }

        private void reg_Load(object sender, EventArgs e)
        {
            // xxidd must be set before the dialog is shown, since Load copies it once into the
            // read-only box.
            T_xxid.Text = xxidd;
        }

        private void B_qd_Click(object sender, EventArgs e)
        {
            string Ininame = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
            // Blank or whitespace-only input leaves the stored key as it was rather than clearing
            // it; the value is written trimmed.
            if (T_zcm.Text.Trim() != "")
            {
                WritePrivateProfileString("update", "zcm", T_zcm.Text.Trim(), Ininame);
                reg_okk = true;
            }
            if (T_url.Text.Trim() != "")
            {
                WritePrivateProfileString("update", "urlchange", T_url.Text.Trim(), Ininame);
                saveurl = true;
            }
            // Setting DialogResult closes the modal dialog; B_qx closes it as Cancel through its
            // own DialogResult and writes nothing.
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.T_xxid = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.T_zcm = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.T_url = new System.Windows.Forms.TextBox();
            this.B_qd = new System.Windows.Forms.Button();
            this.B_qx = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "学校编号：";
            // 
            // T_xxid
            // 
            this.T_xxid.Location = new System.Drawing.Point(88, 12);
            this.T_xxid.Name = "T_xxid";
            this.T_xxid.ReadOnly = true;
            this.T_xxid.Size = new System.Drawing.Size(330, 21);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "注册码：";
            // 
            // T_zcm
            // 
            this.T_zcm.Location = new System.Drawing.Point(88, 42);
            this.T_zcm.Multiline = true;
            this.T_zcm.Name = "T_zcm";
            this.T_zcm.Size = new System.Drawing.Size(330, 60);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 115);
            this.label3.Size = new System.Drawing.Size(70, 20);
            this.label3.Text = "网址：";
            // 
            // T_url
            // 
            this.T_url.Location = new System.Drawing.Point(88, 112);
            this.T_url.Name = "T_url";
            this.T_url.Size = new System.Drawing.Size(330, 21);
            // 
            // B_qd
            // 
            this.B_qd.Location = new System.Drawing.Point(262, 145);
            this.B_qd.Name = "B_qd";
            this.B_qd.Size = new System.Drawing.Size(75, 25);
            this.B_qd.Text = "确定";
            this.B_qd.Click += new System.EventHandler(this.B_qd_Click);
            // 
            // B_qx
            // 
            this.B_qx.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.B_qx.Location = new System.Drawing.Point(343, 145);
            this.B_qx.Name = "B_qx";
            this.B_qx.Size = new System.Drawing.Size(75, 25);
            this.B_qx.Text = "取消";
            // 
            // reg
            // 
            this.AcceptButton = this.B_qd;
            this.CancelButton = this.B_qx;
            this.ClientSize = new System.Drawing.Size(430, 182);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.T_xxid);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.T_zcm);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.T_url);
            this.Controls.Add(this.B_qd);
            this.Controls.Add(this.B_qx);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "reg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "产品设置";
            this.Load += new System.EventHandler(this.reg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox T_xxid;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox T_zcm;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox T_url;
        private System.Windows.Forms.Button B_qd;
        private System.Windows.Forms.Button B_qx;
    }
}
