// Stand-in for the LabelManager2 label-designer automation library (the label designer can't be had
// here): only the members the project calls. A template (.lab) is a text file naming one form variable
// per line ('#' starts a comment). Printing appends the variables and the print request to
// "<template>.print.txt".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LabelManager2
{
    public class ApplicationClass
    {
        public ApplicationClass()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; private set; }

        public Document ActiveDocument { get; internal set; }

        public void Quit()
        {
            ActiveDocument = null;
        }
    }

    public class Documents
    {
        private readonly ApplicationClass app;

        internal Documents(ApplicationClass app)
        {
            this.app = app;
        }

        public Document Open(string strDocName, bool ReadOnly)
        {
            app.ActiveDocument = new Document(strDocName);
            return app.ActiveDocument;
        }
    }

    public class Document
    {
        private readonly string path;

        internal Document(string path)
        {
            this.path = path;
            Variables = new Variables(File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")));
        }

        public Variables Variables { get; private set; }

        public void PrintDocument(int Quantity)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " print " + Path.GetFileName(path) + " x" + Quantity);
            foreach (Variable v in Variables.FormVariables.All)
            {
                sb.AppendLine("  " + v.Name + "=" + v.Value);
            }
            File.AppendAllText(path + ".print.txt", sb.ToString(), Encoding.UTF8);
        }

        public void FormFeed()
        {
            File.AppendAllText(path + ".print.txt", "  formfeed" + Environment.NewLine, Encoding.UTF8);
        }
    }

    public class Variables
    {
        internal Variables(IEnumerable<string> names)
        {
            FormVariables = new FormVariables(names);
        }

        public FormVariables FormVariables { get; private set; }
    }

    public class FormVariables
    {
        internal readonly List<Variable> All;

        internal FormVariables(IEnumerable<string> names)
        {
            All = names.Select(n => new Variable(n)).ToList();
        }

        /// <summary>The variable of that name, or null when the template has none.</summary>
        public Variable Item(object Index)
        {
            return All.FirstOrDefault(v => v.Name == Convert.ToString(Index));
        }
    }

    public class Variable
    {
        internal Variable(string name)
        {
            Name = name;
        }

        internal readonly string Name;

        public string Value { get; set; }
    }
}
