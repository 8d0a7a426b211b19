/*
 * Holds one label variable: VarCode names the form variable in the label template, VarValue is the
 * text written to it, and VarTitle appears only in the missing-variable message from
 * CSLabelPrintHelper.
 */
namespace Reports.BarcodePrint
{
    public class CSLabelVariables
    {
        /// <summary>
        /// Values are stored as given, and null is not rejected.
        /// </summary>
        public CSLabelVariables(string _varcode,string _vartitle,string _varvalue)
        {
            this._VarCode = _varcode;
            this._VarTitle = _vartitle;
            this._VarValue = _varvalue;
        }
        private string _VarCode;
        private string _VarTitle;
        private string _VarValue;

        public string VarCode
        {
            get
            {
                return _VarCode;
            }

            set
            {
                _VarCode = value;
            }
        }

        public string VarTitle
        {
            get
            {
                return _VarTitle;
            }

            set
            {
                _VarTitle = value;
            }
        }

        public string VarValue
        {
            get
            {
                return _VarValue;
            }

            set
            {
                _VarValue = value;
            }
        }
    }
}
