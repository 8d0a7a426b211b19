/*
 * Provides the translation step shared by business forms. LoadFormWordMapping reads which word
 * code belongs to which form and control. SetFormLanguage then looks those codes up in the chosen
 * language pack and writes the words into each control's Text. FrmTemp calls them in that order
 * during initialization.
 */
using ComponentParts;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FrmTemp
{
    /// <summary>
    /// 窗体基类：界面多语言（映射文件 + 语言包）
    /// </summary>
    public class PublicFrmTemp : IFrmTemp
    {
        /// <summary>
        /// 读取 directory\MultiLanguageXML\MultiLanguageFormWordMapping.xml 的映射行
        /// （根节点下每个元素一行：FormName、ControlName、WordCode）；没有文件时返回空列表
        /// </summary>
        public List<WordLangMappingModel> LoadFormWordMapping(string directory)
        {
            List<WordLangMappingModel> list = new List<WordLangMappingModel>();
            string file = Path.Combine(Path.Combine(directory, "MultiLanguageXML"), "MultiLanguageFormWordMapping.xml");
            if (!File.Exists(file))
            {
                return list;
            }
            // Each child of the root is one row; a missing FormName, ControlName or WordCode child
            // casts to null instead of failing.
            foreach (XElement row in XDocument.Load(file).Root.Elements())
            {
                list.Add(new WordLangMappingModel()
                {
                    FormName = (string)row.Element("FormName"),
                    ControlName = (string)row.Element("ControlName"),
                    WordCode = (string)row.Element("WordCode"),
                });
            }
            return list;
        }

        /// <summary>
        /// 按映射把该窗体（及其子控件）的文字换成 languageDic[language][词条编号]；
        /// 映射里没有的控件、语言包里没有的词条保持原文
        /// </summary>
        public void SetFormLanguage(Control form, string language, List<WordLangMappingModel> mapping, Dictionary<string, Hashtable> languageDic)
        {
            // A missing pack, an empty language or an unknown language leaves every control
            // unchanged.
            if (languageDic == null || string.IsNullOrEmpty(language) || !languageDic.ContainsKey(language))
            {
                return;
            }
            Hashtable words = languageDic[language];
            if (words == null)
            {
                return;
            }
            // Only rows for this form's Name that have a control name apply; a row whose
            // ControlName equals the form's name retitles the form itself.
            foreach (WordLangMappingModel item in mapping.Where(m => m.FormName == form.Name && !string.IsNullOrEmpty(m.ControlName)))
            {
                if (item.WordCode == null || words[item.WordCode] == null)
                {
                    continue;
                }
                // Find with searchAllChildren set to true searches nested containers and may
                // return several controls of that name, and each of them gets the word.
                Control[] ctls = item.ControlName == form.Name ? new Control[] { form } : form.Controls.Find(item.ControlName, true);
                foreach (Control ctl in ctls)
                {
                    ctl.Text = words[item.WordCode].ToString();
                }
            }
        }
    }
}
