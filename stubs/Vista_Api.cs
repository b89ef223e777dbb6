// Stand-in for Vista_Api's OpenFileDialog, handing on to the Windows Forms OpenFileDialog.
using System.Windows.Forms;

namespace Vista_Api
{
    public class OpenFileDialog
    {
        readonly System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

        /// <summary>
        /// preVista asks for the older dialog; the Windows Forms dialog serves both.
        /// </summary>
        public OpenFileDialog(bool preVista)
        {
        }

        public bool Multiselect
        {
            get { return dialog.Multiselect; }
            set { dialog.Multiselect = value; }
        }

        public string[] FileNames
        {
            get { return dialog.FileNames; }
        }

        public DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }
    }
}
