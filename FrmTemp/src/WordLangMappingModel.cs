/*
 * Holds one mapping row; SetFormLanguage matches FormName and ControlName by exact string
 * equality.
 */
namespace FrmTemp
{
    /// <summary>
    /// 界面多语言映射（MultiLanguageFormWordMapping.xml 一行）：窗体名、控件名、词条编号
    /// </summary>
    public class WordLangMappingModel
    {
        public string FormName { get; set; }
        public string ControlName { get; set; }
        public string WordCode { get; set; }
    }
}
