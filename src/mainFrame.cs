/*
 * Drives a web-based student-records system from two embedded browser tabs and batch-writes rows
 * from an Excel sheet into it. On load it reads the base URL and registration key from config.ini
 * and gives each tab a browser whose ObjectForScripting is this form, so page scripts can call
 * OnOpenWindow and RefreshJsWebBrowser. DocumentCompleted reacts to specific page URLs: it injects
 * a save helper, reads the school identity and opens the card page in tab 2. After an Excel upload
 * fills the grid, timer1 saves each row and records the id the page reports, qczx drops failed
 * rows, and timer2 visits each remaining row's card page and fills it by script. Both timers share
 * jls as the current row index, and zcc limits how many rows an unregistered run processes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using mshtml;
using SHDocVw;
using System.Threading;

namespace 学籍卡打印
{
    [ComVisible(true), PermissionSet(SecurityAction.Demand,
    Name = "FullTrust")]
    public partial class mainFrame : Form
    {
        /// <summary>
        /// Index of the grid row being processed. timer1_Tick and timer2_Tick both read and advance
        /// it, and it is reset to 0 at the start of each phase, so rows must not be reordered while
        /// a phase runs.
        /// </summary>
        public int jls;
        /// <summary>
        /// Tick counter for timer2. It is reset to 0 whenever a row's card page is requested. While
        /// the batch page stays Interactive, the 11th tick (about 2.2 s at the 200 ms interval)
        /// requests the same row again.
        /// </summary>
        public int ddsj;
        public int n;
        /// <summary>
        /// When this holds "A", DocumentCompleted shows the normal print instruction on the card
        /// page; any other value shows the pop-up instruction. The Excel upload sets it to empty.
        /// </summary>
        public string xz;
        /// <summary>
        /// Registration flag from zc, also forced true when xqdm is "1133". When it is false, a
        /// warning is shown before a batch and timer2 stops once jls passes 4, so only rows 0 to 4
        /// are written.
        /// </summary>
        public bool zcc;
        public int k;
        public string wz;
        /// <summary>
        /// Path of the last Excel file chosen in the open dialog; it is used only to build the OLE
        /// DB connection string.
        /// </summary>
        public string filepath;
        /// <summary>
        /// Names of rows whose result was "NBNB", each followed by "，". qczx builds it and the
        /// batch start clears it.
        /// </summary>
        public string cwzr;
        /// <summary>
        /// Names of rows whose result was replaced by "批内学号格式不对", each followed by "，", built by
        /// qczx.
        /// </summary>
        public string zjsfzr;
        /// <summary>
        /// Fourth comma-separated field of the page's xxsrk value.
        /// </summary>
        public string xqdm;

        /// <summary>
        /// First field of xxsrk. It must be 32 characters once double quotes are removed, or the
        /// program exits. It is sent as the xh query parameter and, with "_xjk_txt" appended, is
        /// the text that zc checks against the registration key.
        /// </summary>
        public string xxid;
        /// <summary>
        /// Second field of xxsrk, shown in the window title by printXjk.
        /// </summary>
        public string xxmc;
        /// <summary>
        /// INI keys under [update] that zc tries in turn. Load sets it to the single key "zcm".
        /// </summary>
        public string[] keyss;
        public string host_url;
        // 声明INI文件的写操作函数 WritePrivateProfileString() 
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);
        // 声明INI文件的读操作函数 GetPrivateProfileString() 
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, Byte[] retVal, int size, string filePath);

        /// <summary>
        /// Full path of config.ini in the program directory, set in mainFrame_Load. ReadIni and
        /// WriteIni depend on it, so they must not run before Load.
        /// </summary>
        public string Ininame;

        /// <summary> 
        /// 写INI文件 
        /// </summary> 
        /// <param name="Section">项目名称(如 [TypeName] )</param> 
        /// <param name="Ident">键</param> 
        /// <param name="Value">键值 </param> 

        public void WriteIni(string Section, string Ident, string Value)
        {
            // WritePrivateProfileString returns false on failure. Turning that into an exception
            // means a failed write cannot go unnoticed by the caller.
            if (!WritePrivateProfileString(Section, Ident, Value, Ininame))
            {
                throw (new ApplicationException("写Ini文件出错"));
            }
        }

        // <summary> 
        /// 读INI文件 
        /// </summary> 
        /// <param name="Section">项目名称(如 [TypeName] )</param> 
        /// <param name="Ident">键</param> 
        /// <param name="Default">无键或者值时返回的默认值</param> 
        /// <returns>String 型键值</returns> 
        public string ReadIni(string Section, string Ident, string Default)
        {
            // 64 KB buffer. Only GetUpperBound(0), 65534, is passed as the size, which leaves the
            // last byte spare. Longer values are cut off by the API.
            Byte[] Buffer = new Byte[65535];
            // The return value is the count of characters copied, not counting the terminator.
            // When the key is missing, Default is copied instead.
            int bufLen = GetPrivateProfileString(Section, Ident, Default, Buffer, Buffer.GetUpperBound(0), Ininame);
            //  必须设定0(系统默认的代码页)的编码方式，否则无法支持中文 string 
            string s = Encoding.GetEncoding(0).GetString(Buffer);
            // The whole buffer was decoded, so the tail holds NUL characters. Keeping only the
            // first bufLen characters drops them.
            s = s.Substring(0, bufLen);
            return s.Trim();
        }


        private void toolStripAddress_KeyDown(object sender, KeyEventArgs e)
        {

        }


        /// <summary>
        /// Cancels every attempt by a page to open a new window and tells the user, so all
        /// navigation stays inside the two tabs.
        /// </summary>
        void myWebBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            MessageBox.Show("禁止弹出新窗口！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            e.Cancel = true;
        }
        void myWebBrowser_Navigating(object sender,
                             WebBrowserNavigatingEventArgs e)
        {

        }
        void WebBrowser_BeforeNavigate2(
                                 Object pDisp, ref Object URL,
                                 ref Object Flags, ref Object TargetFrameName,
                                 ref Object PostData, ref Object Headers,
                                 ref Boolean Cancel)
        {

        }

        #region 绑定脚本执行事件
        /// <summary>
        /// Runs for both tab browsers and dispatches on the URL of the loaded page. Each page name
        /// it recognises starts one step of the workflow.
        /// </summary>
        private void myWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

            // Works on the browser of the selected tab, not on sender. A completion in the other
            // tab is compared against the selected browser's Url and so is normally ignored by the
            // next check.
            TabPage tp = tabControlMyTab.SelectedTab;
            EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
            // Frames raise their own DocumentCompleted with their own URL. This check keeps only
            // the top-level page's event.
            if (e.Url.ToString() != myWebBrowser.Url.ToString()) return;
            // Leaves early until the page is fully loaded, because the scripts below need the
            // complete DOM.
            if (myWebBrowser.ReadyState != WebBrowserReadyState.Complete) return;
            // 页面脚本中的 JsAndCSharpInteraction 即 window.external（ObjectForScripting，本窗体）
            ((IHTMLWindow2)myWebBrowser.Document.Window.DomWindow).execScript("var JsAndCSharpInteraction=window.external;", "javascript");

            // School-info page: inject the save helper, read the school identity, check it, then
            // open the card page in tab 2.
            if (myWebBrowser.Url.ToString().IndexOf("z_stdzzlrkxk_stdzzlrkxx_xxsrk.do") != -1)
            {
                HtmlDocument doc = myWebBrowser.Document;
                IHTMLWindow2 htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
                // The injected function joins objkey, attr2, attr3, attr5, attr7 and attr8, plus
                // "1" or "0" from the IsCurrent field, with commas. It wraps the result as
                // {xsxx:...} JSON behind the prefix "xsxxSave:" and passes it to OnOpenWindow
                // through window.external.
                string script = "function SaveStudentBaseInfoFrame(){var url='xsd_glgl_renkouxkgb_add.jsp?';document.height='10px';var type='';var isCurrentSend='';var isCurrent=document.getElementById('IsCurrent').value;if('true'==isCurrent){isCurrentSend='1';}else{isCurrentSend='0';}if(document.getElementsByName('newXs'+'Btn')[0].style.display=='none'){type='update_fromXsgl';}else{type='save_fromXsgl';}var url_data={xsxx:document.getElementById('objkey').value+','+document.getElementById('attr2').value+','+document.getElementById('attr3').value+','+document.getElementById('attr5').value+','+document.getElementById('attr7').value+','+document.getElementById('attr8').value+','+isCurrentSend};var parmValue='xsxxSave:'+JSON.stringify(url_data);JsAndCSharpInteraction.OnOpenWindow(parmValue);}";
                // The function must exist in this page before timer1_Tick calls it by name through
                // InvokeScript.
                htmlWindow.execScript(script, "javascript");
                //用IHTMLWindow2对象 
                Type t = htmlWindow.GetType();
                //用IHTMLWindow2对象  
                Object o = t.InvokeMember("xxsrk", System.Reflection.BindingFlags.GetProperty, null, htmlWindow, new Object[] { });
                // xxsrk is comma-separated and fields 0, 1 and 3 are used. For example, "a,b,c,d"
                // gives xxid "a", xxmc "b" and xqdm "d". Fewer than four fields throws
                // IndexOutOfRangeException.
                xxid = o.ToString().Split(',')[0];
                xxmc = o.ToString().Split(',')[1];
                xqdm = o.ToString().Split(',')[3];

                tp.Text = "成功";
                // Double quotes are stripped only for this length check; xxid itself keeps them.
                if (xxid.Replace("\"", "").Length != 32)
                {
                    MessageBox.Show("学校编号不正确，请向技术人员索取！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The form is closed and the application exits, so nothing after this runs
                    // without a valid school id.
                    this.Close();
                    Application.Exit();
                    return;
                }
                // Sets the registration flag before the card page opens, because the batch limit
                // and the settings dialog both depend on it.
                zcc = zc(xxid + "_xjk_txt");
                if (xqdm == "1133")
                {
                    zcc = true;
                }

                // The zcc argument is passed but printXjk only uses the URL and the school fields.
                printXjk(zcc, host_url, xxid, xxmc);


            }
            // Card page: stop further loading, add a print page style, replace the body with an
            // instruction, and enable the upload button.
            if (myWebBrowser.Url.ToString().IndexOf("stdzz_xjkxx_txt_ay.jsp") != -1)
            {
                // Stops any loads still pending so the body text set below is not replaced.
                myWebBrowser.Stop();
                HtmlDocument doc = myWebBrowser.Document;

                IHTMLWindow2 htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
                // Adds a @page rule that applies only to print media: automatic paper size and 8
                // mm margins on every side.
                string script = "var style=document.createElement('style');style.setAttribute('media','print');style.innerHTML='@page{size:auto;margin-left:8mm;margin-right:8mm;margin-top:8mm;margin-bottom:8mm;}';document.getElementsByTagName('head')[0].appendChild(style);";
                htmlWindow.execScript(script, "javascript");
                if (xz == "A")
                {
                    doc.Body.InnerText = "学籍卡打印正常，请按Ctrl+P进行打印！";
                }

                else
                {

                    doc.Body.InnerText = "请在弹出的页面中，按Ctrl+P进行打印！";
                }

                // The upload step becomes available only after a school has been identified and
                // its card page has loaded.
                print.Enabled = true;

            }

            // Every page other than the two card pages is scrolled 175 pixels to the right.
            if (myWebBrowser.Url.ToString().IndexOf("stdzz_xjkxx_txt_ay.jsp") == -1 && myWebBrowser.Url.ToString().IndexOf("stdzz_xjkxx_txt_bllb_ay.jsp") == -1)
            {
                HTMLDocument hDoc = myWebBrowser.Document.DomDocument as HTMLDocument;

                hDoc.parentWindow.scrollTo(175, 0);
            }

            // Batch card page: sets the heights of rows 0 and 8 of the second table, and adds a
            // print style with a 260 × 350 mm page, 8 mm margins and #nodiv hidden.
            if (myWebBrowser.Url.ToString().IndexOf("stdzz_xjkxx_txt_bllb_ay.jsp") != -1)
            {
                HtmlDocument doc = myWebBrowser.Document;
                IHTMLWindow2 htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
                htmlWindow.execScript("document.body.parentNode.getElementsByTagName('table')[1].rows[0].height=28;document.body.parentNode.getElementsByTagName('table')[1].rows[8].height=48;var style=document.createElement('style');style.setAttribute('media','print');style.innerHTML='@page{size:260mm 350mm;margin-left:8mm;margin-right:8mm;margin-top:8mm;margin-bottom:8mm;}#nodiv{display:none;}';document.getElementsByTagName('head')[0].appendChild(style);", "javascript");
            }
        }

        /// <summary>
        /// Returns the code string for an exact label match, and "" for any other input, including
        /// an empty string. For example, "摄影" gives "130212". timer2_Tick passes several columns
        /// through it and leaves out a field whenever the result is empty. Two labels map to the
        /// same code.
        /// </summary>
        private string returnxh(string mc)
        {
            string mc1 = "";
            switch (mc)
            {
                case "卫生": mc1 = "193111"; break;
                case "体育运动训练": mc1 = "152751"; break;
                case "体育教育训练": mc1 = "152721"; break;
                case "艺术(书法)": mc1 = "188711"; break;
                case "艺术体操": mc1 = "120211"; break;
                case "新闻采编与制作": mc1 = "130217"; break;
                case "编导": mc1 = "130216"; break;
                case "艺术(影视戏剧)": mc1 = "188711"; break;
                case "戏剧影视文学": mc1 = "130213"; break;
                case "艺术设计": mc1 = "130510"; break;
                case "录音": mc1 = "130215"; break;
                case "摄影": mc1 = "130212"; break;
                case "摄像": mc1 = "130205"; break;
                case "美术书法": mc1 = "130201"; break;
                case "播音主持": mc1 = "130214"; break;
                case "艺术设计(动漫方向)": mc1 = "130501"; break;
                case "计算机网络与游戏开发": mc1 = "130108"; break;
                case "计算机网络技术": mc1 = "130107"; break;
                case "春季证": mc1 = "130401"; break;
                case "航空服务": mc1 = "120502"; break;
                default:
                    mc1 = "";
                    break;
            }
            return mc1;
        }


        #endregion
        /// <summary>
        /// Adds an empty tab and selects it. Other methods cast Controls[0] of a tab to
        /// EWebBrowser, so a tab needs a browser there before any of them touch it.
        /// </summary>
        private void AddTabPage()
        {
            this.tabControlMyTab.TabPages.Add(new TabPage("新标签页"));
            this.tabControlMyTab.SelectedTab = tabControlMyTab.TabPages[tabControlMyTab.TabCount - 1];
        }

        /// <summary>
        /// Handles all toolbar clicks: print uploads the Excel file, printZx starts the batch, and
        /// seting opens the registration and URL dialog.
        /// </summary>
        private void toolStrip1_ItemClicked_1(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Equals(print))
            {

                // Cancelling the dialog leaves the grid and buttons unchanged.
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filepath = openFileDialog1.FileName;
                    OleDbConnection conn = null;
                    try
                    {
                        // HDR=YES makes the first row the column names. The grid reads cells by
                        // these names (姓名, 身份证件号 and others), so renaming a header throws later.
                        // IMEX=1 reads mixed-type columns as text. An .xls file is read as Excel 8.0,
                        // any other as Excel 12.0 Xml (.xlsx).
                        string strConnection =
                       "Provider=Microsoft.ACE.OLEDB.12.0;" +
                       "Data Source = " + filepath + ";Extended Properties='" + (filepath.ToLower().EndsWith(".xls") ? "Excel 8.0" : "Excel 12.0 Xml") + ";HDR=YES;IMEX=1';";
                        conn = new OleDbConnection(strConnection);
                        // Open throws if the ACE OLE DB provider is not installed. The catch below
                        // reports it.
                        conn.Open();

                        string strExcel = "";  //查询语句
                        OleDbDataAdapter myCommand = null;

                        DataSet ds = null;

                        // Only a sheet named sheet1 is read. A workbook without one fails and the
                        // error is shown.
                        strExcel = "select * from [sheet1$]";
                        myCommand = new OleDbDataAdapter(strExcel, conn);   //定义适配器并连接数据库执行查询

                        ds = new DataSet();
                        ds.Tables.Clear();
                        myCommand.Fill(ds, "table1");
                        // Adds an empty text column 批内学号 as the first column. It holds each row's
                        // result written by the timers. New cells are DBNull, whose ToString() is
                        // "", so they count as length 0.
                        ds.Tables["table1"].Columns.Add("批内学号", System.Type.GetType("System.String"));
                        ds.Tables["table1"].Columns["批内学号"].SetOrdinal(0);
                        dataGridView1.DataSource = (ds.Tables["table1"]);
                        // Sets widths by position: column 0 is 120, 1 is 60, 2 is 120, 3 to 10 are
                        // 40, 11 to 14 are 120, and the rest are 60. Sorting is turned off so row
                        // order stays fixed while the timers index rows by jls.
                        for (int i = 0; i < dataGridView1.Columns.Count; i++)
                        {
                            if (i == 0) { dataGridView1.Columns[i].Width = 120; }
                            if (i == 1) { dataGridView1.Columns[i].Width = 60; }
                            if (i == 2) { dataGridView1.Columns[i].Width = 120; }
                            if (i == 3) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 4) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 5) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 6) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 7) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 8) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 9) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 10) { dataGridView1.Columns[i].Width = 40; }
                            if (i == 11) { dataGridView1.Columns[i].Width = 120; }
                            if (i == 12) { dataGridView1.Columns[i].Width = 120; }
                            if (i == 13) { dataGridView1.Columns[i].Width = 120; }
                            if (i == 14) { dataGridView1.Columns[i].Width = 120; }
                            if (i >= 15) { dataGridView1.Columns[i].Width = 60; }
                            dataGridView1.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                        }
                        conn.Close();
                        // The batch button is enabled only after a successful load.
                        printZx.Enabled = true;
                        TabPage tp = this.tabControlMyTab.TabPages[1];
                        EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
                        // Reloads the school-info page in tab 2. When tab 2 is selected,
                        // DocumentCompleted injects the helper again and reopens the card page.
                        myWebBrowser.Url = new Uri(host_url + "z_stdzzlrkxk_stdzzlrkxx_xxsrk.do" + "?bjdm=ABCDEFG&tableId=0&isfp=undefined&lrjzzt=0&lrcxkg=0&xkc=0");
                        xz = "";
                        myWebBrowser.Document.Body.InnerText = "请在弹出的页面中，按Ctrl+P进行打印！";
                    }
                    catch (Exception ex)
                    {
                        // Shows at most the first 256 characters of the exception text.
                        MessageBox.Show("Excel上传出错：" + ex.ToString().Substring(0, Math.Min(256, ex.ToString().Length)), "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    finally
                    {
                        // Runs after both success and failure. Closing an already closed
                        // connection does not throw.
                        if (conn != null) conn.Close();
                    }

                }

            }
            // Starts phase 1. It clears the previous results, checks the grid, and starts timer1
            // once tab 2 shows the card page.
            if (e.ClickedItem.Equals(printZx))
            {
                this.textBox1.Text = "";
                cwzr = "";
                zjsfzr = "";
                // With no rows there is nothing to index, so the batch stops here.
                if (dataGridView1.Rows.Count == 0)
                {
                    MessageBox.Show("没有需要打印的学生名单，请先上传！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (zcc == false)
                {
                    MessageBox.Show("只打印符合条件的学籍卡！从第1条记录开始，文件中最大可打印5条记录学籍卡，若全部学籍卡都不符合要求则不打印！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Phase 1 always starts from the first grid row.
                jls = 0;
                TabPage tp = this.tabControlMyTab.TabPages[1];
                EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
                myWebBrowser.Url = new Uri(host_url + "z_stdzzlrkxk_stdzzlrkxx_xxsrk.do" + "?bjdm=ABCDEFG&tableId=0&isfp=undefined&lrjzzt=0&lrcxkg=0&xkc=0");
                // Right after the Url assignment this reads myWebBrowser.Url. timer1 starts only
                // when that value names the card page.
                if (myWebBrowser.Url.ToString().IndexOf("stdzz_xjkxx_txt_ay.jsp") != -1)
                {
                    myWebBrowser.Stop();
                    HtmlDocument doc = myWebBrowser.Document;
                    IHTMLWindow2 htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
                    string script = "var style=document.createElement('style');style.setAttribute('media','print');style.innerHTML='@page{size:auto;margin-left:8mm;margin-right:8mm;margin-top:8mm;margin-bottom:8mm;}';document.getElementsByTagName('head')[0].appendChild(style);";
                    htmlWindow.execScript(script, "javascript");
                    doc.Body.InnerText = "数据传输中，请稍等！";
                    // timer1 has no Interval set, so it uses the Windows Forms default of 100 ms.
                    timer1.Start();
                }

            }
            if (e.ClickedItem.Equals(seting))
            {
                reg reg_form = new reg();
                // The dialog gets the school id only while unregistered; when registered it gets
                // an empty string.
                reg_form.xxidd = zcc ? "" : xxid.ToString();
                if (reg_form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // Runs zc again after registration so zcc reflects the key just saved to the INI
                // file.
                if (reg_form.reg_okk)
                {
                    zcc = zc(xxid + "_xjk_txt");//更改配置使用权限
                }
                if (reg_form.saveurl)//如果用户更改url
                {
                    //包含四个步骤：
                    //1、读取配置中保存的url
                    if (ReadIni("update", "urlchange", "") != "")
                    {
                        // If the INI value is empty, host_url keeps its current value before being
                        // normalised.
                        host_url = ReadIni("update", "urlchange", "");
                    }
                    // 2、检查用户输入url是否以http://开头，如果不是，加上。

                    if (!host_url.StartsWith("http://"))
                        host_url = "http://" + host_url;
                    //3、检查用户输入url是否后1个字符“/”，如果不是，加上。
                    if (host_url.Substring(host_url.Length - 1, 1) != "/")
                    {
                        host_url = host_url + "/";
                    }


                    //4、重启导航
                    tabControlMyTab.SelectedIndex = 0;
                    // Reloads tab 0 at the new address. This restarts the school-info step and
                    // DocumentCompleted.
                    Navigate(host_url);


                }
            }

        }
        /// <summary>
        /// Returns true if any INI key listed in keyss holds a valid signature. The signature is
        /// PKCS#1 v1.5 with SHA-1, checked against the embedded public key. The signed data is the
        /// SHA-1 hash of the ASCII decimal text of yhm.GetHashCode(), so a key verifies only where
        /// the runtime's string hash gives the same number as where it was signed.
        /// </summary>
        public bool zc(string yhm)
        {
            bool flag = false;
            for (int j = 0; j < keyss.Length; j++)
            {
                string cb = ReadIni("update", keyss[j], "");
                // Only values of exactly 172 characters are checked; 172 Base64 characters decode
                // to 128 bytes. Empty or other-length values are skipped and leave the flag
                // unchanged.
                if (cb.Length == 172)
                {
                    using (System.Security.Cryptography.RSACryptoServiceProvider RSA = new System.Security.Cryptography.RSACryptoServiceProvider())
                    {
                        // Only a public key is loaded, so this object can verify signatures but
                        // not create them.
                        RSA.FromXmlString("<RSAKeyValue><Modulus>6ykCNSv6uWhlvY8h2n/FzdP8DNu+7Q9GRKLav5nfjb5qfxO9EEFSmwrORM7KrbEi2k2544UlyPPHwbq1Jvih+g2LNGdEMfl0BhEpqo1aOBByB1gipzz3QiHsT/w306CciUL1EFdUOWtMBzvv9NXkvJeaXZGvE2wtOXg5TcJgCvc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
                        System.Security.Cryptography.RSAPKCS1SignatureDeformatter f = new System.Security.Cryptography.RSAPKCS1SignatureDeformatter(RSA);
                        f.SetHashAlgorithm("SHA1");
                        byte[] Signature = Convert.FromBase64String(cb);
                        //验证签名
                        System.Security.Cryptography.SHA1Managed Hash = new System.Security.Cryptography.SHA1Managed();
                        byte[] rgbHash = Hash.ComputeHash(System.Text.Encoding.ASCII.GetBytes((yhm).GetHashCode().ToString()));
                        // The flag, once set, stays true. The loop still checks the remaining
                        // keys.
                        if (f.VerifySignature(rgbHash, Signature))
                            flag = true;
                    }
                }
            }

            return flag;
        }

        public mainFrame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: Ininame must be set before ReadIni, and the browsers must be attached
        /// to the tabs before Navigate uses Controls[0].
        /// </summary>
        private void mainFrame_Load(object sender, EventArgs e)
        {
            // config.ini 在程序目录下，[update] 的 urlchange 是网址，zcm 是注册码
            Ininame = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
            host_url = ReadIni("update", "urlchange", "");
            keyss = new string[] { "zcm" };
            xxid = "";
            // Each of the two tabs gets exactly one browser at Controls[0], which every other
            // method here relies on.
            foreach (TabPage tp in new TabPage[] { tabPage1, tabPage2 })
            {
                EWebBrowser myWebBrowser = new EWebBrowser();
                myWebBrowser.Dock = DockStyle.Fill;
                // Makes this form the page's window.external. This needs the ComVisible attribute
                // on the class. The injected script calls OnOpenWindow and RefreshJsWebBrowser
                // through it.
                myWebBrowser.ObjectForScripting = this;
                myWebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(myWebBrowser_DocumentCompleted);
                myWebBrowser.NewWindow += new CancelEventHandler(myWebBrowser_NewWindow);
                myWebBrowser.Navigating += new WebBrowserNavigatingEventHandler(myWebBrowser_Navigating);
                tp.Controls.Add(myWebBrowser);
            }
            // Tab 0 is selected at start, so the first page loads there.
            Navigate(host_url);
        }

        /// <summary>
        /// 当前标签页的浏览器打开网址
        /// </summary>
        private void Navigate(string address)
        {
            // Navigates whichever tab is selected; callers set SelectedIndex first when the tab
            // matters.
            TabPage tp = tabControlMyTab.SelectedTab;
            EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
            myWebBrowser.Navigate(address);
        }

        /// <summary>
        /// 学校识别后打开学籍卡打印页面
        /// </summary>
        private void printXjk(bool zcc, string host_url, string xxid, string xxmc)
        {
            // Shows the school name in the title, selects tab 2 and opens its card page with xh
            // set to the school id.
            this.Text = "学籍数据批量维护程序--" + xxmc;
            tabControlMyTab.SelectedIndex = 1;
            TabPage tp = tabControlMyTab.TabPages[1];
            EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
            myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xh=" + xxid);
        }

        /// <summary>
        /// 页面脚本 JsAndCSharpInteraction.OnOpenWindow：xsxxSave: 后的 JSON 里 xsxx 作为保存页面的参数
        /// </summary>
        public void OnOpenWindow(string parmValue)
        {
            // Called by the injected SaveStudentBaseInfoFrame. Input without the "xsxxSave:"
            // prefix is ignored. The JSON after the prefix must contain xsxx, or the lookup throws
            // KeyNotFoundException. For example, 'xsxxSave:{"xsxx":"a,b"}' navigates to
            // xsd_glgl_renkouxkgb_add.jsp?xsxx=a%2Cb.
            if (parmValue.StartsWith("xsxxSave:"))
            {
                Dictionary<string, string> url_data = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Dictionary<string, string>>(parmValue.Substring("xsxxSave:".Length));
                TabPage tp = tabControlMyTab.SelectedTab;
                EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
                myWebBrowser.Url = new Uri(host_url + "xsd_glgl_renkouxkgb_add.jsp?xsxx=" + Uri.EscapeDataString(url_data["xsxx"]));
            }
        }

        /// <summary>
        /// 页面脚本 JsAndCSharpInteraction.RefreshJsWebBrowser：刷新批量打印页面
        /// </summary>
        public void RefreshJsWebBrowser()
        {
            // Always reloads tab 2, whichever tab is selected. timer2_Tick's retry script reaches
            // it through window.external.
            TabPage tp = this.tabControlMyTab.TabPages[1];
            EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
            myWebBrowser.Refresh();
        }
        private void mainFrame_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removes the unload and beforeunload handlers of the page in tab 0 before the form
            // closes. Script errors are swallowed so closing continues.
            TabPage tp = tabControlMyTab.TabPages[0];
            EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);

            HtmlDocument doc = myWebBrowser.Document;
            IHTMLWindow2 htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
            try
            {
                htmlWindow.execScript("window.onunload=null;window.onbeforeunload=null;", "javascript");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Draws the 1-based row number in each row header, for example "1" for index 0. The colour
        /// switches to the selection colour when the row is selected.
        /// </summary>
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            Color rh;
            if (dataGridView1.Rows[e.RowIndex].Selected)
                rh = dataGridView1.RowHeadersDefaultCellStyle.SelectionForeColor;
            else
                rh = dataGridView1.RowHeadersDefaultCellStyle.ForeColor;
            using (SolidBrush b = new SolidBrush(rh))
            {
                // The number is drawn at a fixed offset of 12 and 6 pixels from the top-left of
                // the row bounds.
                e.Graphics.DrawString((e.RowIndex + 1).ToString(), e.InheritedRowStyle.Font, b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 6);
            }
        }

        /// <summary>
        /// Phase 1 poll. Each tick reads window.status. Empty means row jls has not been sent, so
        /// the save helper is invoked with that row's name and ID number. Any other value, except
        /// "suanle", is the row's result: it is stored in 批内学号 and jls advances.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            //添加学生信息函数
            TabPage tp = tabControlMyTab.SelectedTab;
            EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
            HtmlDocument doc = myWebBrowser.Document;
            IHTMLWindow2 htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
           
            
            
            Type t = htmlWindow.GetType();
            //用IHTMLWindow2对象  
            Object o = t.InvokeMember("status", System.Reflection.BindingFlags.GetProperty, null, htmlWindow, new Object[] { });
            // While status is "suanle" the tick does nothing, so the timer keeps polling until the
            // value changes.
            if (o.ToString() != "suanle")
            {
                if (o.ToString().Length == 0)
                {
                    Object[] args = new Object[2];
                    // Hyphens and surrounding spaces are removed from the name and the ID number
                    // before they are passed to the page.
                    args[0] = dataGridView1.Rows[jls].Cells["姓名"].Value.ToString().Trim().Replace("-", "");
                    args[1] = dataGridView1.Rows[jls].Cells["身份证件号"].Value.ToString().Trim().Replace("-", "");
                    //保存
                    doc.InvokeScript("SaveStudentBaseInfoFrame", args);
                }

                else
                {
                    // A 32-character value, "NBNB" or "WBWB" is stored as it is, with the last two
                    // rows coloured red. Any other value is replaced by the error text that qczx
                    // later looks for.
                    if (o.ToString().Length != 32 && o.ToString() != "NBNB" && o.ToString() != "WBWB")
                    {
                        dataGridView1.Rows[jls].Cells["批内学号"].Value = "批内学号格式不对";
                        dataGridView1.Rows[jls].DefaultCellStyle.BackColor = Color.Red;
                    }
                    else
                    {
                        dataGridView1.Rows[jls].Cells["批内学号"].Value = o.ToString();
                        if (o.ToString() == "NBNB" || o.ToString() == "WBWB")
                        {
                            dataGridView1.Rows[jls].DefaultCellStyle.BackColor = Color.Red;
                        }
                    }

                    jls++;
                    // When this test fails, the else branch clicks the page element xsjbxx_xsjbxxq
                    // by script after the result is recorded. When jls has just reached the row
                    // count, the check below also ends the phase.
                    if (jls > dataGridView1.Rows.Count)
                    {

                        timer1.Stop();
                        qczx();
                        timer2.Start();
                        jls = 0;
                        for (; jls < dataGridView1.Rows.Count; jls++)
                        {
                            if (dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString().Length == 32)
                            {
                                myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);
                                break;
                            }
                        }
                    }
                    else

                        htmlWindow.execScript("document.getElementById('xsjbxx_xsjbxxq').click()", "javascript");
                }

                // End of phase 1. Stop timer1, let qczx remove failed rows, start timer2, and open
                // the card page for the first row with a 32-character id. For example, results
                // [id, NBNB, id] leave two rows, and row 0 is opened.
                if (jls == dataGridView1.Rows.Count)
                {
                    timer1.Stop();
                    qczx();
                    timer2.Start();
                    jls = 0;
                    for (; jls < dataGridView1.Rows.Count; jls++)
                    {
                        if (dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString().Length == 32)
                        {
                            myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes rows whose result is the error text or "NBNB" and records their names. It then
        /// writes the messages to textBox1, with a blank line between the two when both lists are
        /// present. Rows with "WBWB" stay in the grid; timer2 skips them because their value is not
        /// 32 characters long.
        /// </summary>
        private void qczx()
        {
            // Walks from the last row backwards, so RemoveAt does not shift rows that are still to
            // be checked. Names are therefore collected in reverse row order.
            for (int ii = dataGridView1.Rows.Count - 1; ii >= 0; ii--)
            {
                if (dataGridView1.Rows[ii].Cells["批内学号"].Value.ToString().Length != 32)
                {
                    if (dataGridView1.Rows[ii].Cells["批内学号"].Value.ToString() == "批内学号格式不对")
                    {
                        zjsfzr = zjsfzr + dataGridView1.Rows[ii].Cells["姓名"].Value.ToString() + "，";
                        dataGridView1.Rows.RemoveAt(ii);
                    }
                    else if(dataGridView1.Rows[ii].Cells["批内学号"].Value.ToString() == "NBNB")
                    {
                        cwzr = cwzr + dataGridView1.Rows[ii].Cells["姓名"].Value.ToString() + "，";
                        dataGridView1.Rows.RemoveAt(ii);
                    }
                }
            }
            if (zjsfzr.Length != 0)
            {
                textBox1.Text = zjsfzr + "身份证信息有错，请核查修改相应记录后再进行打印！\r\n";
            }
            if (cwzr.Length != 0)
            {
                if (zjsfzr.Length != 0)
                {
                    textBox1.Text += "\r\n";
                }
                textBox1.Text += cwzr + "批内学号格式有错，请核查修改相应记录后再进行打印！";
            }

        }

        /// <summary>
        /// Makes a value fit inside a single-quoted JavaScript string. Backslashes are doubled
        /// first, so the backslashes added for quotes, CR and LF are not doubled again. For
        /// example, O'Neil becomes O\'Neil.
        /// </summary>
        private static string EscapeJs(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        /// <summary>
        /// Phase 2 poll, every 200 ms on tab 2. The card page for row jls must be in the batch page
        /// state, stdzz_xjkxx_txt_bllb_ay.jsp. While it is stuck in Interactive the row is
        /// requested again. Once it is Complete, the a12 value decides whether to write the fields,
        /// store the result and move on, or retry.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            ddsj++;
            TabPage tp = tabControlMyTab.TabPages[1];
            EWebBrowser myWebBrowser = ((EWebBrowser)tp.Controls[0]);
            HtmlDocument doc = myWebBrowser.Document;
            IHTMLWindow2 htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
            // Requests the same row again when the batch page has stayed Interactive for more than
            // 10 counted ticks.
            if (myWebBrowser.Url.ToString().IndexOf("stdzz_xjkxx_txt_bllb_ay.jsp") != -1 && myWebBrowser.ReadyState == WebBrowserReadyState.Interactive)
            {
                if (ddsj > 10)
                {
                    ddsj = 0;

                    myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);

                }
            }
            if (myWebBrowser.Url.ToString().IndexOf("stdzz_xjkxx_txt_bllb_ay.jsp") != -1 && myWebBrowser.ReadyState == WebBrowserReadyState.Complete)
            {
                //用IHTMLWindow2对象 
                Type t = htmlWindow.GetType();
                //用IHTMLWindow2对象  
                // a12 drives the write step. Empty means the fields have not been written yet.
                // "AA" means retry. Any other value is stored as the row's result.
                Object o = t.InvokeMember("a12", System.Reflection.BindingFlags.GetProperty, null, htmlWindow, new Object[] { });

                // Write step for row jls. The cell div is clicked, the ShowWin2 dialog is opened,
                // and then one script sets the fields and clicks the div again.
                if (o.ToString().Length == 0)
                {
                    doc = myWebBrowser.Document;
                    htmlWindow = (IHTMLWindow2)doc.Window.DomWindow;
                    // Finds the div by position: the first div in cell 11 of row 4 of the 34th
                    // table. A change in the page layout moves this target.
                    htmlWindow.execScript("document.body.parentNode.getElementsByTagName('table')[33].rows[4].cells[11].getElementsByTagName('div')[0].click()", "javascript");
                    // Several columns are passed through returnxh and are omitted when they do not
                    // match; the others are used as text after EscapeJs. qzysbz, rxfs and zzjgdm
                    // are not trimmed.
                    string sfzjh = dataGridView1.Rows[jls].Cells["身份证件号"].Value.ToString().Trim();
                    string zym = returnxh(dataGridView1.Rows[jls].Cells["专业(专业方向)"].Value.ToString().Trim());
                    string nj = returnxh(dataGridView1.Rows[jls].Cells["年级（专业）"].Value.ToString().Trim());
                    string xqdmm = returnxh(dataGridView1.Rows[jls].Cells["学期(学制)"].Value.ToString().Trim());
                    string xb = returnxh(dataGridView1.Rows[jls].Cells["性别"].Value.ToString().Trim());
                    string by1 = returnxh(dataGridView1.Rows[jls].Cells["备用一"].Value.ToString().Trim());
                    string zzmm = dataGridView1.Rows[jls].Cells["政治面貌"].Value.ToString().Trim();
                    string mz = returnxh(dataGridView1.Rows[jls].Cells["民族"].Value.ToString().Trim());
                    string zzgw = dataGridView1.Rows[jls].Cells["在职岗位"].Value.ToString().Trim();
                    string dqszdm = dataGridView1.Rows[jls].Cells["当前所在地（一级）"].Value.ToString().Trim();
                    string dqszdm1 = dataGridView1.Rows[jls].Cells["当前所在地（二级）"].Value.ToString().Trim();
                    string dqszdm2 = dataGridView1.Rows[jls].Cells["当前所在地（三级）"].Value.ToString().Trim();
                    string yj = dataGridView1.Rows[jls].Cells["研究专业方向"].Value.ToString().Trim();
                    string zhwhcd = returnxh(dataGridView1.Rows[jls].Cells["学历"].Value.ToString().Trim());
                    string qzysbz = dataGridView1.Rows[jls].Cells["情制艺术"].Value.ToString();
                    string rxfs = dataGridView1.Rows[jls].Cells["入学方式"].Value.ToString();
                    string sysd = returnxh(dataGridView1.Rows[jls].Cells["生源地"].Value.ToString().Trim());
                    string zzjgdm = dataGridView1.Rows[jls].Cells["组织机构代码"].Value.ToString();
                    string xzmm = returnxh(dataGridView1.Rows[jls].Cells["血型"].Value.ToString().Trim());


                    // Opens the page's dialog before any field is set.
                    string js_dcy = "ShowWin2('query_xsjbxxq_xxjk.jsp?type=query&readonly=1')";
                    htmlWindow.execScript(js_dcy, "javascript");


                    // bjDm is always set to the ID number, so cz1 is never empty. Whether anything
                    // is written depends only on cz2.
                    string cz1 = "document.getElementById('bjDm').value='" + EscapeJs(sfzjh) + "';";
                    string cz2 = "";
                    if (zym.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('zydm').value='" + zym + "';";
                    }
                    if (nj.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('njdm').value='" + nj + "';";
                    }
                    if (xqdmm.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('xqdm').value='" + xqdmm + "';";
                    }
                    if (xb.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('xb').value='" + xb + "';";
                    }
                    if (by1.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('by1').value='" + by1 + "';";
                    }
                    if (zzmm.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('zzmm').value='" + EscapeJs(zzmm) + "';";
                    }
                    if (mz.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('mz').value='" + mz + "';";
                    }
                    if (zzgw.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('attr22').value='" + EscapeJs(zzgw) + "';";
                    }
                    if (dqszdm.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('dqzgqdm').value='" + EscapeJs(dqszdm) + "';";
                    }
                    if (dqszdm1.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('dqzgqdm1').value='" + EscapeJs(dqszdm1) + "';";
                    }
                    if (yj.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('attr25').value='" + EscapeJs(yj) + "';";
                    }
                    if (dqszdm2.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('dqzgqdm2').value='" + EscapeJs(dqszdm2) + "';";
                    }
                    if (zhwhcd.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('xl').value='" + zhwhcd + "';";
                    }
                    if (qzysbz.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('qzysbz').value='" + EscapeJs(qzysbz) + "';";
                    }
                    if (rxfs.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('rxfsdm').value='" + EscapeJs(rxfs) + "';";
                    }
                    if (sysd.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('qyhjw').value='" + sysd + "';";
                    }
                    // The organisation code is written only when it is exactly 6 characters long;
                    // the other fields only need to be non-empty.
                    if (zzjgdm.Length == 6)
                    {
                        cz2 = cz2 + "document.getElementById('zzjgdm').value='" + EscapeJs(zzjgdm) + "';";
                    }
                    if (xzmm.Length != 0)
                    {
                        cz2 = cz2 + "document.getElementById('xz').value='" + xzmm + "';";
                    }



                    // No optional field produced a value. The row is marked "未修改代码或代码填写错误" and the
                    // batch moves on without writing it.
                    if (cz2.Length == 0)
                    {
                        dataGridView1.Rows[jls].Cells["批内学号"].Value = "未修改代码或代码填写错误";
                        jls++;
                        // That was the last row, so the batch ends and the page shows the
                        // completion message.
                        if (jls == dataGridView1.Rows.Count)
                        {
                            timer2.Stop();
                            myWebBrowser.Document.Body.InnerText = "数据写入完毕，请核查系统中数据，如有问题请更正可采用JK学号登陆方式登陆学籍系统重传Excel文件，正常学生可不重传！";
                        }
                        else
                        {
                            if (dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString().Length == 32)
                            {
                                ddsj = 0;
                                // An unregistered run stops the timer once jls passes 4. The
                                // navigation below still loads that row's page, but no tick
                                // processes it.
                                if (zcc == false && jls > 4)
                                {
                                    timer2.Stop();
                                }
                                myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);
                            }
                            else
                            {
                                // The next row has no 32-character id and is skipped. The end
                                // check below also ends the batch when the row skipped to is the
                                // last one and has no id.
                                ddsj = 0;
                                jls++;
                                if (zcc == false && jls > 4)
                                {
                                    timer2.Stop();
                                }
                                if (jls == dataGridView1.Rows.Count || (jls == dataGridView1.Rows.Count - 1 && dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString().Length != 32))
                                {
                                    timer2.Stop();
                                    myWebBrowser.Document.Body.InnerText = "数据写入完毕，请核查系统中数据，如有问题请更正可采用JK学号登陆方式登陆学籍系统重传Excel文件，正常学生可不重传！";
                                }
                                else
                                {
                                    myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);
                                }
                            }
                        }


                    }

                    else
                    {
                        // The combined script sets bjDm, then each optional field, then clicks the
                        // same div as at the start of the step.
                        cz1 = cz1 + cz2;
                        cz1 = cz1 + "document.body.parentNode.getElementsByTagName('table')[33].rows[4].cells[11].getElementsByTagName('div')[0].click();";
                        htmlWindow.execScript(cz1, "javascript");
                    }

                }
                else
                {
                    // Any value other than "AA" becomes the row's result and overwrites the id in
                    // 批内学号. The batch then moves to the next row, with the same skip and limit
                    // rules as above.
                    if (o.ToString() != "AA")
                    {
                        dataGridView1.Rows[jls].Cells["批内学号"].Value = o.ToString();
                        jls += 1;
                        if (jls == dataGridView1.Rows.Count)
                        {
                            timer2.Stop();
                            myWebBrowser.Document.Body.InnerText = "数据写入完毕，请核查系统中数据，如有问题请更正可采用JK学号登陆方式登陆学籍系统重传Excel文件，正常学生可不重传！";
                        }
                        else
                        {
                            if (dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString().Length == 32)
                            {
                                ddsj = 0;
                                if (zcc == false && jls > 4)
                                {
                                    timer2.Stop();
                                }
                                myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);
                            }
                            else
                            {
                                ddsj = 0;
                                jls++;
                                if (zcc == false && jls > 4)
                                {
                                    timer2.Stop();
                                }
                                // If the skipped row was the last one, or the row skipped to is the last
                                // one and has no valid id, the batch ends here.
                                if (jls == dataGridView1.Rows.Count || (jls == dataGridView1.Rows.Count - 1 && dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString().Length != 32))
                                {
                                    timer2.Stop();
                                    myWebBrowser.Document.Body.InnerText = "数据写入完毕，请核查系统中数据，如有问题请更正可采用JK学号登陆方式登陆学籍系统重传Excel文件，正常学生可不重传！";
                                }
                                else
                                {
                                    myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);
                                }
                            }
                        }

                    }
                    else
                    {
                        try
                        {
                            // For "AA", the script sets the page variable a14 to 'NN' and asks
                            // this form to reload tab 2. If the script fails, the row's card page
                            // is requested directly.
                            htmlWindow.execScript("var a14='NN';JsAndCSharpInteraction.RefreshJsWebBrowser();", "javascript");
                        }
                        catch
                        {
                            myWebBrowser.Url = new Uri(host_url + "stdzz_xjkxx_txt_ay.jsp?xsid=" + dataGridView1.Rows[jls].Cells["批内学号"].Value.ToString() + "&xh=" + xxid);
                        }
                    }
                }

            }
        }

        private void printZx_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Disposes the container that owns the two timers before the base form releases its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(mainFrame));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.seting = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.print = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.printZx = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.T_heard = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.tabControlMyTab = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.tabControlMyTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.seting,
            this.toolStripSeparator3,
            this.print,
            this.toolStripSeparator4,
            this.printZx,
            this.toolStripSeparator5,
            this.toolStripLabel1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1350, 47);
            this.toolStrip1.TabIndex = 7;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked_1);
            // 
            // seting
            // 
            this.seting.Image = global::学籍数据批量维护.Properties.Resources.set;
            this.seting.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.seting.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.seting.Name = "seting";
            this.seting.Size = new System.Drawing.Size(76, 44);
            this.seting.Text = "产品设置";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 47);
            // 
            // print
            // 
            this.print.Enabled = false;
            this.print.Image = ((System.Drawing.Image)(resources.GetObject("print.Image")));
            this.print.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.print.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.print.Name = "print";
            this.print.Size = new System.Drawing.Size(180, 44);
            this.print.Text = "2.打印EXCEL文件中学生";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 47);
            // 
            // printZx
            // 
            this.printZx.Enabled = false;
            this.printZx.Image = ((System.Drawing.Image)(resources.GetObject("printZx.Image")));
            this.printZx.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.printZx.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printZx.Name = "printZx";
            this.printZx.Size = new System.Drawing.Size(84, 44);
            this.printZx.Text = "3.批量打印";
            this.printZx.Click += new System.EventHandler(this.printZx_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 47);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(68, 44);
            this.toolStripLabel1.Text = "1.上传EXCEL";
            // 
            // T_heard
            // 
            this.T_heard.Location = new System.Drawing.Point(725, 9);
            this.T_heard.Multiline = true;
            this.T_heard.Name = "T_heard";
            this.T_heard.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.T_heard.Size = new System.Drawing.Size(263, 32);
            this.T_heard.TabIndex = 0;
            this.T_heard.Text = "bellario，编制人：elrevo";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataGridView1);
            this.panel1.Controls.Add(this.tabControlMyTab);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 47);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1350, 569);
            this.panel1.TabIndex = 8;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.Location = new System.Drawing.Point(653, 21);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(694, 544);
            this.dataGridView1.TabIndex = 5;
            this.dataGridView1.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView1_RowPostPaint);
            // 
            // tabControlMyTab
            // 
            this.tabControlMyTab.Controls.Add(this.tabPage1);
            this.tabControlMyTab.Controls.Add(this.tabPage2);
            this.tabControlMyTab.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabControlMyTab.ItemSize = new System.Drawing.Size(30, 17);
            this.tabControlMyTab.Location = new System.Drawing.Point(0, 0);
            this.tabControlMyTab.Name = "tabControlMyTab";
            this.tabControlMyTab.SelectedIndex = 0;
            this.tabControlMyTab.Size = new System.Drawing.Size(655, 569);
            this.tabControlMyTab.TabIndex = 4;
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(647, 544);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "正在登陆";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(647, 544);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "批量打印";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "EXCEL文件（*.xls）|*.xls";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 200;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // textBox1
            // 
            this.textBox1.ForeColor = System.Drawing.Color.Red;
            this.textBox1.Location = new System.Drawing.Point(437, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(707, 47);
            this.textBox1.TabIndex = 9;
            // 
            // mainFrame
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1350, 616);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.T_heard);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "mainFrame";
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            this.Text = "学籍数据批量维护程序";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.mainFrame_FormClosing);
            this.Load += new System.EventHandler(this.mainFrame_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tabControlMyTab.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Owns timer1 and timer2 so that Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripButton seting;
        private System.Windows.Forms.TextBox T_heard;
        private System.Windows.Forms.ToolStripButton print;
        private System.Windows.Forms.TabControl tabControlMyTab;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton printZx;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// Bound to the DataTable from the Excel sheet. Its rows and the 批内学号 column are the work
        /// list and result store for both phases.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        /// <summary>
        /// Phase 1 timer, using the default 100 ms interval; started by the batch button and
        /// stopped when phase 1 ends.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Phase 2 timer at 200 ms; started at the end of phase 1.
        /// </summary>
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        /// <summary>
        /// Red multiline box where qczx lists the rows it removed.
        /// </summary>
        private System.Windows.Forms.TextBox textBox1;

        /// <summary>
        /// WebBrowser subclass that captures the native IWebBrowser2 interface when the ActiveX
        /// control attaches, and sets Silent so script error dialogs are not shown.
        /// </summary>
        class EWebBrowser : System.Windows.Forms.WebBrowser
        {
            SHDocVw.IWebBrowser2 Iwb2;
            protected override void AttachInterfaces(object nativeActiveXObject)
            {
                // Silent is set before base.AttachInterfaces so the setting is in place as soon as
                // the control is attached.
                Iwb2 = (SHDocVw.IWebBrowser2)nativeActiveXObject;
                Iwb2.Silent = true;//不显示错误，如脚本错误等
                base.AttachInterfaces(nativeActiveXObject);
            }
            protected override void DetachInterfaces()
            {
                // Releases the native interface reference when the control detaches, before the
                // base class detaches its own.
                Iwb2 = null;
                base.DetachInterfaces();
            }

        }
    }
}
