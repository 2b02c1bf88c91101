/*
 * xUnit tests that drive a shown mainFrame, reaching its private fields and methods by reflection.
 * Each test gets a new form and snapshots the text of config.ini in the constructor, then restores
 * it on Dispose so the settings dialog's writes do not carry over to the next test. Parallel runs
 * are disabled because every test shares that file and the Windows Forms message loop.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using 学籍卡打印;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public class mainFrameTests : IDisposable
    {
        readonly string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
        readonly string iniText;
        readonly mainFrame form = new mainFrame();

        public mainFrameTests()
        {
            // The file must already exist or the constructor throws; the snapshot is taken before
            // anything a test writes.
            iniText = File.ReadAllText(ini);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            // Restored after the form is disposed, so nothing the form does while closing can
            // overwrite the restored text.
            File.WriteAllText(ini, iniText);
        }

        T Field<T>(string name)
        {
            // GetField returns null for an unknown name, so a wrong name ends in
            // NullReferenceException; a wrong T gives InvalidCastException.
            return (T)typeof(mainFrame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        object Call(string name, params object[] args)
        {
            // Static is included so private static helpers can be called too; an exception thrown
            // inside arrives wrapped in TargetInvocationException.
            return typeof(mainFrame).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(form, args);
        }

        // 产品设置 is clicked (under Mono PerformClick does not raise the toolbar's ItemClicked, so the
        // toolbar raises it); a timer answers the reg dialog. Returns the school id that the dialog showed.
        string Setting(string zcm, string url)
        {
            string shown = null;
            // The timer must start before the click because showing the dialog blocks this thread;
            // its ticks run inside the dialog's modal message loop.
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                reg dialog = Application.OpenForms.OfType<reg>().FirstOrDefault();
                // Ticks before the dialog opens do nothing, so polling repeats every 100 ms.
                if (dialog == null) return;
                // Stopped first so no later tick fills in or clicks a second time.
                answer.Stop();
                shown = dialog.Controls["T_xxid"].Text;
                dialog.Controls["T_zcm"].Text = zcm;
                dialog.Controls["T_url"].Text = url;
                ((Button)dialog.Controls["B_qd"]).PerformClick();
            };
            answer.Start();
            // If the handler opens reg modally, this call returns only after the timer has clicked
            // 确定; shown stays null if no dialog ever opened.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Field<ToolStrip>("toolStrip1"), new object[] { new ToolStripItemClickedEventArgs(Field<ToolStripButton>("seting")) });
            answer.Dispose();
            return shown;
        }

        [Fact]
        public void Start_puts_a_browser_on_each_tab_and_reads_the_address()
        {
            Assert.Equal("EWebBrowser", Field<TabPage>("tabPage1").Controls[0].GetType().Name);
            Assert.Equal("EWebBrowser", Field<TabPage>("tabPage2").Controls[0].GetType().Name);
            Assert.Equal("http://localhost/", form.host_url);
        }

        [Fact]
        public void Setting_a_new_address_completes_it_and_stores_it()
        {
            Setting("", "example.org/xj");

            Assert.Equal("http://example.org/xj/", form.host_url);
            Assert.Contains("urlchange=example.org/xj", File.ReadAllLines(ini));
        }

        [Fact]
        public void A_code_that_is_no_signature_is_stored_and_does_not_license()
        {
            form.xxid = "0123456789abcdef0123456789abcdef";
            // A well-formed Base64 string of 172 characters; it is expected to be stored verbatim
            // while zcc stays false.
            string code = new string('A', 170) + "==";

            Assert.Equal(form.xxid, Setting(code, ""));

            Assert.Contains("zcm=" + code, File.ReadAllLines(ini));
            Assert.False(form.zcc);
        }

        [Fact]
        public void Qczx_drops_the_marked_rows_and_names_them()
        {
            DataTable table = new DataTable();
            table.Columns.Add("批内学号");
            table.Columns.Add("姓名");
            // Four rows go in; the assertions expect two to be removed, with only 李四 and 王五 named,
            // in that order and separated by a blank line.
            table.Rows.Add(new string('a', 32), "张三");
            table.Rows.Add("批内学号格式不对", "李四");
            table.Rows.Add("NBNB", "王五");
            table.Rows.Add("WBWB", "赵六");
            DataGridView grid = Field<DataGridView>("dataGridView1");
            grid.DataSource = table;
            // Set to empty strings so the expected text does not depend on whatever these held
            // before qczx runs.
            form.cwzr = "";
            form.zjsfzr = "";

            Call("qczx");

            // Which rows stay is not asserted: Mono's bound grid drops the rows but not their data.
            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal("李四，身份证信息有错，请核查修改相应记录后再进行打印！\r\n\r\n王五，批内学号格式有错，请核查修改相应记录后再进行打印！", Field<TextBox>("textBox1").Text);
        }

        [Fact]
        public void Returnxh_and_EscapeJs_keep_their_rules()
        {
            // Only the ASCII-parenthesis form maps to 188711; the full-width form gives an empty
            // string.
            Assert.Equal("188711", Call("returnxh", "艺术(书法)"));
            Assert.Equal("", Call("returnxh", "艺术（书法）"));
            // Backslashes are doubled, the quote is escaped and CR LF become the two-character
            // sequences \r and \n.
            Assert.Equal("a\\\\b\\'c\\r\\nd", Call("EscapeJs", "a\\b'c\r\nd"));
        }
    }
}
