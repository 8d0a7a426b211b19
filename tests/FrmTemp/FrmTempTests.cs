/*
 * Checks that FrmTemp reads the form-word mapping file under a base directory, and that
 * SetFormLanguage changes only controls mapped to the form's own Name, including controls nested
 * inside a panel. The mapping file is written to a fresh temp directory that is deleted at the
 * end.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests.FrmTemp
{
    /// <summary>
    /// 进程内共用的设置：用到它的测试放在同一个集合里，不并行
    /// </summary>
    [Collection("ProcessSettings")]
    public class FrmTempTests
    {
        class TestForm : global::FrmTemp.FrmTemp
        {
        }

        [Fact]
        public void SetFormLanguageTranslatesMappedControlOnly()
        {
            // A random directory name keeps separate runs from reading each other's files.
            string dir = Path.Combine(Path.GetTempPath(), "frmtemp_" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "MultiLanguageXML"));
            File.WriteAllText(Path.Combine(dir, "MultiLanguageXML", "MultiLanguageFormWordMapping.xml"),
                "<MultiLanguageFormWordMapping>" +
                "<Mapping><FormName>frmX</FormName><ControlName>lblCode</ControlName><WordCode>W0030</WordCode></Mapping>" +
                "<Mapping><FormName>frmOther</FormName><ControlName>lblName</ControlName><WordCode>W0031</WordCode></Mapping>" +
                "</MultiLanguageFormWordMapping>");

            // The name frmX matches only the first mapping. lblName is mapped under frmOther
            // alone, so it must keep its text even though the EN table has W0031.
            TestForm form = new TestForm { Name = "frmX" };
            Panel panel = new Panel();
            Label lblCode = new Label { Name = "lblCode", Text = "配方编号" };
            Label lblName = new Label { Name = "lblName", Text = "配方名称" };
            panel.Controls.Add(lblCode);
            panel.Controls.Add(lblName);
            form.Controls.Add(panel);

            List<global::FrmTemp.WordLangMappingModel> mapping = form.LoadFormWordMapping(dir);
            Hashtable en = new Hashtable { { "W0030", "Recipe code" }, { "W0031", "Recipe name" } };
            form.SetFormLanguage(form, "EN", mapping, new Dictionary<string, Hashtable> { { "EN", en } });

            // All mappings are loaded whatever their FormName; filtering happens only when the
            // language is applied.
            Assert.Equal(2, mapping.Count);
            Assert.Equal("Recipe code", lblCode.Text);
            Assert.Equal("配方名称", lblName.Text);
            // A directory with no mapping file yields an empty list, not an exception.
            Assert.Empty(form.LoadFormWordMapping(Path.Combine(dir, "none")));
            form.Dispose();
            Directory.Delete(dir, true);
        }
    }
}
