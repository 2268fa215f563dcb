/*
 * Starts the admin form with one DbModel, which is disposed once the form closes and
 * Application.Run returns.
 */
using System;
using System.Windows.Forms;

using Common;

namespace AdminUtils
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using (DbModel dbModel = new DbModel())
            {
                Application.Run(new AdminForm(dbModel));
            }
        }
    }
}
